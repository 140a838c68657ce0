/*
 * Declares a serializable record of item stats and a component that holds an array of ItemChange
 * entries; its Start method is empty.
 */
using UnityEngine;

/// <summary>
/// Item.
/// </summary>
[System.Serializable]
public class Item
{
	#region -- Fields --
    public string name;
    public string text_id;
    public string hint_id;
    public bool contraband;
    public bool hidden;
    public int  consealment;
    public float cost;
    public float cost_soft;
    public float damage;
    public float block;
    public float health;
    public float energy;
    public float mind;
    public float charisma;
    public float inmate_rep;
    public float guard_rep;
    /// <summary>
    /// Starts at -1 unless serialized data sets another value.
    /// </summary>
    public int character_belongin = -1;
	#endregion
}

/// <summary>
/// Item list.
/// </summary>
public class ItemList : MonoBehaviour 
{
	#region -- Fields --   
	public ItemChange[] itemList; // loads items for DLC
	#endregion

	#region -- Unity Methods --
	
	void Start () 
	{
	}	
	#endregion
}
