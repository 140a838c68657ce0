/*
 * Paged character-selection panel. Each page holds one CharacterTierController per slot, and the
 * slot index plus page times the slot count gives the character number. NewGame refreshes all
 * slots, the arrows, the roulette button and the star progress. Page changes go through
 * MainMenu.Instance.NewGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGamePanel : MonoBehaviour
{
    [SerializeField]
    private CharacterTierController[] CharacterTiers;
    [SerializeField]
    private Button ForwardArrow;
    [SerializeField]
    private Button BackArrow;
    [SerializeField]
    private GameObject RouletteButton;
    [SerializeField]
    private Text RouletteArrowText;
    [SerializeField]
    private InitText TextLobby1;
    [SerializeField]
    private InitText TextLobby2;
    [SerializeField]
    private GameObject Progress;

    private int page = 0;
    // Use this for initialization
    private void Awake()
    {
        // Opens on the page that holds the current character; for example, with three slots,
        // character 4 opens page 1.
        page = GameData.current.currentCharacterID<=2?0:1;
    }

    public void ReturnToMenu()
    {
        page = 0;
        AudioManager.Instance.Play(0);
        MainMenu.Instance.ReturnToMenu();
    }

    public void OpenFolder()
    {
        ScreenManager.Instance.CreateScreen("FolderPanel");
    }

    public void OpenRulette()
    {
        ScreenManager.Instance.CreateScreen("BigRoulettePanel");
    }

    public void CharacterGeneration(int i)
    {
        AudioManager.Instance.Play((int)EAudio.CLICK);
        // With three slots, slot 1 on page 1 selects character 4.
        MainMenu.Instance.CharacterGeneration(i + page * CharacterTiers.Length, false);
    }

    public void NewGame()
    {
        RouletteButton.SetActive(GameData.current.HasCharacterCompletedAndNotOpened());
        RouletteArrowText.text = Localization.Instance.GetLocale("GET_CIGS");
        for (int i = 0; i < CharacterTiers.Length; i++)
        {
            CharacterTiers[i].NewGame(i + page * CharacterTiers.Length);
        }

        if(page==0)
        {
            BackArrow.gameObject.SetActive(false);
        }
        else
        {
            BackArrow.gameObject.SetActive(true);
        }

        // Page is capped at 1 here, so at most two pages are reachable and the forward arrow hides
        // on the last page.
        if(page >= 1)
        {
            page = 1;
            ForwardArrow.gameObject.SetActive(false);
        }
        else
        {
            ForwardArrow.gameObject.SetActive(true);
        }

        // Every child of Progress must carry a StarProgressController; its Start is re-run to
        // refresh it.
        for(int i = 0; i< Progress.transform.childCount; i++)
        {
            Progress.transform.GetChild(i).GetComponent<StarProgressController>().Start();
        }
    }

    public void ChangeNewGamePage(int value)
    {
        AudioManager.Instance.Play(0);
        page += value;
        // Only the lower bound is enforced here; the upper cap is applied when NewGame runs.
        if (page < 0)
        {
            page = 0;
        }
        MainMenu.Instance.NewGame();
    }

    public void ReloadLanguage()
    {
        // Re-running the text and font setup applies a language change without reopening the
        // panel.
        TextLobby1.Start();
        TextLobby1.GetComponent<InitFont>().OnEnable();
        TextLobby2.Start();
        TextLobby2.GetComponent<InitFont>().OnEnable();
    }
}
