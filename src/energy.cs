/// <summary>
/// A Parameter whose ChangeStat adds its value to the player's energy.
/// </summary>
public class energy : Parameter
{
	public energy(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.energy += value;
	}
}
