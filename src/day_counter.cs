/// <summary>
/// The deadline is fixed at construction as current day plus value, so day 5 and value 3 give 8,
/// which passes on days 5 to 7. Otherwise GetModifier returns -999, and 0 while it passes.
/// </summary>
public class day_counter : Parameter
{
	private float finish_day;

	public day_counter(string stat, string event_name, float value) : base(stat, event_name, value)
	{
		this.finish_day = PlayerInfo.Instance.day + value;
	}

	public override float GetModifier()
	{
		return (!Verify()) ? -999f : 0f;
	}

	public override bool Verify()
	{
		return this.finish_day > PlayerInfo.Instance.day;
	}
}
