/*
 * Soft-currency shop that converts hard cash into soft cash inside the game rather than through
 * store purchases.
 */
using System;
using UnityEngine;

public class PurchaseMatchScreen : PurchaseScreen
{
    /// <summary>
    /// Replaces the base Start, so only the soft-cash plus button is hidden, and it is shown again
    /// when the screen is destroyed.
    /// </summary>
    protected override void Start()
    {
        AudioManager.Instance.Play((int)EAudio.CLICK);

        PlayerInfo.Instance.CashSoftPanel.Plus.SetActive(false);

        onDestroy += () =>
        {
            PlayerInfo.Instance.CashSoftPanel.Plus.SetActive(true);
        };
    }

    /// <summary>
    /// The value is "amount,price": "100,5" adds 100 soft cash and takes 5 cash, or opens
    /// PurchasePanel when cash is below 5.
    /// </summary>
    public override void OnClickPurchase(string value)
    {
        var values = value.Split(',');

        var amount = (float)Convert.ChangeType(values[0], typeof(float));
        var price = (float)Convert.ChangeType(values[1], typeof(float));

        if (price > GameData.current.cash)
        {
            ScreenManager.Instance.CreateScreen("PurchasePanel", false);
        }
        else
        {
            PlayerInfo.Instance.CashSoftPanel.AddCash(amount);
            PlayerInfo.Instance.CashPanel.AddCash(-price);
        }
    }
}
