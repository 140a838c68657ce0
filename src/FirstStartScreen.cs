/*
 * Fills the first-start screen's two text fields with localized strings keyed 779 and 780 on
 * start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstStartScreen : ScreenBase {
    
    [SerializeField]
    private Text screenTextTop;
    [SerializeField]
    private Text screenText;


    public void Start()
    {
        screenTextTop.text = Localization.Instance.GetLocale (779);
        screenText.text = Localization.Instance.GetLocale (780);
    }
}
