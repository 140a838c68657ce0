/*
 * Extends StatChanger with a second list of stat changes that is applied when the outcome is not a
 * victory. ChangeStat(bool) applies exactly one of the two lists and then saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatChangerMg : StatChanger
{
    public List<Parameter> statChangeIsNotComlete = new List<Parameter>();

    public override void Awake()
    {
        // The base list is validated first, and then the second list is checked the same way.
        base.Awake();
        if (Parameter.ChangeStart(statChangeIsNotComlete, true))
        {
            Debug.LogErrorFormat("Object {0} Error", name);
        }
    }

    public void ChangeStat(bool isVictory)
    {
        if (!isVictory)
        {
            Debug.Log("StatChangerMg - " + name);
            foreach (Parameter item in statChangeIsNotComlete)
            {
                item.ChangeStat();
            }

            SaveLoadXML.FullSave(true);
        }
        else
        {
            ChangeStat();
        }
    }
}
