/*
 * Sets guard reputation to the value, where guard_rep would add it. The displayed change is the
 * target minus the old reputation, truncated to int before clamping: rep 50 and value 300 give
 * change 250 but rep 200.
 */
using UnityEngine;

public class guard_rep_const : guard_rep
{
	public guard_rep_const(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		int change = (int)(value - PlayerInfo.Instance.guard_rep);
		PlayerInfo.Instance.guard_rep = value;
		if (PlayerInfo.Instance.guard_rep < -200f)
		{
			PlayerInfo.Instance.guard_rep = -200f;
		}
		if (PlayerInfo.Instance.guard_rep > 200f)
		{
			PlayerInfo.Instance.guard_rep = 200f;
		}
		// A zero change skips the floating effect, but the change icon is still updated with it.
		if (change != 0)
		{
			GUIController.Instance.CreateParameterChangeEffect(PanelManager.Instance.ActionPanel.GuardRepText.gameObject, change);
		}
		PanelManager.Instance.ActionPanel.ActivateChangeIcon(change, PanelManager.Instance.ActionPanel.GuardrepChangeIcon);
	}
}
