/// <summary>
/// Adds no overrides; everything this stat does comes from Parameter's own members.
/// </summary>
public class mood : Parameter
{
	public mood(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}
}
