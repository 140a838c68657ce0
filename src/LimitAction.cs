using UnityEngine;

public class LimitAction : MonoBehaviour
{

    public string stat;
    public int locale;

    /// <summary>
    /// When the requirement fails, opens the cash shop for "cash", the match shop for "cash_soft",
    /// or else a hint for locale, and returns true.
    /// </summary>
    public bool IsLimited()
    {
        if (!VerifyRequireStat())
        {
            if (stat == "cash")
                ScreenManager.Instance.CreateScreen("PurchasePanel");
            else if (stat == "cash_soft")
                ScreenManager.Instance.CreateScreen("PurchaseMatchPanel");
            else
                ScreenManager.CreateHintScreen(locale);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Only requirements named stat are checked. With none, the result is true. Needs an Action on
    /// the same object.
    /// </summary>
    public bool VerifyRequireStat()
    {
        foreach (statReq req in GetComponent<Action>().requireStat)
        {
            if (req.name == stat && !PlayerInfo.Instance.CheckStat(req.name, req.value))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Verifies require gamestat in Action component with given statName
    /// </summary>
    /// <returns><c>true</c>, if gamestat in Action component was enough, <c>false</c> otherwise.</returns>
    /// <param name="statName">Stat name.</param>
    public bool VerifyRequireStat(string statName)
    {
        // Only requirements named statName are checked, whatever stat is.
        foreach (statReq req in GetComponent<Action>().requireStat)
        {
            if (req.name == statName && !PlayerInfo.Instance.CheckStat(req.name, req.value))
            {
                return false;
            }
        }
        return true;
    }
}
