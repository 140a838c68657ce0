using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item of the merchant's list: its picture, name and main stat, and its price on the buy
/// button, whose tap goes to the screen.
/// </summary>
public abstract class MerchantItemController : MonoBehaviour
{
    public Item item;

    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text damageText;
    [SerializeField]
    protected Transform DamageAnchor;
    [SerializeField]
    protected Text PurchaseButtonText;

    private MerchantScreen screen;

    public Image Icon
    {
        get { return icon; }
    }

    public void SetItem(Item item, MerchantScreen screen)
    {
        this.item = item;
        this.screen = screen;
        icon.sprite = SpriteManager.Instatce.GetSprite("Tools/" + item.name + "/inv");
        nameText.text = PlayerInfo.Instance.GetItemText(item.name);
        PurchaseButtonText.text = GetCost(item).ToString();
        SetToolDamage(item);
    }

    public abstract float GetCost(Item item);

    /// <summary>
    /// Shows the first positive stat of the item at DamageAnchor; with none the anchor hides.
    /// </summary>
    public virtual void SetToolDamage(Item tool)
    {
        float[] stats = { tool.damage, tool.block, tool.health, tool.mind, tool.charisma, tool.inmate_rep, tool.guard_rep, tool.energy };
        float value = System.Array.Find(stats, x => x > 0f);
        damageText.text = "+" + value;
        DamageAnchor.gameObject.SetActive(value > 0f);
    }

    public void OnClickBuy()
    {
        screen.OnClickBuyItem(this);
    }
}
