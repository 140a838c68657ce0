/*
 * Guard reputation parameter. ChangeStat adds the value and keeps the result within -200 to 200.
 * It then shows the requested value, not the clamped change, as a floating effect and change icon.
 * GetModifier multiplies the current reputation by the value.
 */
using UnityEngine;

public class guard_rep : Parameter
{
	public guard_rep(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return PlayerInfo.Instance.guard_rep * value;
	}
	public override Sprite GetIcon()
	{
		return SpriteManager.Instatce.GetSprite("Icons/Stats/guardrep_icon");
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.guard_rep += value;
		if (PlayerInfo.Instance.guard_rep < -200f)
		{
			PlayerInfo.Instance.guard_rep = -200f;
		}
		if (PlayerInfo.Instance.guard_rep > 200f)
		{
			PlayerInfo.Instance.guard_rep = 200f;
		}
		GUIController.Instance.CreateParameterChangeEffect(PanelManager.Instance.ActionPanel.GuardRepText.gameObject, value);
		PanelManager.Instance.ActionPanel.ActivateChangeIcon(value, PanelManager.Instance.ActionPanel.GuardrepChangeIcon);
	}
}
