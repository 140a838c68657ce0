// The blank-prefab builder: a GameObject named like the prefab with its component; every
// serialized field of a UnityEngine.Object type that the entry leaves null gets a child object
// with that component, named after the field (arrays: one child per element, the field's name
// and the index). Scene builders use it too, as a scene file holds the same objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Blank
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 4;

        /// <summary>A UI object with those components, under parent.</summary>
        public static GameObject Object(string name, Transform parent, params Type[] components)
        {
            List<Type> types = new List<Type> { typeof(RectTransform) };
            types.AddRange(components);
            GameObject go = new GameObject(name, types.ToArray());
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>An object with component T; setup sets what differs from blank, then the null fields are filled.</summary>
        public static T Make<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
        {
            T c = Object(name, parent, typeof(T)).GetComponent<T>();
            setup?.Invoke(c);
            Fill(c, 0);
            return c;
        }

        /// <summary>A text object under parent.</summary>
        public static Text Label(string name, Transform parent, string text)
        {
            Text t = Object(name, parent, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A button under parent whose click calls target's method, as a listener set in a scene.</summary>
        public static Button Button(string name, Transform parent, Component target, string method, string argument = null)
        {
            Button b = Object(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
            OnClick(b, target, method, argument);
            return b;
        }

        public static void OnClick(Button button, Component target, string method, string argument = null)
        {
            button.onClick.AddPersistentListener(target, method, argument);
        }

        public static void Set(object target, string field, object value)
        {
            FieldInfo f = Field(target.GetType(), field);
            if (f == null) throw new ArgumentException(target.GetType().Name + " has no field " + field);
            f.SetValue(target, value);
        }

        public static T Get<T>(object target, string field)
        {
            FieldInfo f = Field(target.GetType(), field);
            if (f == null) throw new ArgumentException(target.GetType().Name + " has no field " + field);
            return (T)f.GetValue(target);
        }

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        static bool IsGameType(Type t) { return t.Assembly != typeof(GameObject).Assembly; }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
        }

        static bool Fillable(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
        }

        /// <summary>Gives every null serialized object field of c (a game component) a child named after it.</summary>
        public static void Fill(Component c, int depth)
        {
            if (!IsGameType(c.GetType()) || depth > MaxDepth) return;
            for (Type t = c.GetType(); t != null && IsGameType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Serialized(f)) continue;
                    if (Fillable(f.FieldType) && !(f.GetValue(c) is UnityEngine.Object o && o))
                    {
                        f.SetValue(c, Child(c, f.Name, f.FieldType, depth));
                    }
                    else if (f.FieldType.IsArray && Fillable(f.FieldType.GetElementType()))
                    {
                        Array array = (Array)f.GetValue(c) ?? Array.CreateInstance(f.FieldType.GetElementType(), 1);
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) == null)
                                array.SetValue(Child(c, f.Name + i, f.FieldType.GetElementType(), depth), i);
                        f.SetValue(c, array);
                    }
                }
            }
        }

        static object Child(Component owner, string name, Type type, int depth)
        {
            Transform existing = owner.transform.Find(name);
            GameObject go = existing != null ? existing.gameObject : Object(name, owner.transform);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            Fill(c, depth + 1);
            return c;
        }
    }
}
