using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ToggleCustomGroup : MonoBehaviour {

    [SerializeField]
    int maxSelect = 1;
    int selectedToggle = 0;
    public bool allowSwitchOff
    {
        // True only when the count has reached exactly maxSelect.
        get { return selectedToggle == maxSelect; }
    }

    public void OnSelect(Toggle toggle)
    {
        AudioManager.Instance.Play(0, true);
        if (toggle.isOn)
        {
            selectedToggle++;
        }
        else
        {
            selectedToggle--;
        }

        // Over the limit, the toggle just switched on is turned back off and a hint shown.
        if (selectedToggle > maxSelect)
        {
            toggle.isOn = false;
            ScreenManager.CreateHintScreen("BATTLE_TOGGLE_MAX_HELP");
        }
    }

    public Toggle[] ActiveToggles()
    {
        List<Toggle> list_value = new List<Toggle>(GetComponentsInChildren<Toggle>());

        return list_value.FindAll(x => x.isOn).ToArray();
    }
    
    public void SoundPlay()
    {
        AudioManager.Instance.Play(0, true);
    }
}
