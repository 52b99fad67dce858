/*
 * Makes sure the scene has an EventSystem and activates every child of the rig. It also runs in
 * edit mode. Each OnEnable activates the children, and Start creates an EventSystem with
 * standalone and touch modules when none is found.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    [ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        private void OnEnable()
        {
            CheckEnableControlRig();
        }

        private void Start()
        {
            // Without an EventSystem, UI pointer events such as the joystick's would not be
            // delivered.
            EventSystem eventSystem = FindObjectOfType<EventSystem>();
            if (eventSystem == null)
            {
                var obj = new GameObject("EventSystem");
                obj.AddComponent<EventSystem>();
                obj.AddComponent<StandaloneInputModule>();
                obj.AddComponent<TouchInputModule>();
            }
        }

        private void CheckEnableControlRig()
        {
            EnableControlRig(true);
        }

        private void EnableControlRig(bool enabled)
        {
            // iterate through children
            foreach (Transform t in transform)
            {
                // enable or disable children
                t.gameObject.SetActive(enabled);
            }
        }
    }
}
