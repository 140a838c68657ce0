/*
 * Each frame shows the whole part of the current cash, and a click on it opens the purchase panel
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CashController : MonoBehaviour, IPointerClickHandler {
    [SerializeField]
    Text text;
    // Update is called once per frame
    void Update() {
        text.text = Mathf.FloorToInt(GameData.current.cash).ToString();
    }
    public void OnPointerClick(PointerEventData eventData) {
        ScreenManager.Instance.CreateScreen("PurchasePanel", false);
    }
}
