using System;
using UnityEngine;

/// <summary>
/// An opponent of the battle: met when the roll (0..119) is below its percent, with its strength
/// and health, its name and description keys, its level and its head.
/// </summary>
[Serializable]
public class BattleEnemy
{
    public int percent;
    public float body;
    public float health;
    public string nameKey;
    public string descriptionKey;
    public int Level;
    public Sprite head;
}
