// Stand-in for DOTween (DG.Tweening), the tweening library: the callback type and the transform
// tweens the game calls (DOMove, DOScale, OnUpdate). A tween moves its value in a straight line
// from where it starts to its end over its duration, one step per frame the host runs, and calls
// its update callback after each step; a tween whose transform is destroyed stops.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal System.Action<Vector3> setter;
        internal TweenCallback onUpdate;

        public Tween OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        /// <summary>One frame's step; true when the tween is over.</summary>
        internal bool Step(float deltaTime)
        {
            if (!target) return true;
            elapsed += deltaTime;
            float t = duration <= 0f || elapsed >= duration ? 1f : elapsed / duration;
            setter(from + (to - from) * t);
            onUpdate?.Invoke();
            return t >= 1f;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(new Tween { target = target, from = target.position, to = endValue, duration = duration, setter = v => target.position = v });
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(new Tween { target = target, from = target.localScale, to = endValue, duration = duration, setter = v => target.localScale = v });
        }
    }

    /// <summary>Runs the tweens each frame, as DOTween's own hidden object does.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(Tween tween)
        {
            if (!runner)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
                if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
