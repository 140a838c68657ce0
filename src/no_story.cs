public class no_story : Parameter
{
	public no_story(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	/// <summary>
	/// The inverse of story: 0 when the story does not verify, -999 when it does.
	/// </summary>
	public override float GetModifier()
	{
		return (!StoryManager.Instance.VerifyStory(this.event_name)) ? 0f : -999f;
	}

	public override bool Verify()
	{
		return !StoryManager.Instance.VerifyStory(this.event_name);
	}
}
