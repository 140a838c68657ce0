using UnityEngine;

/// <summary>
/// What an action leads to: a text and the stat changes it applies. Its components get DoAction
/// when it happens.
/// </summary>
public class Outcome : StatChanger
{
    public string description_id;
    [SerializeField]
    private float chance = 100f;

    /// <summary>
    /// Its chance among the action's outcomes: the base chance plus its modifiers.
    /// </summary>
    public float GetChance()
    {
        float result = chance;
        foreach (IChanceModifier modifier in GetComponents<IChanceModifier>())
            result += modifier.GetModifier();
        return result;
    }

    /// <summary>
    /// Shows the outcome with the continue action, applies its changes, then lets its components act.
    /// </summary>
    public void Happen()
    {
        PanelManager.Instance.ShowEvent(Localization.Instance.GetLocale(description_id), new[] { EventManager.Instance.continue_action });
        ChangeStat();
        SendMessage("DoAction", SendMessageOptions.DontRequireReceiver);
    }
}
