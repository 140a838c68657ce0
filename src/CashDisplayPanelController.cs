/*
 * Keeps a cash counter in step with the saved balance. AddCash clamps the change so the balance
 * never ends below zero, saves, and then animates the change. The animation plays at once, waits
 * until story or event panels close, or waits until the panel is next enabled. Reading and writing
 * the balance go through two virtual methods, so a subclass can point the same panel at another
 * balance and analytics log.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CashDisplayPanelController : MonoBehaviour, IPointerClickHandler {

    [SerializeField]
    string purchasePanel;

    [SerializeField]
    private GameObject plus;

    public GameObject Plus { get { return plus; } }

    private EffectCreator effectCreator;
    private TextCounterDisplay textCounterDisplay;

    void Start () {
        effectCreator = GetComponent<EffectCreator> ();
        textCounterDisplay = GetComponent<TextCounterDisplay> ();
        SetCash ();

    }
    protected virtual void SendAnalyticsLog(float value)
    {
        FBAnalyticsScript.SendChangeCigsLog(value);
    }
    public void AddCash (int value, bool isBlockEffect = true) {
        Debug.Log ("CashDisplayPanelController::AddCash() value: " + value);
        // Clamps a loss to the balance: with 30 held, AddCash(-50) fails the test (-20 < 0) and
        // becomes -30, leaving 0.
        value = value + GetCashBD () >= 0 ? value : -GetCashBD ();
        AddCashBD (value);
        SaveLoadXML.SaveGameDataXML (null);
        if (isBlockEffect) {
            if (!gameObject.activeInHierarchy) {
                // A coroutine cannot start on an inactive object, so the change is summed here and
                // played by OnEnable.
                pendingChange += value;
            } else {
                StartCoroutine (ShowCoroutine (value));
            }
        } else {
            effectCreator.CreateChangeEffect (value);
            textCounterDisplay.DisplayDigitalValue (GetCashBD ());
        }
        SendAnalyticsLog(value);
    }

    int pendingChange;
    public void SetCash () {
        textCounterDisplay.SetTextValue (GetCashBD ());
    }

    void OnEnable () {
        if (pendingChange != 0) {
            StartCoroutine (ShowCoroutine (pendingChange));
            pendingChange = 0;
        }
        if (textCounterDisplay != null) {
            textCounterDisplay.SetTextValue (GetCashBD ());
        }
    }
    public void AddCash (float value, bool isBlockEffect = true) {
        AddCash (Mathf.FloorToInt (value), isBlockEffect);
    }

    public void OnPointerClick (PointerEventData eventData) {
        if (Plus.activeSelf) ScreenManager.Instance.CreateScreen (purchasePanel, false);
    }

    public virtual int GetCashBD () {
        return Mathf.FloorToInt (GameData.current.cash);
    }

    public virtual void AddCashBD (int value) {
        GameData.current.cash += value;
    }

    IEnumerator ShowCoroutine (int value) {
        // Waits frame by frame while story animation is blocked or the event panel is showing.
        while (StoryAnimationBlocker.IsBlocked || PanelManager.Instance != null && PanelManager.Instance.EventPanel.gameObject.activeSelf) {
            yield return null;
        }
        effectCreator.CreateChangeEffect (value);
        textCounterDisplay.DisplayDigitalValue (GetCashBD ());
    }
}
