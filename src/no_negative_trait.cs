/// <summary>
/// Verify fails as soon as one trait is both negative and active. A trait list with no such trait,
/// or an empty one, passes.
/// </summary>
public class no_negative_trait : Parameter
{
	public no_negative_trait(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override bool Verify()
	{
		foreach (Trait trait in PlayerInfo.Instance.traitList)
		{
			if (trait.negative && trait.status)
			{
				return false;
			}
		}
		return true;
	}
}
