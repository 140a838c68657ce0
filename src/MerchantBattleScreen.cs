/*
 * Merchant screen used during a battle. It offers only the inventory items that have a
 * soft-currency price. Buying an item equips it when the player has enough soft cash, and
 * otherwise opens a panel to buy more. The item named "bailiff" always opens its own purchase
 * panel instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class MerchantBattleScreen : MerchantScreen
{
    public override List<Item> GetItem()
    {
        // FindAll returns a new list and keeps inventory order. Items with a zero or negative soft
        // cost are left out.
        return PlayerInfo.Instance.inventory.FindAll(x => x.cost_soft > 0);
    }

    public override void OnClickBuyItem(MerchantItemController obj)
    {
        if (obj.item.name != "bailiff")
        {
            AudioManager.Instance.Play(SoundName.button_back);


            // Having exactly the item's cost is enough.
            if (GameData.current.cash_soft >= obj.item.cost_soft)
            {
                CreateFindToolAnim(obj);

                PlayerInfo.Instance.EquipItem(obj.item.name, true, true, false, true);
                AudioManager.Instance.Play((int)EAudio.PLACE);
            }
            else
            {
                // When soft cash is short, the panel for buying more soft currency opens instead.
                ScreenManager.Instance.CreateScreen("PurchaseMatchPanel", false);
            }
        }
        else
        {
            ScreenManager.Instance.CreateScreen("BailiffPurchasesPanel", false);
        }
    }
}
