/*
 * Drives one ingredient row. Clear empties and hides it; DrawIngridient shows the item text, ticks
 * the Toggle when the inventory holds the item and returns that result to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngridientController : MonoBehaviour {
    [SerializeField] private Text ingridientText;
    public void Clear () {
        ingridientText.text = string.Empty;
        GetComponent<Toggle> ().isOn = false;
        gameObject.SetActive (false);
    }
    public bool DrawIngridient (string ingridient) {
        gameObject.SetActive (true);
        ingridientText.text = PlayerInfo.Instance.GetItemText (ingridient);
        var hasInventory = Inventory.Instance.HasTool (ingridient);
        GetComponent<Toggle> ().isOn = hasInventory;
        return hasInventory;
    }

}
