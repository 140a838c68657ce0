using UnityEngine;
using UnityEngine.UI;

public class FolderScreen : ScreenBase
{
    [SerializeField]
    private GameObject next;
    [SerializeField]
    private GameObject completed;

    /// <summary>
    /// Shows the "completed" object instead of "next" when character 5 is already completed;
    /// otherwise both keep their scene state.
    /// </summary>
    void Start()
    {
        // если персонаж уже пройден - покажем вместо "дальше" - "пройдено"
        if (GameData.current.HasCharacterCompleted(5))
        {
            next.SetActive(false);
            completed.SetActive(true);
        }
    }

    public void OnReturnButton()
    {
        Destroy(gameObject);
    }
}
