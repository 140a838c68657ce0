/*
 * Stat threshold check. Verify asks PlayerInfo.CheckStat about the stat named by event_name with
 * the value rounded down, so 4.9 becomes 4 and -0.5 becomes -1. GetModifier returns 0 when that
 * passes and -999 otherwise.
 */
using UnityEngine;

public class stat : Parameter
{
	public stat(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override bool Verify()
	{
		return PlayerInfo.Instance.CheckStat(this.event_name, Mathf.FloorToInt(this.value));
	}

	public override float GetModifier()
	{
		return (!Verify()) ? -999f : 0f;
	}
}
