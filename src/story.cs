/// <summary>
/// Passes when StoryManager verifies the story named by event_name; GetModifier returns 0 then and
/// -999 otherwise.
/// </summary>
public class story : Parameter
{
	public story(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override float GetModifier()
	{
		return (!StoryManager.Instance.VerifyStory(this.event_name)) ? (-999f) : 0f;
	}

	public override bool Verify()
	{
		return StoryManager.Instance.VerifyStory(this.event_name);
	}
}
