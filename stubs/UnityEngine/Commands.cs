// Stand-in for what the Unity player does on input: a tap or a drag goes through the EventSystem to the
// pointer handlers of the object under it (or its nearest parent that has one), and a UI event's
// persistent call reaches its target's method with the argument the scene stored.
using System;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Commands
    {
        /// <summary>A tap on the object: pointer down, up and click, each to the nearest handler upwards.</summary>
        public static bool Click(GameObject go)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            bool handled = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            handled |= Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            handled |= Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return handled;
        }

        /// <summary>A drag by delta from where the object is: begin, one move and end, each to the nearest handler upwards.</summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            Vector2 start = go.transform.position;
            PointerEventData data = new PointerEventData(EventSystem.current) { position = start };
            bool handled = Execute<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            data.position = start + delta;
            handled |= Execute<IDragHandler>(go, h => h.OnDrag(data));
            handled |= Execute<IEndDragHandler>(go, h => h.OnEndDrag(data));
            return handled;
        }

        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                bool any = false;
                foreach (T h in handlers)
                {
                    if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                    any = true;
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                if (any) return true;
            }
            return false;
        }

        /// <summary>Calls the method on the object's behaviours (or on one target), the text argument converted to its parameter type.</summary>
        public static bool Send(GameObject go, string method, string argument, Component target = null)
        {
            bool received = false;
            foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
            {
                if (target != null && c != target) continue;
                MethodInfo m = Find(c.GetType(), method, argument);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = i == 0 && argument != null ? Convert(argument, ps[0].ParameterType) : ps[i].DefaultValue;
                if (Messages.Invoke(c, m, args) is System.Collections.IEnumerator routine) c.StartCoroutine(routine);
            }
            if (!received) Debug.LogError("SendMessage " + method + " has no receiver!");
            return received;
        }

        static MethodInfo Find(Type type, string name, string argument)
        {
            return Messages.Methods(type, name).Find(m => Fits(m.GetParameters(), argument == null ? 0 : 1));
        }

        // The method takes that many arguments, the rest of its parameters being optional.
        static bool Fits(ParameterInfo[] ps, int count)
        {
            if (ps.Length < count) return false;
            for (int i = count; i < ps.Length; i++)
                if (!ps[i].HasDefaultValue) return false;
            return true;
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
