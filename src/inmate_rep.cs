/*
 * A Parameter that changes the player's inmate reputation, keeps it within bounds, and shows the
 * change on the action panel.
 */
using UnityEngine;

public class inmate_rep : Parameter
{
	public inmate_rep(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	/// <summary>
	/// Scales value by the current reputation: reputation 50 with value 0.01 gives 0.5.
	/// </summary>
	public override float GetModifier()
	{
		return PlayerInfo.Instance.inmate_rep * value;
	}

	public override Sprite GetIcon()
	{
		return SpriteManager.Instatce.GetSprite("Icons/Stats/inmaterep_icon");
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.inmate_rep += value;
		// Inmate reputation always stays within -200..200 after a change.
		if (PlayerInfo.Instance.inmate_rep < -200f)
		{
			PlayerInfo.Instance.inmate_rep = -200f;
		}
		if (PlayerInfo.Instance.inmate_rep > 200f)
		{
			PlayerInfo.Instance.inmate_rep = 200f;
		}
		// Both effects get the requested value, even when clamping applied less.
		GUIController.Instance.CreateParameterChangeEffect(PanelManager.Instance.ActionPanel.InmateRepText.gameObject, value);
		PanelManager.Instance.ActionPanel.ActivateChangeIcon(value, PanelManager.Instance.ActionPanel.InmaterepChangeIcon);
	}
}
