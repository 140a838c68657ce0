/// <summary>
/// Scales a reputation change by charisma and then hands it to inmate_rep or guard_rep, which do
/// the clamping and display. A value of zero or less shrinks: charisma 20 and -10 give -8. A
/// positive value grows: charisma 20, value 10 and zero trait bonuses give 12. The guard branch
/// also adds the friendly_guards_bonus trigger. Other event names do nothing.
/// </summary>
public class stat_bonus : Parameter
{
	public stat_bonus(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		if (this.event_name == "inmate_rep")
		{
			float change = (this.value <= 0f) ? ((100f - PlayerInfo.Instance.charisma) / 100f * this.value) : ((1f + PlayerInfo.Instance.charisma / 100f) * this.value * (1f + PlayerInfo.Instance.CheckTrait("silvertongue", true) + PlayerInfo.Instance.CheckTrait("ugly", true)));
			new inmate_rep(this.stat, this.event_name, change).ChangeStat();
		}
		else if (this.event_name == "guard_rep")
		{
			float change = (this.value <= 0f) ? ((100f - PlayerInfo.Instance.charisma) / 100f * this.value) : ((1f + PlayerInfo.Instance.charisma / 100f) * this.value * (1f + PlayerInfo.Instance.CheckTrait("silvertongue", true) + PlayerInfo.Instance.CheckTrait("ugly", true) + PlayerInfo.Instance.CheckTrigger("friendly_guards_bonus", true)));
			new guard_rep(this.stat, this.event_name, change).ChangeStat();
		}
	}
}
