/*
 * Points the inherited cash panel at the soft-currency balance, cash_soft, and sends its changes
 * to a separate analytics log.
 */
using UnityEngine;

public class CashSoftDisplayPanelController : CashDisplayPanelController
{
    public override int GetCashBD()
    {
        return Mathf.FloorToInt(GameData.current.cash_soft);
    }

    public override void AddCashBD(int value)
    {
        GameData.current.cash_soft += value;
    }

    protected override void SendAnalyticsLog(float value)
    {
        FBAnalyticsScript.SendChangeMatchesLog(value);
    }
}
