/*
 * Extension helpers for components and lists. MoveTo, Move, ScaleTo and RotateTo all go through
 * GetMover, which gives one Mover per kind on an object and starts it from the current local value
 * toward a target, returning it to the caller. GetParentCanvas walks up the parents,
 * GetFirstComponentInChildren searches down through inactive objects as well, and Shuffle reorders
 * a list in place with Unity's random generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectsExtensionMethods
{
    public static class ObjectsExtensions
    {
        /// <summary>
        /// Reuses a Mover whose MoverKind matches, so a second MoveTo restarts the same mover from
        /// where the object now is. Otherwise a fresh Mover is added.
        /// </summary>
        private static Mover GetMover(Component component, Mover.Kind kind)
        {
            foreach (Mover mover in component.GetComponents<Mover>())
            {
                if (mover.MoverKind == kind)
                    return mover;
            }
            return component.gameObject.AddComponent<Mover>();
        }

        /// <summary>
        /// Moves to local position (x, y) over time; smooth eases in and out, otherwise one speed.
        /// </summary>
        public static Mover MoveTo(this Component component, float x, float y, float time, bool smooth = true)
        {
            Transform t = component.transform;
            Mover mover = GetMover(component, Mover.Kind.Move);
            // Keeps the current z, so only x and y change.
            mover.Begin(Mover.Kind.Move, t.localPosition, new Vector3(x, y, t.localPosition.z), time, smooth);
            return mover;
        }

        public static Mover Move(this Component component, float dx, float dy, float time)
        {
            Vector3 p = component.transform.localPosition;
            // Moves relative to now and is always smooth: at (10, 5), Move(3, -2, t) heads for
            // (13, 3).
            return component.MoveTo(p.x + dx, p.y + dy, time);
        }

        public static Mover ScaleTo(this Component component, Vector2 scale, float time)
        {
            Transform t = component.transform;
            Mover mover = GetMover(component, Mover.Kind.Scale);
            // Scale z is kept, and scaling always eases.
            mover.Begin(Mover.Kind.Scale, t.localScale, new Vector3(scale.x, scale.y, t.localScale.z), time, true);
            return mover;
        }

        /// <summary>
        /// Turns to the angle around z over time, clockwise or counter-clockwise.
        /// </summary>
        public static Mover RotateTo(this Transform transform, float angle, float time, bool smooth, bool clockwise)
        {
            Vector3 from = transform.localEulerAngles;
            // Repeat gives the counter-clockwise distance in [0, 360). From 350 to 10 that is 20,
            // and with clockwise it becomes 20 - 360 = -340. An angle equal to the current one
            // gives 360 before the clockwise step.
            float delta = Mathf.Repeat(angle - from.z, 360f);
            if (delta == 0f)
                delta = 360f;
            if (clockwise)
                delta -= 360f;
            Mover mover = GetMover(transform, Mover.Kind.Rotate);
            // The end is from.z plus delta, not the angle itself, so the end value carries the
            // direction: 350 - 340 = 10 clockwise.
            mover.Begin(Mover.Kind.Rotate, from, new Vector3(from.x, from.y, from.z + delta), time, smooth);
            return mover;
        }

        /// <summary>
        /// The nearest Canvas above the transform, or null.
        /// </summary>
        public static Canvas GetParentCanvas(this Transform transform)
        {
            // Starts at the parent, so a Canvas on the transform itself is never returned.
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null)
                    return canvas;
            }
            return null;
        }

        /// <summary>
        /// The first component of type T on the object or below it, inactive ones included, that the
        /// predicate accepts; null if none.
        /// </summary>
        public static T GetFirstComponentInChildren<T>(this GameObject gameObject, Predicate<T> predicate = null) where T : class
        {
            // Includes the object itself and inactive children; the first match in that order
            // wins.
            foreach (T component in gameObject.GetComponentsInChildren<T>(true))
            {
                if (predicate == null || predicate(component))
                    return component;
            }
            return null;
        }

        public static T GetFirstComponentInChildren<T>(this Component component, Predicate<T> predicate = null) where T : class
        {
            return component.gameObject.GetFirstComponentInChildren(predicate);
        }

        public static void Shuffle<T>(this List<T> list)
        {
            // Fisher–Yates: the int Range excludes its maximum, so j is in 0..i. Lists of 0 or 1
            // items are unchanged.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
