using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A screen opened by ScreenManager. A tap on it raises onClick and, unless destroyOnClick is off,
/// closes it; closing raises onDestroy. With isTopPanelHide the currency panels are hidden while it
/// is open.
/// </summary>
public class ScreenBase : MonoBehaviour, IPointerClickHandler
{
    public System.Action onDestroy;
    public System.Action onClick;

    [SerializeField]
    protected bool destroyOnClick = true;
    [SerializeField]
    protected bool isTopPanelHide;

    public virtual void Awake()
    {
        if (isTopPanelHide)
            ShowTopPanel(false);
    }

    private static void ShowTopPanel(bool show)
    {
        if (PlayerInfo.Instance == null)
            return;
        if (PlayerInfo.Instance.CashPanel)
            PlayerInfo.Instance.CashPanel.gameObject.SetActive(show);
        if (PlayerInfo.Instance.CashSoftPanel)
            PlayerInfo.Instance.CashSoftPanel.gameObject.SetActive(show);
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick();

        if (destroyOnClick)
            Destroy(gameObject);
    }

    /// <summary>
    /// If this screen is current, current passes to the manager's last open screen, or to null.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (ScreenManager.Instance != null && ScreenManager.Instance.current == gameObject)
        {
            ScreenManager.Instance.current = ScreenManager.Instance.transform.childCount <= 0 ? null : ScreenManager.Instance.transform.GetChild(ScreenManager.Instance.transform.childCount - 1).gameObject;
        }

        if (isTopPanelHide)
            ShowTopPanel(true);

        if (onDestroy != null)
            onDestroy();
    }
}
