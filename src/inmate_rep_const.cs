/*
 * Sets inmate reputation to the value and keeps it within -200 to 200. The displayed change is
 * computed before clamping and truncated to int, so rep 0 and value 10.7 show 10. A zero change
 * skips the floating effect but still updates the icon.
 */
using UnityEngine;

public class inmate_rep_const : inmate_rep
{
	public inmate_rep_const(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		int change = (int)(value - PlayerInfo.Instance.inmate_rep);
		PlayerInfo.Instance.inmate_rep = value;
		if (PlayerInfo.Instance.inmate_rep < -200f)
		{
			PlayerInfo.Instance.inmate_rep = -200f;
		}
		if (PlayerInfo.Instance.inmate_rep > 200f)
		{
			PlayerInfo.Instance.inmate_rep = 200f;
		}
		if (change != 0)
		{
			GUIController.Instance.CreateParameterChangeEffect(PanelManager.Instance.ActionPanel.InmateRepText.gameObject, change);
		}
		PanelManager.Instance.ActionPanel.ActivateChangeIcon(change, PanelManager.Instance.ActionPanel.InmaterepChangeIcon);
	}
}
