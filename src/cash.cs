/// <summary>
/// Hard cash parameter: like cash_show, but the panel shows the change once the event panel closes.
/// </summary>
public class cash : Parameter
{
	public cash(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void Applay()
	{
		GameData.current.cash += value;
	}

	public override void ChangeStat()
	{
		PanelManager.Instance.CashPanel.AddCash(value, true);
	}

	public override float GetModifier()
	{
		return GameData.current.cash * value;
	}
}
