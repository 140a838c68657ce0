/// <summary>
/// Sounds by their index in AudioManager.clipList.
/// </summary>
public enum SoundType
{
    Sound = 7
}
