using System.IO;
using BRILATIA.Social;
using UnityEngine;

/// <summary>
/// The cloud save's loader. The cloud signs in with the player's social profile, so it is
/// authenticated while the player is logged in. After a login the profile's cloud save is offered
/// through the loader screen; a profile with none gets this device's saves.
/// </summary>
public class CloudLoader : MonoBehaviour
{
    public static CloudLoader Instance { get; private set; }

    /// <summary>
    /// The cloud's storage: a folder of saves per profile. Unset, a folder in the data folder.
    /// </summary>
    [SerializeField]
    private string cloudFolder;

    private CloudLoaderScreen loaderScreen;

    private void Awake()
    {
        Instance = this;
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        ProfileEvents.OnLoginCancelled += OnLoginCancelled;
        ProfileEvents.OnLoginFailed += OnLoginFailed;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
        ProfileEvents.OnLoginCancelled -= OnLoginCancelled;
        ProfileEvents.OnLoginFailed -= OnLoginFailed;
    }

    public bool IsAuthenticated()
    {
        return SocialHolder.Instance != null && SocialHolder.Instance.IsAuthenticated;
    }

    /// <summary>
    /// Covers the screen with the loader's waiting text until the login ends.
    /// </summary>
    public void CreateBlockerLoginPanel()
    {
        if (loaderScreen == null)
            loaderScreen = ScreenManager.Instance.CreateScreen("CloudLoaderPanel").GetComponent<CloudLoaderScreen>();
    }

    private void OnLoginFinished(UserProfile userProfile, bool autoLogin, string payload)
    {
        string folder = Path.Combine(string.IsNullOrEmpty(cloudFolder) ? Path.Combine(Application.persistentDataPath, "cloud") : cloudFolder, userProfile.ProfileId);
        if (!File.Exists(Path.Combine(folder, Path.GetFileName(GameData.FilePath))))
        {
            Copy(Application.persistentDataPath, folder);
            CloseBlocker();
            return;
        }
        CreateBlockerLoginPanel();
        loaderScreen.loadAction = () =>
        {
            Copy(folder, Application.persistentDataPath);
            SaveLoadXML.Reload();
        };
        loaderScreen.WindowShow();
    }

    private void OnLoginCancelled(Provider provider, bool autoLogin, string payload)
    {
        CloseBlocker();
    }

    private void OnLoginFailed(Provider provider, string message, bool autoLogin, string payload)
    {
        CloseBlocker();
    }

    private void CloseBlocker()
    {
        if (loaderScreen != null)
            Destroy(loaderScreen.gameObject);
        loaderScreen = null;
    }

    /// <summary>
    /// Copies the saves there are (the run and the game data) from one folder to the other.
    /// </summary>
    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in new[] { Path.GetFileName(SaveLoadXML.SavePath), Path.GetFileName(GameData.FilePath) })
        {
            if (File.Exists(Path.Combine(from, file)))
                File.Copy(Path.Combine(from, file), Path.Combine(to, file), true);
        }
    }
}
