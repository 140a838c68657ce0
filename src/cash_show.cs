/// <summary>
/// Applay adds the value straight to GameData.current.cash, ChangeStat goes through
/// CashPanel.AddCash with false, and GetModifier multiplies current cash by the value.
/// </summary>
public class cash_show : Parameter
{
	public cash_show(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void Applay()
	{
		GameData.current.cash += value;
	}

	public override void ChangeStat()
	{
		PanelManager.Instance.CashPanel.AddCash(value, false);
	}

	public override float GetModifier()
	{
		return GameData.current.cash * value;
	}
}
