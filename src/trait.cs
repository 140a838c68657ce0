/// <summary>
/// A value of 0 returns CheckTrait with false, unscaled. Any other value returns CheckTrait with
/// true, times the value. ChangeStat passes true only when the value is exactly 1.
/// </summary>
public class trait : Parameter
{
	public trait(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		if (this.value == 0f)
		{
			return PlayerInfo.Instance.CheckTrait(this.event_name, false);
		}
		return PlayerInfo.Instance.CheckTrait(this.event_name, true) * this.value;
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.ChangeTrait(this.event_name, this.value == 1f);
	}
}
