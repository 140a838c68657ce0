/// <summary>
/// Verify passes only when the inventory holds a tool named by event_name.
/// </summary>
public class item_oneof : Parameter
{
	public item_oneof(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override bool Verify()
	{
		return Inventory.Instance.HasTool(event_name);
	}
}
