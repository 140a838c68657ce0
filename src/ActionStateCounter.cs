/*
 * Treats the saved float under stateName as a due day. Once the player's day reaches it, the code
 * sets or removes changeStateKey according to mod and rechecks stories. It can also delete the
 * due-day key. Clearing stateName afterwards makes this happen only once per instance.
 */
using UnityEngine;

public class ActionStateCounter : MonoBehaviour
{
    [SerializeField]
    private string stateName;

    [SerializeField]
    private string changeStateKey;

    [SerializeField]
    private string changeStateValue;

    [SerializeField]
    public ItemMod.EItem mod;

    [SerializeField]
    private bool isRemoveStateName;

    private void CheckModifyChance()
    {
        if (!string.IsNullOrEmpty(this.stateName) && SaveLoadXML.HasKey(this.stateName))
        {
            float value = SaveLoadXML.GetValue<float>(this.stateName, 0f);
            // Example: a saved value of 5 fires on day 5 or any later day, but not on day 4.
            if (value <= PlayerInfo.Instance.day)
            {
                if (!string.IsNullOrEmpty(this.changeStateKey))
                {
                    if (this.mod == ItemMod.EItem.Add)
                    {
                        SaveLoadXML.SetValue(this.changeStateKey, this.changeStateValue);
                    }
                    else if (this.mod == ItemMod.EItem.Remove)
                    {
                        SaveLoadXML.RemoveKey(this.changeStateKey);
                    }
                    StoryManager.Instance.CheckStory();
                }
                if (this.isRemoveStateName)
                {
                    SaveLoadXML.RemoveKey(this.stateName);
                }
                this.stateName = null;
            }
        }
    }
}
