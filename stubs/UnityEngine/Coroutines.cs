// Stand-in for Unity's coroutine scheduler and yield instructions. A coroutine runs to its first
// yield when started; `yield return null` resumes next frame after Update, WaitForSeconds after
// that much game time, WaitForEndOfFrame at the end of the frame, a nested IEnumerator runs in
// place and a Coroutine is waited for.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal string MethodName;
        internal bool done;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool endOfFrame;
        internal Coroutine waitFor;
    }
}

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, Root = routine, MethodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == (object)owner && which(c)) Finish(c);
        }

        internal static void Clear() { running.Clear(); }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine c)
        {
            c.endOfFrame = false;
            c.waitFor = null;
            c.resumeTime = 0;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                object y = top.Current;
                c.yieldFrame = Time.frameCount;
                if (y is Coroutine inner)
                {
                    if (inner.done) continue;
                    c.waitFor = inner;
                    return;
                }
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (y is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting) continue;
                    c.stack.Push(custom);
                    return;
                }
                if (y is WaitForSeconds wait)
                    c.resumeTime = Time.time + wait.seconds;
                else if (y is WaitForEndOfFrame)
                    c.endOfFrame = true;
                return;
            }
        }

        /// <summary>Resumes the coroutines that may go on now: in the frame after Update, or at its end.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || !running.Contains(c)) continue;
                // This pass finishes a coroutine only when its owner has been destroyed and never
                // checks whether the owner's game object is active, while Unity also stops a
                // behaviour's coroutines when its game object is deactivated.
                if (!c.owner) { Finish(c); continue; }
                if (endOfFrame != c.endOfFrame) continue;
                if (c.waitFor != null)
                {
                    if (!c.waitFor.done) continue;
                    Step(c);
                    continue;
                }
                if (!endOfFrame && (Time.frameCount <= c.yieldFrame || Time.time < c.resumeTime)) continue;
                if (c.stack.Peek() is CustomYieldInstruction custom)
                {
                    if (custom.keepWaiting) continue;
                    c.stack.Pop();
                }
                Step(c);
            }
        }
    }
}
