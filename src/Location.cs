/*
 * Location definition with name, image and description ids, parent_id, per-side power values,
 * controller and bonus list; LocationSave repeats only the power and control fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class Location {

	public string name;
	public int name_id;
	public int image_id;
	public string type;
	public int parent_id;
	public int description_id;

	public float redGangPP;
    public float greenGangPP;
    public float blueGangPP;
    public float playerPP;
    public string control;
    public List<Parameter> bonusList = new List<Parameter>();
}
