using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObjectsExtensionMethods;

/// <summary>
/// The merchant: a MerchantItemController for each item GetItem offers, whose buy button comes back
/// to OnClickBuyItem. Subclasses say what is on sale and how it is paid for.
/// </summary>
public abstract class MerchantScreen : ScreenBase
{
    [SerializeField]
    private MerchantItemController itemPrefab;
    [SerializeField]
    private Transform itemAnchor;
    [SerializeField]
    private float findToolTime = 0.5f;

    private void Start()
    {
        foreach (Item item in GetItem())
        {
            MerchantItemController controller = Instantiate(itemPrefab, itemAnchor, false);
            controller.name = item.name;
            controller.SetItem(item, this);
        }
    }

    public abstract List<Item> GetItem();

    public abstract void OnClickBuyItem(MerchantItemController obj);

    /// <summary>
    /// A copy of the item's picture flies into the inventory button and goes.
    /// </summary>
    protected void CreateFindToolAnim(MerchantItemController obj)
    {
        Image icon = Instantiate(obj.Icon, PanelManager.Instance.InventoryButton.transform, true);
        icon.name = "FindTool";
        icon.MoveTo(0f, 0f, findToolTime);
        icon.ScaleTo(new Vector2(0.5f, 0.5f), findToolTime);
        Destroy(icon.gameObject, findToolTime);
    }
}
