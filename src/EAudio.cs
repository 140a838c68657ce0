/// <summary>
/// Sounds by their index in AudioManager.clipList.
/// </summary>
public enum EAudio
{
    CLICK = 1,
    PLACE = 3,
    LOOSE = 4,
    PRINT = 8
}
