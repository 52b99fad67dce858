// Part of the plain stand-in for Unity's engine (not Unity's code). Written from how the game's
// scripts in src/ (and the other stubs) call these types, not from Unity's source: UI components
// that keep their values, events, and an event system that selects objects and submits buttons.
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Invoke runs the added actions in the order they were added.</summary>
    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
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
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    /// <summary>A slider over 0..1.</summary>
    public class Slider : Selectable
    {
        public float value { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    /// <summary>
    /// Keeps the selected UI object. current is the enabled one (set in OnEnable, cleared in
    /// OnDisable). Each Update, a "Submit" button press clicks the selected object's Button when the
    /// object is active.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (ReferenceEquals(current, this)) current = null;
        }

        void Update()
        {
            var selected = currentSelectedGameObject;
            if (Input.GetButtonDown("Submit") && selected && selected.activeInHierarchy)
                selected.GetComponent<Button>()?.onClick.Invoke();
        }

        internal static void ResetState() => current = null;
    }

    public class StandaloneInputModule : MonoBehaviour { }

    public class TouchInputModule : MonoBehaviour { }

    /// <summary>A pointer event: where the pointer is, in screen pixels.</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) { }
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
