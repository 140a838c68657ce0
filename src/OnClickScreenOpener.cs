using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Opens the screen named screenName on a tap, when IsRequirement allows.
/// </summary>
public class OnClickScreenOpener : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private string screenName;

    /// <summary>
    /// No screen opens from a tap while a tutorial is up.
    /// </summary>
    public virtual bool IsRequirement
    {
        get
        {
            return !PlayerInfo.Instance.isTutorial;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsRequirement)
            ScreenManager.Instance.CreateScreen(screenName);
    }
}
