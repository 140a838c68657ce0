/*
 * Applies a list of parameter stat changes in order and then saves the whole game once. Awake
 * validates the list and is virtual so subclasses can add their own lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatChanger : MonoBehaviour 
{
    public List<Parameter> statChange = new List<Parameter>();

    public virtual void Awake()
    {
        if (Parameter.ChangeStart(statChange, true))
        {
            Debug.LogErrorFormat("Object {0} Error", name);
        }
    }

    public void ChangeStat()
	{
        Debug.Log("StatChanger - " + name);
		foreach (Parameter item in statChange)
		{
            item.ChangeStat();
        }

        SaveLoadXML.FullSave(true);
    }
}
