using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The texts of the current language: numbered ones from the Locale table
/// (Resources/Strings/Locale), keyed ones through GameStrings.
/// </summary>
public class Localization : MonoBehaviour
{
    public static Localization Instance { get; private set; }

    private static Dictionary<int, Locale> locales;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Russian when the language is "ru"; English otherwise, and when the Russian text is missing.
    /// </summary>
    public static string Pick(string ru, string en)
    {
        return GameData.current.lang == "ru" && !string.IsNullOrEmpty(ru) ? ru : en;
    }

    public string GetLocale(int id)
    {
        if (locales == null)
        {
            locales = new Dictionary<int, Locale>();
            TextAsset asset = Resources.Load<TextAsset>("Strings/Locale");
            XmlSerializer serializer = new XmlSerializer(typeof(List<Locale>), new XmlRootAttribute("locales"));
            foreach (Locale locale in (List<Locale>)serializer.Deserialize(new StringReader(asset.text)))
                locales[locale.id] = locale;
        }
        Locale found;
        if (!locales.TryGetValue(id, out found))
        {
            Debug.LogWarning("No locale text " + id);
            return id.ToString();
        }
        return Pick(found.ru, found.en);
    }

    public string GetLocale(string key)
    {
        int id;
        if (int.TryParse(key, out id))
            return GetLocale(id);
        string text = GameStrings.Get(key);
        if (text == null)
        {
            Debug.LogWarning("No locale text " + key);
            return key;
        }
        return text;
    }
}
