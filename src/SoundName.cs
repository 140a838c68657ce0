/// <summary>
/// Battle sounds by their index in AudioManager.clipList; 13 to 15 are the attacks and 17 and 18
/// the hits, which the battle picks by number.
/// </summary>
public enum SoundName
{
    button_back = 0,
    button_click = 1,
    battle_main_idle = 12
}
