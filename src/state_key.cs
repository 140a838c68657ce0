/// <summary>
/// Stores event_name as true when value is above -1 and false otherwise. Verify needs the key
/// present and true. GetModifier returns -999 for value -1 or less, even when Verify passes.
/// </summary>
public class state_key : Parameter
{
	public state_key(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return (!Verify() || this.value <= -1f) ? -999f : 0f;
	}

	public override void ChangeStat()
	{
		SaveLoadXML.SetValue<bool>(this.event_name, this.value > -1f);
	}

	public override bool Verify()
	{
		return SaveLoadXML.HasKey(this.event_name) && SaveLoadXML.GetValue<bool>(this.event_name, false);
	}
}
