/*
 * Merchant item view used in battle: items are priced by their soft cost, and a bailiff tool gets
 * its own damage layout before the base class applies the damage.
 */
using UnityEngine;
using UnityEngine.UI;

public class MerchantItemBattleController : MerchantItemController {

    [SerializeField]
    private GameObject PurchaseButtonImage;
    [SerializeField]
    private GameObject hitImage;

    public override float GetCost(Item item)
    {
        return item.cost_soft;
    }

    public override void SetToolDamage(Item tool)
    {
        bool isBaliff = tool.name == "bailiff";
        Vector3 pos;
        if (isBaliff) {
            pos = new Vector3(-62, -19, 0);
        } else {
            pos = new Vector3(80, 72, 0);
        }
        DamageAnchor.localPosition = pos;
        PurchaseButtonImage.SetActive(!isBaliff);
        if (isBaliff) {
            // Only the bailiff relabels the purchase button; other tools keep whatever text the
            // button already had.
            PurchaseButtonText.text = Localization.Instance.GetLocale(931);
        }
        hitImage.SetActive(isBaliff);
        base.SetToolDamage(tool);
    }
}
