/*
 * Picks the Spanish font when the saved language is "es" and the default font otherwise, on every
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitFont : MonoBehaviour
{
    [SerializeField]
    private Font fontSpanish;
    [SerializeField]
    private Font fontDefault;

    public void OnEnable()
    {
        if (GameData.current.lang == "es")
        {
            GetComponent<Text>().font = fontSpanish;
        }
        else
        {
            GetComponent<Text>().font = fontDefault;
        }
    }
}
