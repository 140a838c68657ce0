/// <summary>
/// Stores the current day plus the value under event_name as a float, so day 10 and value 3 store
/// 13.
/// </summary>
public class state_value_counter : Parameter
{
	public state_value_counter(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		SaveLoadXML.SetValue<float>(this.event_name, PlayerInfo.Instance.day + this.value);
	}
}
