/*
 * Serializable goon record: strength, weapon, status, cooldown and location_id, defaulting to -1.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Goon {
    
    public float str;
    public int weapon_id;
    public float weaponDmg;
    public string status;
    public int cd;
    public int location_id = -1;
}
