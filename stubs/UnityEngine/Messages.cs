// Stand-in for Unity's message dispatch: MonoBehaviour messages (Awake, Start, Update, ...) and
// SendMessage are found by name through reflection, private ones included, as Unity does. An
// exception thrown by a message is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, List<MethodInfo>> cache = new Dictionary<string, List<MethodInfo>>();

        // The methods of that name declared on the type or its bases, most derived first.
        internal static List<MethodInfo> Methods(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            List<MethodInfo> list;
            if (cache.TryGetValue(key, out list)) return list;
            list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                        list.Add(m);
            cache[key] = list;
            return list;
        }

        static MethodInfo Pick(Type type, string name, object value, out bool needsArgument)
        {
            needsArgument = false;
            List<MethodInfo> methods = Methods(type, name);
            if (value != null)
            {
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m;
                }
            }
            foreach (MethodInfo m in methods)
                if (m.GetParameters().Length == 0) return m;
            if (value == null)
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].HasDefaultValue) return m;
                    if (ps.Length == 1) needsArgument = true;
                }
            return null;
        }

        /// <summary>Calls the named method on one behaviour; returns what it returned.</summary>
        internal static object Call(Behaviour target, string name, object value, bool reportMissing)
        {
            bool needsArgument;
            MethodInfo m = Pick(target.GetType(), name, value, out needsArgument);
            if (m == null)
            {
                if (reportMissing)
                    Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Invoke(target, m, Args(m, value));
        }

        // The arguments of a call with one value: none, or the value (the default when it is null).
        static object[] Args(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            return ps.Length == 0 ? null : new object[] { value ?? ps[0].DefaultValue };
        }

        internal static object Invoke(Behaviour target, MethodInfo m, object[] args)
        {
            return MainThread.Run(() =>
            {
                try
                {
                    return m.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                    return null;
                }
            });
        }

        /// <summary>SendMessage on one object: every behaviour with the method gets it. True if one did.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                bool needsArgument;
                MethodInfo m = Pick(b.GetType(), name, value, out needsArgument);
                if (m == null)
                {
                    if (needsArgument)
                        Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": the function requires 1 parameter.");
                    continue;
                }
                received = true;
                if (Invoke(b, m, Args(m, value)) is IEnumerator routine)
                    Coroutines.Start(b, routine, null);
            }
            return received;
        }
    }
}
