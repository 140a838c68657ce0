/*
 * One localized string: id from an XML attribute, with ru and en text.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Locale {

	[XmlAttribute("id")]
	public int id;
	public string ru;
	public string en;
}
