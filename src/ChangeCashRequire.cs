/*
 * Sets an action's cash requirement from the player's current cash, then copies the cost, negated,
 * into the cash change of the first child Outcome that has one.
 */
using UnityEngine;
using System;
using ObjectsExtensionMethods;

[Serializable]
public class statReq
{
    public string name;
    public int value;
}

public class ChangeCashRequireAction : MonoBehaviour
{

    public int value;
    public float percent;

    public void Draw(Action action)
    {
        statReq req = action.requireStat.Find(x => x.name == "cash");
        
        // With value 10 and percent 5: cash 500 is more than 20, so the cost is 25; cash 15 is
        // not, so the cost stays 10. Either result is then capped at 100.
        req.value = !(GameData.current.cash > value*2) ? value : (int)(GameData.current.cash * (percent/100));
        // ограничение, сверху
        //кол-во монеток ограниченно
        req.value = req.value <= 100 ? req.value : 100;

        // меняем эту же цфиру в затратах
        Outcome change = action.GetFirstComponentInChildren<Outcome>(x => x.statChange.Exists(s => s.stat == "cash"));
        if (change != null)
        {
            change.statChange.Find(s => s.stat == "cash").value = -(req.value);
        }
    }
}
