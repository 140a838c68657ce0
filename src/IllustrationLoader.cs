using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an illustration on its screen when the outcome or story it belongs to happens.
/// </summary>
public class IllustrationLoader : MonoBehaviour
{
    [SerializeField]
    private string screenName = "IllustrationPanel";
    [SerializeField]
    private string illustration;

    private void DoAction()
    {
        GameObject screen = ScreenManager.Instance.CreateScreen(screenName);
        screen.GetComponentInChildren<Image>().sprite = SpriteManager.Instatce.GetSprite(illustration);
    }
}
