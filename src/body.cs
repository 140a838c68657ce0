/*
 * Body stat parameter. Applay adds the value to the player's body with no limits. ChangeStat adds
 * it, keeps the result within 0 to max_str, then shows the change on the action panel. GetModifier
 * scales the current body by the value.
 */
using UnityEngine;

public class body : Parameter
{
	public body(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void Applay()
	{
		PlayerInfo.Instance.body += value;
	}

	public override float GetModifier()
	{
		return PlayerInfo.Instance.body * value;
	}
	public override Sprite GetIcon()
	{
		return SpriteManager.Instatce.GetSprite("Icons/Stats/body_icon");
	}

	public override void ChangeStat()
	{
		// The panel effect and icon get the requested value, not the clamped change: body 95,
		// max_str 100, value 10 ends at 100 but shows 10.
		PlayerInfo.Instance.body += value;
		if (PlayerInfo.Instance.body > PlayerInfo.Instance.max_str)
		{
			PlayerInfo.Instance.body = PlayerInfo.Instance.max_str;
		}
		if (PlayerInfo.Instance.body < 0f)
		{
			PlayerInfo.Instance.body = 0f;
		}
		GUIController.Instance.CreateParameterChangeEffect(PanelManager.Instance.ActionPanel.BodyText.gameObject, value);
		PanelManager.Instance.ActionPanel.ActivateChangeIcon(value, PanelManager.Instance.ActionPanel.BodyChangeIcon);
	}
}
