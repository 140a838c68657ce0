/*
 * Sweeps a laser from a start position across chips and plays an electricity destroy animation on
 * each one. Initialize sorts the chips by bearing and starts the coroutine. Start is emptied, so
 * no base timer or reparenting runs, and the coroutine destroys the object itself. A LineRenderer
 * gains a vertex per live chip, with head and tail transforms at its ends.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace MatchTreeEngine
{
    public class LazerEffect : Effect
    {
        /// <summary>
        /// Tail speed in world units per second, so a chip 5 units away takes 0.2 s to reach.
        /// </summary>
        private const float chickenAimSpeed          = 25f;
        private const float chickenLazerBurningTime  = 0f;
        private const float lazerTailOffset          = .05f;

        Vector3 startPosition;
        Chip[] chips;

        protected override void Start()
        {

        }

        public void Initialize(Vector3 startPosition, Chip[] chips)
        {
            this.startPosition = startPosition;
            this.chips = chips;

            SortChipsArray();
            StartCoroutine(FireLazerRoutine());
        }

        private void SortChipsArray()
        {
            // Chips end in ascending order of atan2(x, y) of their world position about the
            // origin; subtracting the same start angle on both sides keeps that order.
            float startPositionAngle = Mathf.Atan2(startPosition.x, startPosition.y);

            Array.Sort(chips, delegate (Chip a, Chip b) {            
                return (Mathf.Atan2(a.transform.position.x, a.transform.position.y) - startPositionAngle).CompareTo(
                        Mathf.Atan2(b.transform.position.x, b.transform.position.y) - startPositionAngle);
            });
        }
        
        private IEnumerator FireLazerRoutine()
        {
            LineRenderer renderer = transform.GetChild(0).GetComponent<LineRenderer>();
            renderer.sortingLayerName = "Foreground";
            renderer.sortingOrder = 0;

            // Child order is fixed: 0 holds the LineRenderer, 1 the tail, 2 the head.
            Transform lazerHead = transform.GetChild(2);
            Transform lazerTail = transform.GetChild(1);

            lazerHead.position = lazerTail.position = startPosition;

            GameObject[] electricityEffects = new GameObject[chips.Length];
            bool headAimed = false;

            for (int i = 0; i < chips.Length; i++)
            {
                // Chips already being destroyed are skipped, leaving their effect slot null.
                if (chips[i].destroing)
                    continue;

                renderer.positionCount += 1;

                float aimDuration = (chips[i].transform.position - lazerTail.position).magnitude / chickenAimSpeed;

                // Bearing is measured from +y toward +x: a chip straight to the right gives π/2, a
                // tail offset of (0.05, 0, 0) and a head turned -90°.
                float angle = Mathf.Atan2(chips[i].transform.position.x - lazerTail.position.x, chips[i].transform.position.y - lazerTail.position.y);
                Vector3 tailOffset = new Vector3(lazerTailOffset * Mathf.Sin(angle), lazerTailOffset * Mathf.Cos(angle), 0);

                MoveLazer(renderer, lazerTail, tailOffset, true);

                if (!headAimed)
                {
                    headAimed = true;
                    lazerHead.Rotate(new Vector3(0, 0, -angle * Mathf.Rad2Deg));
                    MoveLazer(renderer, lazerHead, tailOffset, false);
                }

                // OnUpdate rewrites the last vertex on every tween frame so the beam follows the
                // moving tail.
                lazerTail.DOMove(chips[i].transform.position, aimDuration).OnUpdate(()=>MoveLazer(renderer, lazerTail, tailOffset,true));

                yield return new WaitForSeconds(aimDuration);
                chips[i].Animation.Play("DestroyingFromElectricity", true, true);

                electricityEffects[i] = ContentAssistant.main.GetItem("ElectricityEffect");
                electricityEffects[i].transform.position = chips[i].transform.position;
                electricityEffects[i].transform.SetParent(chips[i].transform, true);
            }
            yield return new WaitForSeconds(chickenLazerBurningTime);

            foreach (GameObject effect in electricityEffects)
                Destroy(effect);

            foreach (Chip chip in chips)
                if(chip != null && chip.gameObject != null)
                    chip.Animation.Stop("DestroyingFromElectricity", true);

            Destroy(gameObject);
        }

        private void MoveLazer(LineRenderer renderer, Transform t, Vector3 offset, bool tail)
        {
            // The tail owns the last vertex, pulled back by the offset; the head owns vertex 0,
            // pushed forward by it.
            renderer.SetPosition(tail ? renderer.positionCount - 1 : 0, tail ? t.position - offset : t.position + offset);
        }
    }
}
