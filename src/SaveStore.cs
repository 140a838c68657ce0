/*
 * Keeps each key's value as text in entries that XmlSerializer writes as attributes and item
 * elements. SetValue turns a value into text, or into a list of items for string[], and GetValue
 * turns that text back into the requested type. Keys stay unique because SetValue reuses the entry
 * that Find returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

/// <summary>
/// A key/value store saved as XML: each value keeps its type, so bool, int, float, string, string[]
/// and DateTime come back as they went in.
/// </summary>
[Serializable]
public class SaveStore
{
    [Serializable]
    public class Entry
    {
        [XmlAttribute("key")]
        public string key;
        [XmlAttribute("type")]
        public string type;
        [XmlAttribute("value")]
        public string value;
        [XmlElement("item")]
        public List<string> items;
    }

    [XmlElement("entry")]
    public List<Entry> entries = new List<Entry>();

    private Entry Find(string key)
    {
        return entries.Find(e => e.key == key);
    }

    public bool HasKey(string key)
    {
        return Find(key) != null;
    }

    public void RemoveKey(string key)
    {
        // Removes every entry with the key, though SetValue keeps at most one.
        entries.RemoveAll(e => e.key == key);
    }

    public void SetValue<T>(string key, T value)
    {
        Entry entry = Find(key);
        if (entry == null)
        {
            entry = new Entry { key = key };
            entries.Add(entry);
        }
        // Both slots are cleared first, so an entry reused for another type keeps no leftover
        // items or value.
        entry.type = typeof(T).Name;
        entry.items = null;
        entry.value = null;
        object boxed = value;
        // DateTime is written in the round-trip "o" format, which the RoundtripKind parse in
        // GetValue reads back as the same instant and kind.
        if (boxed is string[] array)
            entry.items = new List<string>(array);
        else if (boxed is DateTime time)
            entry.value = time.ToString("o", CultureInfo.InvariantCulture);
        else if (boxed != null)
            entry.value = Convert.ToString(boxed, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The stored value as T, or def when the key is absent or its value does not read as T.
    /// </summary>
    public T GetValue<T>(string key, T def = default(T))
    {
        Entry entry = Find(key);
        if (entry == null)
            return def;
        try
        {
            // A string[] is read from items, and a key with no items reads as an empty array, not
            // def.
            if (typeof(T) == typeof(string[]))
                return (T)(object)(entry.items ?? new List<string>()).ToArray();
            if (typeof(T) == typeof(DateTime))
                return (T)(object)DateTime.Parse(entry.value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (entry.value == null)
                return def;
            // For example, 390.5f is stored as "390.5", and reading it as int makes ChangeType
            // throw FormatException, so def comes back.
            return (T)Convert.ChangeType(entry.value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            return def;
        }
        catch (InvalidCastException)
        {
            return def;
        }
    }

    public IEnumerable<string> GetArrayValue(string key, string[] def)
    {
        Entry entry = Find(key);
        // Returns a copy of the items, or def when the key is absent or holds no items.
        return entry != null && entry.items != null ? entry.items.ToArray() : def;
    }
}
