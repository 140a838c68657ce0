/// <summary>
/// A Parameter whose ChangeStat adds its value to the player's mind.
/// </summary>
public class mind : Parameter
{
	public mind(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.mind += value;
	}
}
