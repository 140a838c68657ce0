/*
 * Health parameter. GetModifier multiplies current health by the value. ChangeStat applies the
 * value to health, boosting gains through the "tough" trait, then keeps health within 0 to
 * max_health and turns on the health text effect.
 */
using UnityEngine;

public class health : Parameter
{
	public health(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return PlayerInfo.Instance.health * value;
	}

	public override void ChangeStat()
	{
		float change = value;
		// Only gains are scaled. If CheckTrait returns 0.5, a value of 10 heals 15, while a value
		// of -10 stays -10.
		if (change > 0f)
		{
			change *= 1f + PlayerInfo.Instance.CheckTrait("tough", true);
		}
		PlayerInfo.Instance.health += change;
		if (PlayerInfo.Instance.health > PlayerInfo.Instance.max_health)
		{
			PlayerInfo.Instance.health = PlayerInfo.Instance.max_health;
		}
		if (PlayerInfo.Instance.health < 0f)
		{
			PlayerInfo.Instance.health = 0f;
		}
		PanelManager.Instance.ActionPanel.HealthText.GetComponent<GUIEffect>().status = true;
	}
	public override Sprite GetIcon()
	{
		return SpriteManager.Instatce.GetSprite("Icons/Stats/health_icon");
	}
}
