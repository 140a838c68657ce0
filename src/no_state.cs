/*
 * Save key that must be absent. Verify passes while event_name is not stored; GetModifier returns
 * 0 then and -999 otherwise. ChangeStat removes the key.
 */
using UnityEngine;

public class no_state : Parameter
{
	public no_state(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return (!Verify()) ? -999f : 0f;
	}

	public override void ChangeStat()
	{
		SaveLoadXML.RemoveKey(this.event_name);
	}

	public override bool Verify()
	{
		return !SaveLoadXML.HasKey(this.event_name);
	}
}
