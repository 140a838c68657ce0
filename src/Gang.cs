/*
 * Serializable gang record with cash, power, its goons and an ordered list of
 * peaceBehaviorPriority strings.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
public class Gang {

	public string name;
    public float cash;
    public float power;
    public List<Goon> goons = new List<Goon>();

    public List<string> peaceBehaviorPriority = new List<string>();
}
