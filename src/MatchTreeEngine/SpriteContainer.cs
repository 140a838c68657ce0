/*
 * Serves inspector-assigned sprites by index, with the most recently awoken instance reachable
 * through Instance. Target lookups read a dictionary filled in Start, so they fail before Start
 * runs; no index is range-checked, so a bad id or unknown target throws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchTreeEngine
{
	public class SpriteContainer : MonoBehaviour 
	{
		[SerializeField] private Sprite[]simpleChipSprites;
		[SerializeField] private Sprite[]simpleChipParticles;

		[SerializeField] private TargetItem[] targetSprites;
		private Dictionary<FieldTarget, Sprite[]> targetsDic = new Dictionary<FieldTarget, Sprite[]>();
		public static SpriteContainer Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}



		private void Start()
		{
			// Prepare dictionary
			foreach (TargetItem item in targetSprites)
			{
				// A target listed twice keeps the sprites of its later entry.
				targetsDic[item.target] = item.sprites;
			}
		}

		public Sprite GetTargetSprite(FieldTarget target, int id)
		{
			return targetsDic[target][id];
		}

		public Sprite GetChipSpriteByColorId(int id)
		{
			return simpleChipSprites[id];
		}

		public Sprite GetParticleAtlasByColorId(int id)
		{
			return simpleChipParticles[id];
		}

		[System.Serializable]
		public struct TargetItem
		{
			public FieldTarget target;
			public Sprite[] sprites;
		}
	}
}
