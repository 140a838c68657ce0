/*
 * Fills one character slot on the new-game page from MainMenu's character list and the save data.
 * CharacterTierController.NewGame sets the portrait, the description and the star animation. It
 * then shows exactly one of its four controls: the select button, the zoom icon, the lock icon or
 * the completed badge. The first time a completed character is shown, it plays a one-off
 * celebration and records a save key so later refreshes show only the static badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterTierController : MonoBehaviour
{
    [SerializeField]
    private Text DescriptionDisplay;
    [SerializeField]
    private Image CharacterImage;
    [SerializeField]
    private Button SelectTierButton;
    [SerializeField]
    private Text SelectButtonText;
    [SerializeField]
    private Button CharacterZoomIcon;
    [SerializeField]
    private Image CharacterLockIcon;
    [SerializeField]
    private Image CharacterCompleted;
    [SerializeField]
    private Animator StarAnimator;
    [SerializeField]
    private Animator CompletedAnimatorPrefab;

    private Animator completedAnimator;

    /// <summary>
    /// Safe to call repeatedly for different character numbers: every control is hidden first and
    /// the spawned animator is destroyed before the new state is applied.
    /// </summary>
    public void NewGame(int characterNumber)
    {
        // A negative image_id marks a placeholder slot; for example, character 2 with image_id 0
        // loads "Pers/pers_2".
        if (MainMenu.Instance.charactersList[characterNumber].image_id >= 0)
            CharacterImage.sprite = SpriteManager.Instatce.GetSprite("Pers/pers_" + characterNumber);
        else
            CharacterImage.sprite = SpriteManager.Instatce.GetSprite("Pers/char_coming_soon");
        DescriptionDisplay.text = Localization.Instance.GetLocale(MainMenu.Instance.charactersList[characterNumber].tier_desc_id);
        var isCompleted = GameData.current.HasCharacterCompleted(characterNumber);
        SelectTierButton.gameObject.SetActive(false);
        CharacterZoomIcon.gameObject.SetActive(false);
        CharacterLockIcon.gameObject.SetActive(false);
        CharacterCompleted.gameObject.SetActive(false);

        // Destroying the previous celebration instance keeps repeated refreshes from stacking
        // copies under this transform.
        if (completedAnimator != null)
            Destroy(completedAnimator.gameObject);

        if (isCompleted)
        {
            // The per-character key is written at the end of the else branch, so the full
            // animation and sound run only on the first refresh after completion.
            if (SaveLoadXML.GetGameData().HasKey("SHOW_COMPLETED_CHARACTER_" + characterNumber))
            {
                CharacterCompleted.gameObject.SetActive(true);
                StarAnimator.Play("star_Blik_only");
            }
            else
            {
                completedAnimator = Instantiate(CompletedAnimatorPrefab);
                completedAnimator.transform.SetParent(transform, false);
                StarAnimator.Play("star_action");
                AudioManager.Play("star_anim");
                SaveLoadXML.GetGameData().SetValue("SHOW_COMPLETED_CHARACTER_" + characterNumber, "true");
            }
        }
        else
            StarAnimator.Play("star_off");

        // Label priority: CONTINUE for the saved current character, then REPLAY if completed,
        // otherwise NEW_GAME.
        SelectButtonText.text = (SaveLoadXML.ExistsData() && characterNumber == GameData.current.currentCharacterID) ? Localization.Instance.GetLocale("CONTINUE") : (isCompleted) ? Localization.Instance.GetLocale("REPLAY") : Localization.Instance.GetLocale("NEW_GAME");
        // Unlock rule: character 0, a completed character, or one whose predecessor is completed;
        // for example, 3 opens once 2 is done. The first test also keeps index -1 from being
        // queried.
        if (characterNumber == 0 || isCompleted || GameData.current.HasCharacterCompleted(characterNumber - 1))
            SelectTierButton.gameObject.SetActive(true);
        else if (MainMenu.Instance.charactersList[characterNumber].image_id >= 0)
            CharacterZoomIcon.gameObject.SetActive(true);
        else
            CharacterLockIcon.gameObject.SetActive(true);
    }
}
