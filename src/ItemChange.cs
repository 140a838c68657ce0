/*
 * Serializable class with no members, so it stores no data of its own.
 */
using UnityEngine;

[System.Serializable]
public class ItemChange  {

   

}
