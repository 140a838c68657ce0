/// <summary>
/// Build indexes of the scenes the game loads.
/// </summary>
public enum SceneIndexes
{
    MAINSCREEN = 0,
    GAMESCREEN = 2
}
