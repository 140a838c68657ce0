using UnityEngine;

namespace ObjectsExtensionMethods
{
    /// <summary>
    /// Moves, scales or turns its object to a target over a time, then disables itself and sends
    /// the final message, if one is set. Enabled while it moves.
    /// </summary>
    public class Mover : MonoBehaviour
    {
        public enum Kind
        {
            Move,
            Scale,
            Rotate
        }

        private Kind kind;
        private Vector3 from;
        private Vector3 to;
        private float duration;
        private float elapsed;
        private bool smooth;
        private GameObject finalTarget;
        private string finalMessage;

        public Kind MoverKind
        {
            get { return kind; }
        }

        public void Begin(Kind kind, Vector3 from, Vector3 to, float duration, bool smooth)
        {
            this.kind = kind;
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.smooth = smooth;
            elapsed = 0f;
            finalTarget = null;
            finalMessage = null;
            enabled = true;
        }

        public Mover SetFinalMessage(GameObject target, string message)
        {
            finalTarget = target;
            finalMessage = message;
            return this;
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            // Smooth moves ease in and out; the others keep one speed.
            float k = smooth ? t * t * (3f - 2f * t) : t;
            Vector3 value = from + (to - from) * k;
            switch (kind)
            {
                case Kind.Move:
                    transform.localPosition = value;
                    break;
                case Kind.Scale:
                    transform.localScale = value;
                    break;
                default:
                    transform.localEulerAngles = value;
                    break;
            }

            if (t < 1f)
                return;

            enabled = false;
            if (finalTarget != null && !string.IsNullOrEmpty(finalMessage))
                finalTarget.SendMessage(finalMessage);
        }
    }
}
