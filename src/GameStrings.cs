using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Texts looked up by key: the base strings (Resources/Strings/Base) and those of the current
/// character (Resources/Strings/Character&lt;id&gt;), in the language GameData.current.lang selects.
/// </summary>
public static class GameStrings
{
    public class Entry
    {
        [XmlAttribute("key")]
        public string key;
        public string ru;
        public string en;
    }

    private static Dictionary<string, Entry> baseStrings;
    private static Dictionary<string, Entry> characterStrings = new Dictionary<string, Entry>();

    public static void LoadBaseStrings()
    {
        baseStrings = Load("Strings/Base");
    }

    public static void LoadCharacterStrings()
    {
        characterStrings = Load("Strings/Character" + GameData.current.currentCharacterID);
    }

    private static Dictionary<string, Entry> Load(string path)
    {
        Dictionary<string, Entry> result = new Dictionary<string, Entry>();
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
            return result;
        XmlSerializer serializer = new XmlSerializer(typeof(List<Entry>), new XmlRootAttribute("strings"));
        foreach (Entry entry in (List<Entry>)serializer.Deserialize(new StringReader(asset.text)))
            result[entry.key] = entry;
        return result;
    }

    public static bool HasBaseString(string key)
    {
        if (baseStrings == null)
            LoadBaseStrings();
        return baseStrings.ContainsKey(key);
    }

    /// <summary>
    /// The text for key, the character's own first; null when neither has it.
    /// </summary>
    public static string Get(string key)
    {
        Entry entry;
        if (!characterStrings.TryGetValue(key, out entry) && !HasBaseString(key))
            return null;
        entry = entry ?? baseStrings[key];
        return Localization.Pick(entry.ru, entry.en);
    }
}
