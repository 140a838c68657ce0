/*
 * Tracks how many toggles are on against a maxSelect limit. OnSelect raises or lowers the count
 * from a toggle's new state, and past the limit unchecks that toggle and shows a hint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ToggleCustomGroup : MonoBehaviour {

    [SerializeField]
    int maxSelect = 1;
    int selectedCount = 0;
    public bool isSelectionComplete
    {
        // Only an exact match counts: fewer selections report false.
        get { return selectedCount == maxSelect; }
    }

    public void OnSelect(Toggle toggle)
    {
        AudioManager.Instance.Play(SoundName.button_back, true);
        if (toggle.isOn)
        {
            selectedCount++;
        }
        else
        {
            selectedCount--;
        }

        // With maxSelect 1, a second checked toggle makes the count 2 and is turned back off.
        if (selectedCount > maxSelect)
        {
            toggle.isOn = false;
            ScreenManager.CreateHintScreen("BATTLE_TOGGLE_MAX_HELP");
        }
    }

    public Toggle[] ActiveToggles()
    {
        List<Toggle> toggles = new List<Toggle>(GetComponentsInChildren<Toggle>());

        return toggles.FindAll(x => x.isOn).ToArray();
    }
    
    public void SoundPlay()
    {
        AudioManager.Instance.Play(SoundName.button_back, true);
    }
}
