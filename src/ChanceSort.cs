/*
 * Pairs index i with a chance; sorting orders ascending by chance only.
 */
using UnityEngine;
using System;


[System.Serializable]
public class ChanceSort : IComparable<ChanceSort> {
	
	public int i;
	public int chance;

	public int CompareTo(ChanceSort value){
		return chance.CompareTo(value.chance);
	}

}
