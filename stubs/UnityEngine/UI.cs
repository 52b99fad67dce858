// Part of the plain stand-in for Unity's engine (not Unity's code). Written from how the game's
// scripts in src/ (and the other stubs) call these types, not from Unity's source: UI components
// that keep their values, events, and an event system that selects objects and submits buttons.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of actions run in order by Invoke. Instantiate copies the list with the component.</summary>
    [System.Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null) listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    /// <summary>Base of the drawn UI pieces: a colour (white by default). Nothing is drawn.</summary>
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>A UI piece that can be selected: Select makes it EventSystem.current's selected object.</summary>
    public class Selectable : Behaviour
    {
        public void Select()
        {
            var system = EventSystem.current;
            if (system == null) return;
            system.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>A slider over 0..1; value is clamped to that range.</summary>
    public class Slider : Selectable
    {
        float current;
        public float value
        {
            get => current;
            set => current = Mathf.Clamp01(value);
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    /// <summary>
    /// Keeps the selected UI object. current is the enabled one (set in OnEnable, cleared in
    /// OnDisable). Each Update, a "Submit" button press clicks the selected object's Button when it
    /// is enabled.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        GameObject selected;

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (ReferenceEquals(current, this)) current = null;
        }

        void Update()
        {
            if (!Input.GetButtonDown("Submit")) return;
            if (selected == null || !selected.activeInHierarchy) return;
            var button = selected.GetComponent<Button>();
            if (button != null && button.enabled) button.onClick.Invoke();
        }

        internal static void ResetState() => current = null;
    }

    public class StandaloneInputModule : MonoBehaviour { }

    public class TouchInputModule : MonoBehaviour { }

    /// <summary>A pointer event: where the pointer is, in screen pixels.</summary>
    public class PointerEventData
    {
        public EventSystem eventSystem { get; }
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
