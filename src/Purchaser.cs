using System.Collections.Generic;
using BRILATIA.Iap;
using UnityEngine;

/// <summary>
/// Buys the game's products through the billing service. A paid product grants its cigarettes and
/// matches and, for the starter packs, the bailiff's gun (5 bullets when the gun is owned); it is
/// recorded in the game data under its id (SaveLoadXML.HasStateProduct). An unpaid one grants nothing.
/// </summary>
public static class Purchaser
{
    private class Product
    {
        public int cigs;
        public int matches;
        public bool gun;
    }

    // The packs hold what StarterPackScreen shows for them.
    private static readonly Dictionary<string, Product> products = new Dictionary<string, Product>
    {
        { "starter_pack_a", new Product { cigs = 1000, matches = 2000, gun = true } },
        { "mega_sale", new Product { cigs = 500, matches = 1200, gun = true } },
        { "last_chance", new Product { cigs = 500, matches = 1000, gun = true } },
        { "cigs_100", new Product { cigs = 100 } },
        { "cigs_500", new Product { cigs = 500 } }
    };

    public static void BuyProduct(string productId)
    {
        Debug.Log("Purchaser::BuyProduct() " + productId);
        Store.Purchase(productId, OnPurchaseFinished);
    }

    private static void OnPurchaseFinished(string productId, bool paid)
    {
        Product product;
        if (!paid || !products.TryGetValue(productId, out product))
            return;

        SaveLoadXML.GetGameData().SetValue(productId, true);
        if (product.gun)
        {
            if (Inventory.Instance.HasTool("bailiff") || Inventory.Instance.HasTool("bailiff_empty"))
                Inventory.Instance.AddTool("bullet", 5);
            else
                PlayerInfo.Instance.EquipItem("bailiff", true, true);
        }
        if (product.matches > 0)
            PlayerInfo.Instance.CashSoftPanel.AddCash(product.matches);
        PlayerInfo.Instance.CashPanel.AddCash(product.cigs);
        SaveLoadXML.FullSave();

        if (product.gun && PanelManager.Instance != null)
            PanelManager.Instance.StarterPackButton.PurchasHide();
    }
}
