/*
 * Saved changing part of a location: four power values and control.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class LocationSave {

	public float redGangPP;
    public float greenGangPP;
    public float blueGangPP;
    public float playerPP;
    public string control;
}
