/// <summary>
/// Uses the same soft cash field and panel as cash_soft, but ChangeStat passes false to
/// CashSoftPanel.AddCash instead of true; Applay and GetModifier behave the same.
/// </summary>
public class cash_soft_show : Parameter
{
	public cash_soft_show(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void Applay()
	{
		GameData.current.cash_soft += value;
	}

	public override void ChangeStat()
	{
		PanelManager.Instance.CashSoftPanel.AddCash(value, false);
	}

	public override float GetModifier()
	{
		return GameData.current.cash_soft * value;
	}
}
