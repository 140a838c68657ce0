/*
 * Float save value. ChangeStat stores the value under event_name. Verify and GetModifier check
 * only that the key exists, not what is stored.
 */
using UnityEngine;

public class state : Parameter
{
	public state(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return (!Verify()) ? -999f : 0f;
	}

	public override void ChangeStat()
	{
		// The value is overwritten, not added, on each call.
		SaveLoadXML.SetValue<float>(this.event_name, this.value);
	}

	public override bool Verify()
	{
		return SaveLoadXML.HasKey(this.event_name);
	}
}
