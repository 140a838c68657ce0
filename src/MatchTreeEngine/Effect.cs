/*
 * Base for visual effects that on Start may schedule self-destruction after lifetime seconds and
 * move unparented instances under the scene object Slots.
 */
using UnityEngine;
using System.Collections;

namespace MatchTreeEngine
{
    public class Effect : MonoBehaviour
    {
        /// <summary>
        /// This is read when the timer starts, so subclasses must set it before calling base.Start.
        /// </summary>
        protected float lifetime;

        [SerializeField]
        protected bool limitedLifetime = true;

        protected virtual void Start()
        {
            if (limitedLifetime)
            {
                StartCoroutine(DestroySelf());
            }

            if (transform.parent == null)
            {
                transform.parent = GameObject.Find("Slots").transform;
            }
        }

        IEnumerator DestroySelf()
        {
            yield return new WaitForSeconds(lifetime);
            Destroy(gameObject);
        }

    }
}
