using UnityEngine;

/// <summary>
/// The cloud save's loader. The cloud signs in with the player's social profile, so it is
/// authenticated while the player is logged in.
/// </summary>
public class CloudLoader : MonoBehaviour
{
    public static CloudLoader Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public bool IsAuthenticated()
    {
        return SocialHolder.Instance != null && SocialHolder.Instance.IsAuthenticated;
    }
}
