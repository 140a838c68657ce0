/// <summary>
/// A Parameter whose ChangeStat adds its value to the player's charisma.
/// </summary>
public class charisma : Parameter
{
	public charisma(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.charisma += value;
	}
}
