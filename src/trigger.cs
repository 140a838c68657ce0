/// <summary>
/// GetModifier checks the trigger like trait does. ChangeStat passes value == 1 and value != 0, so
/// 0 gives false/false, 1 gives true/true and -1 gives false/true.
/// </summary>
public class trigger : Parameter
{
	public trigger(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		if (this.value == 0f)
		{
			return PlayerInfo.Instance.CheckTrigger(this.event_name, false);
		}
		return PlayerInfo.Instance.CheckTrigger(this.event_name, true) * this.value;
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.ChangeTrigger(base.event_name, this.value == 1f, this.value != 0f);
	}
}
