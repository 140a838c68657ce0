/// <summary>
/// Tunnel progress. ChangeStat adds the value and keeps the result within 0 to 100, so 95 plus 10
/// gives 100. GetModifier multiplies the current progress by the value.
/// </summary>
public class tunnel : Parameter
{
	public tunnel(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return PlayerInfo.Instance.tunnel * this.value;
	}

	public override void ChangeStat()
	{
		PlayerInfo.Instance.tunnel += this.value;
		if (PlayerInfo.Instance.tunnel < 0f)
		{
			PlayerInfo.Instance.tunnel = 0f;
		}
		if (PlayerInfo.Instance.tunnel > 100f)
		{
			PlayerInfo.Instance.tunnel = 100f;
		}
	}
}
