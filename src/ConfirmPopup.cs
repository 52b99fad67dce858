/*
 * Shows one shared popup with a message and one or two buttons, and sends each button press to the
 * callback stored by the latest open call. Awake makes the first instance the static singleton and
 * only logs an error for any later one. An open method must run before the button handlers, which
 * call the stored callbacks directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConfirmPopup : MonoBehaviour
{
    public static ConfirmPopup instance;

    [SerializeField]
    GameObject confirmPopupGameObject;

    [SerializeField]
    Text messageText;
    [SerializeField]
    GameObject button1;
    [SerializeField]
    GameObject button2;
    [SerializeField]
    UnityAction onButton1;
    [SerializeField]
    UnityAction onButton2;

    private void Awake()
    {
        if(instance)
        {
            Debug.LogError("ConfirmPopup instance is not unique");
        }
        else
        {
            instance = this;
        }
    }

    internal void OpenYesNoPopup(string message, UnityAction onButton1, UnityAction onButton2)
    {
        confirmPopupGameObject.SetActive(true);
        button1.SetActive(true);
        button2.SetActive(true);
        messageText.text = message;
        this.onButton1 = onButton1;
        this.onButton2 = onButton2;
    }

    internal void Open(string message)
    {
        confirmPopupGameObject.SetActive(true);
        button1.SetActive(true);
        button2.SetActive(false);
        messageText.text = message;
        // In one-button mode the first button just hides the popup, while the second callback
        // keeps whatever an earlier call stored.
        onButton1 = () => { Close(); };
    }

    internal void Close()
    {
        confirmPopupGameObject.SetActive(false);
    }

    public void OnButton1()
    {
        onButton1();
    }

    public void OnButton2()
    {
        onButton2();
    }
}
