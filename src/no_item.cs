/// <summary>
/// Verify passes when the tool named by event_name is absent. GetModifier then returns -999, and
/// otherwise the value. ChangeStat equips that item while the loop index is below value, so 1.5
/// equips twice.
/// </summary>
public class no_item : Parameter
{
	public no_item(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		if (Verify())
		{
			return -999f;
		}
		return value;
	}

	public override bool Verify()
	{
		return !Inventory.Instance.HasTool(event_name);
	}

	public override void ChangeStat()
	{
		for (int i = 0; i < value; i++)
		{
			PlayerInfo.Instance.EquipItem(event_name, false, false, false, false);
		}
	}
}
