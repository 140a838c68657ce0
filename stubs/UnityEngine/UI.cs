// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer interfaces
// (UnityEngine.EventSystems). Nothing is drawn: a Text holds its string, an Image its sprite; a
// Button invokes onClick when tapped, a Toggle flips within its group. UnityEvent keeps runtime
// listeners and persistent calls (target, method and a text or object argument, as a scene file
// stores them), which Instantiate copies onto the clones.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener stored with the scene: a target object, a method name and its argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
        public Object objectArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Adds a call as the inspector would: the target's method, with an optional argument.</summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        /// <summary>Adds a call whose argument is an object, as the inspector stores one.</summary>
        public void AddPersistentListener(Object target, string methodName, Object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                GameObject go = call.target as GameObject ?? (call.target as Component)?.gameObject;
                if (go && call.objectArgument) Messages.Call((Behaviour)call.target, call.methodName, call.objectArgument, true);
                else if (go) Commands.Send(go, call.methodName, call.argument, call.target as Component);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is discarded; Unity keeps it and reads the current input module and
        /// selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        /// <summary>
        /// A plain field, so null stays null; Unity's Text setter turns null into an empty string.
        /// </summary>
        public string text = "";
        public Font font;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
        /// <summary>
        /// Not clamped; Unity's setter keeps fillAmount between 0 and 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public bool IsInteractable() { return interactable && enabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }

        bool IsActive() { return isActiveAndEnabled; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            if (isOn && group != null && !group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;

        IEnumerable<Toggle> Toggles()
        {
            return Player.SceneComponents(typeof(Toggle)).Cast<Toggle>().Where(t => t.group == this);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles().ToArray())
                if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return Toggles().Where(t => t.isOn).ToArray(); }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>
        /// Nothing in this stub invokes onEndEdit; Unity fires it when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value ?? "";
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        /// <summary>
        /// A plain field that moves nothing; in Unity, setting it scrolls the content, and reading
        /// it derives the value from the content's position.
        /// </summary>
        public float horizontalNormalizedPosition;
    }
}
