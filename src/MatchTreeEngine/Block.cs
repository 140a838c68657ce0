using System.Collections;
using UnityEngine;

namespace MatchTreeEngine
{
	public class Block : BlockInterface {

		protected IAnimatable _animation;
		private bool initialized = false;



		public override void Initialize ()
		{
            // Each initialized block counts once here; the count drops only when DestroyRoutine
            // finishes.
            SessionAssistant.main.blockCounter++;
            initialized = true;
            // Animation
            if (_animation == null)
            {
                _animation = AnimationFactory.BuildAnimation(this.gameObject);
            }
            
            // Play animation
            if(this.gameObject.activeInHierarchy)
            	StartCoroutine (ShowThenIdleLoop());
		}



        // Play animation relevant to this block level
        private void OnEnable()
        {
        	// Skipped before Initialize, since the animation may not be built yet.
        	if(initialized)
            	StartCoroutine(ShowThenIdleLoop());
        }



		public override void BlockCrush(bool force = false)
		{
            level--;
			// Keeps the field's block grid in step with this block's remaining level.
			FieldAssistant.main.field.blocks [slot.x, slot.y] = level;

            // Check block level
            // Destroy the asteroid when no level is left
            if (level == 0)
            {
                StartCoroutine(DestroyRoutine());
            }
            else
			{
                // Switch asteroid to its second state
				_animation.Play ("Asteroid_blocker_stat1_to_state2", false, true);
            }
		}



        public override bool CanBeCrushedByNearSlot() {
           return true;
        }

		/// <summary>
		/// Level 2 is the untouched state; any other level shows the second-state idle.
		/// </summary>
		protected IEnumerator ShowThenIdleLoop ()
		{
            // First check block level to choose relevant animation
			if (level == 2) {
				_animation.Play ("Asteroid_blocker_stat1_idle", true, true);
			} else {
				_animation.Play ("Asteroid_blocker_state2_idle", true, true);
			}
			yield return null;
		}



        // Play animation if the height level is 0
		protected IEnumerator DestroyRoutine ()
		{
            // Wait a little bit before destroying of animation
			yield return new WaitForSeconds (0.1f);

            // Play to destroy animation
            _animation.Play ("Asteroid_blocker_state2_to_end", false, true);

            // Play blocker crush sound
			SoundManager.Instance.SFX.Play("Blocker", "AsteroidCrush", false);

            // Wait 0.5 second to normal desaparition of animation of asteroid
			yield return new WaitForSeconds (0.5f);

            // The cell is freed before reshading so gravity can refill it.
            slot.SetBlock(null);
            SessionAssistant.main.CheckCrabMovement();
            SlotGravity.Reshading ();
            Destroy(this.gameObject);
            // Destroy takes effect after this frame, so this line still runs.
            SessionAssistant.main.blockCounter--;
		}
	}
}
