/// <summary>
/// Applay adds the value straight to GameData.current.cash_soft, ChangeStat goes through
/// CashSoftPanel.AddCash with true, and GetModifier multiplies the soft cash by the value.
/// </summary>
public class cash_soft : Parameter
{
	public cash_soft(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void Applay()
	{
		GameData.current.cash_soft += value;
	}

	public override void ChangeStat()
	{
		PanelManager.Instance.CashSoftPanel.AddCash(value, true);
	}

	public override float GetModifier()
	{
		return GameData.current.cash_soft * value;
	}
}
