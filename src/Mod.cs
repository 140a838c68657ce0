/*
 * Serializable record linking mod_name and event_name with a float value.
 */
using UnityEngine;

[System.Serializable]
public class Mod {

	public string mod_name;
	public string event_name;
	public float value;
}
