/// <summary>
/// Verify counts its own calls, and GetModifier calls it too. With value 3 the first three calls
/// pass (count 0, 1, 2), the fourth fails and resets the count to 0, and the cycle repeats.
/// </summary>
public class showed_counter : Parameter
{
	private float finish_number;

	public showed_counter(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return (!Verify()) ? -999f : 0f;
	}

	public override bool Verify()
	{
		bool passes = this.finish_number < value;
		if (!passes)
		{
			this.finish_number = 0f;
		}
		else
		{
			this.finish_number += 1f;
		}
		return passes;
	}
}
