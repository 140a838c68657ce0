/// <summary>
/// A screen about the character being played, such as its ending, opened by ScreenManager.
/// </summary>
public class CharacterScreen : ScreenBase
{
}
