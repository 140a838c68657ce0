/*
 * Base for blockers that sit in a slot and are crushed in steps tracked by level.
 */
using UnityEngine;

namespace MatchTreeEngine
{
	public abstract class BlockInterface : MonoBehaviour
	{
		public Slot slot = null;
		public int level;
		public abstract void Initialize();
		public abstract void BlockCrush(bool force=false);
		public abstract bool CanBeCrushedByNearSlot();
	}
}
