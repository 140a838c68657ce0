using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Text beside it with the text of a locale key, in the current language.
/// </summary>
public class InitText : MonoBehaviour
{
    [SerializeField]
    private string key;

    public void Start()
    {
        GetComponent<Text>().text = Localization.Instance.GetLocale(key);
    }
}
