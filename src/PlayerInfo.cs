using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The character being played: stats, traits, triggers and the item table. The stats are kept in
/// the run's save; the values set in the scene are those of a new run.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo Instance { get; private set; }

    public float body;
    public float max_str = 100f;
    public float max_health = 100f;
    public float mind;
    public float charisma;
    public float energy = 100f;
    public float inmate_rep;
    public float guard_rep;
    public float tunnel;
    public int day;
    [SerializeField]
    private float healthValue = 100f;

    public List<Trait> traitList = new List<Trait>();
    /// <summary>
    /// Every item of the game (Resources/Items); what the player holds is in Inventory.
    /// </summary>
    public List<Item> inventory = new List<Item>();

    public CashDisplayPanelController CashPanel;
    public CashSoftDisplayPanelController CashSoftPanel;

    private List<string> triggers = new List<string>();

    public float health
    {
        get { return healthValue; }
        set { healthValue = value; }
    }

    public bool isTutorial { get; set; }

    private void Awake()
    {
        Instance = this;
        TextAsset items = Resources.Load<TextAsset>("Items");
        if (items != null)
            inventory = (List<Item>)new XmlSerializer(typeof(List<Item>), new XmlRootAttribute("items")).Deserialize(new StringReader(items.text));
        LoadGame();
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Reads the stats from the run's save; those not saved keep their values.
    /// </summary>
    public void LoadGame()
    {
        body = SaveLoadXML.GetValue("PLAYER_BODY", body);
        max_str = SaveLoadXML.GetValue("PLAYER_MAX_STR", max_str);
        health = SaveLoadXML.GetValue("PLAYER_HEALTH", health);
        max_health = SaveLoadXML.GetValue("PLAYER_MAX_HEALTH", max_health);
        mind = SaveLoadXML.GetValue("PLAYER_MIND", mind);
        charisma = SaveLoadXML.GetValue("PLAYER_CHARISMA", charisma);
        energy = SaveLoadXML.GetValue("PLAYER_ENERGY", energy);
        inmate_rep = SaveLoadXML.GetValue("PLAYER_INMATE_REP", inmate_rep);
        guard_rep = SaveLoadXML.GetValue("PLAYER_GUARD_REP", guard_rep);
        tunnel = SaveLoadXML.GetValue("PLAYER_TUNNEL", tunnel);
        day = SaveLoadXML.GetValue("PLAYER_DAY", day);
        if (SaveLoadXML.HasKey("PLAYER_TRAITS"))
        {
            List<string> active = new List<string>(SaveLoadXML.GetValue<string[]>("PLAYER_TRAITS"));
            foreach (Trait trait in traitList)
                trait.status = active.Contains(trait.name);
            foreach (string name in active)
                if (!traitList.Exists(x => x.name == name))
                    traitList.Add(new Trait { name = name, status = true });
        }
        if (SaveLoadXML.HasKey("PLAYER_TRIGGERS"))
            triggers = new List<string>(SaveLoadXML.GetValue<string[]>("PLAYER_TRIGGERS"));
    }

    /// <summary>
    /// Writes the stats into the run's save; SaveLoadXML.FullSave puts it on disk.
    /// </summary>
    public void SaveGame()
    {
        SaveLoadXML.SetValue("PLAYER_BODY", body);
        SaveLoadXML.SetValue("PLAYER_MAX_STR", max_str);
        SaveLoadXML.SetValue("PLAYER_HEALTH", health);
        SaveLoadXML.SetValue("PLAYER_MAX_HEALTH", max_health);
        SaveLoadXML.SetValue("PLAYER_MIND", mind);
        SaveLoadXML.SetValue("PLAYER_CHARISMA", charisma);
        SaveLoadXML.SetValue("PLAYER_ENERGY", energy);
        SaveLoadXML.SetValue("PLAYER_INMATE_REP", inmate_rep);
        SaveLoadXML.SetValue("PLAYER_GUARD_REP", guard_rep);
        SaveLoadXML.SetValue("PLAYER_TUNNEL", tunnel);
        SaveLoadXML.SetValue("PLAYER_DAY", day);
        SaveLoadXML.SetValue("PLAYER_TRAITS", traitList.FindAll(x => x.status).ConvertAll(x => x.name).ToArray());
        SaveLoadXML.SetValue("PLAYER_TRIGGERS", triggers.ToArray());
    }

    /// <summary>
    /// The stat's current value; cash and cash_soft are the game's currencies.
    /// </summary>
    private float GetStat(string name)
    {
        switch (name)
        {
            case "body": return body;
            case "max_str": return max_str;
            case "health": return health;
            case "max_health": return max_health;
            case "mind": return mind;
            case "charisma": return charisma;
            case "energy": return energy;
            case "inmate_rep": return inmate_rep;
            case "guard_rep": return guard_rep;
            case "tunnel": return tunnel;
            case "day": return day;
            case "cash": return GameData.current.cash;
            case "cash_soft": return GameData.current.cash_soft;
        }
        Debug.LogWarning("Unknown stat: " + name);
        return float.NegativeInfinity;
    }

    /// <summary>
    /// True when the stat is at least value.
    /// </summary>
    public bool CheckStat(string name, int value)
    {
        return GetStat(name) >= value;
    }

    /// <summary>
    /// With isValue, the trait's strength while it is on and 0 otherwise; without, 0 while it is on
    /// and -999 (blocked) otherwise.
    /// </summary>
    public float CheckTrait(string name, bool isValue)
    {
        Trait trait = traitList.Find(x => x.name == name);
        bool on = trait != null && trait.status;
        if (isValue)
            return on ? trait.value : 0f;
        return on ? 0f : -999f;
    }

    public void ChangeTrait(string name, bool status)
    {
        Trait trait = traitList.Find(x => x.name == name);
        if (trait == null)
        {
            trait = new Trait { name = name };
            traitList.Add(trait);
        }
        trait.status = status;
    }

    /// <summary>
    /// With isValue, 1 while the trigger is on and 0 otherwise; without, 0 while it is on and -999
    /// (blocked) otherwise.
    /// </summary>
    public float CheckTrigger(string name, bool isValue)
    {
        bool on = triggers.Contains(name);
        if (isValue)
            return on ? 1f : 0f;
        return on ? 0f : -999f;
    }

    /// <summary>
    /// Switches the trigger on or off; timed, it is switched off again after WorldTime's cooldown.
    /// </summary>
    public void ChangeTrigger(string name, bool status = true, bool timed = false)
    {
        triggers.Remove(name);
        if (status)
            triggers.Add(name);
        if (timed && WorldTime.Instance != null)
            WorldTime.Instance.StartCooldown(name);
    }

    public Item GetItem(string name)
    {
        return inventory.Find(x => x.name == name);
    }

    public string GetItemText(string name)
    {
        Item item = GetItem(name);
        return item != null ? Localization.Instance.GetLocale(item.text_id) : name;
    }

    /// <summary>
    /// Gives the player the item or takes it away; a purchase pays its soft cost.
    /// </summary>
    public void EquipItem(string name, bool isAdd, bool isNew, bool isKeepPlace = false, bool isPurchase = false)
    {
        if (isPurchase)
            CashSoftPanel.AddCash(-GetItem(name).cost_soft, false);
        if (isAdd)
            Inventory.Instance.AddTool(name, 1);
        else
            Inventory.Instance.DestroyTool(name);
    }

    /// <summary>
    /// Records the current character as completed and opens its ending.
    /// </summary>
    public void CharacterComplete()
    {
        int id = GameData.current.currentCharacterID;
        if (!GameData.current.HasCharacterCompleted(id))
            GameData.current.completedCharacters.Add(id);
        SaveLoadXML.SaveGameDataXML(null);
        ScreenManager.Instance.CreateScreen("EndGameCharacter");
    }
}

/// <summary>
/// A trait of the character: while status is on it counts, value being its strength.
/// </summary>
[Serializable]
public class Trait
{
    public string name;
    public int text_id;
    public string text;
    public bool negative;
    public bool status;
    public float value;
}
