using System;

/// <summary>
/// A plain serializable container of combat stats with no logic. Its public fields can be set in
/// the inspector.
/// </summary>
[Serializable]
public class Enemy
{
    /// <summary>
    /// Здоровье персонажа. Определяет начальное и максимальное значение
    /// для здоровья.
    /// </summary>
    public float health;

    /// <summary>
    /// Сила персонажа, или мышцы для удара.
    /// </summary>
    public float strength;

    /// <summary>
    /// Точность атаки или деадли.
    /// </summary>
    public float deadly;

    /// <summary>
    /// Навык. Данный параметр показывает ловкость персонажа в бою. 
    /// </summary>
    public float skilled_fighter;

    /// <summary>
    /// Дополнительный параметр, назначаемый оружием и экипировкой.
    /// </summary>
    public float weaponDamage;
}
