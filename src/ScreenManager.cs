using UnityEngine;

/// <summary>
/// Opens screens from their prefabs as its own children; the last opened is current.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public static ScreenManager Instance { get; private set; }

    public GameObject current { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Opens the screen named screenName, closing the current one first when closeCurrent is set.
    /// </summary>
    public GameObject CreateScreen(string screenName, bool closeCurrent = false)
    {
        if (closeCurrent && current != null)
            Destroy(current);

        GameObject screen = Instantiate(Resources.Load<GameObject>(screenName), transform, false);
        screen.name = screenName;
        current = screen;
        return screen;
    }

    /// <summary>
    /// Opens the tutorial screenName unless its SHOW_ flag says it was shown. A blocking tutorial
    /// opens as CreateScreen opens a screen; with isNotBlock it opens over the screens and leaves
    /// current as it is.
    /// </summary>
    public static GameObject CreateTutorial(string screenName, bool isNotBlock, bool closeCurrent)
    {
        if (Instance == null || SaveLoadXML.GetGameData().HasKey("SHOW_" + screenName.ToUpper()))
            return null;
        if (!isNotBlock)
            return Instance.CreateScreen(screenName, closeCurrent);

        GameObject screen = Instantiate(Resources.Load<GameObject>(screenName), Instance.transform, false);
        screen.name = screenName;
        return screen;
    }

    public static bool HasScreen(string screenName)
    {
        return Instance != null && Instance.transform.Find(screenName) != null;
    }

    /// <summary>
    /// A hint with the text of key that closes on a tap.
    /// </summary>
    public static GameObject CreateHintScreen(string key)
    {
        return ShowHint(Localization.Instance.GetLocale(key));
    }

    public static GameObject CreateHintScreen(int localeId)
    {
        return ShowHint(Localization.Instance.GetLocale(localeId));
    }

    public static GameObject CreateNotConnectedScreen()
    {
        return CreateHintScreen("NOT_CONNECTED");
    }

    private static GameObject ShowHint(string text)
    {
        GameObject screen = Instance.CreateScreen("HintPanel");
        screen.GetComponent<Hint>().ShowDialog(string.Empty, text, null);
        return screen;
    }
}
