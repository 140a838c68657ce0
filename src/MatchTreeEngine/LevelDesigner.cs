using UnityEngine;

/// <summary>
/// We put this script with no particular functionality so that it can be iteretable from inspector
/// </summary>
namespace MatchTreeEngine {
	/// <summary>
	/// Has no fields or methods; only its presence on a GameObject matters.
	/// </summary>
	public class LevelDesigner:MonoBehaviour{
		public LevelDesigner () {
		}
	}
}
