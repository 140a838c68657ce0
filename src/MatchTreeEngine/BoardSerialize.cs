/*
 * Wraps a level profile so that XML serialization writes it under a LevelSerialize element.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace MatchTreeEngine {
	public class BoardSerialize{
		[XmlElement("LevelSerialize")]
		public LevelProfile levelProfile;
	}
}
