using UnityEngine;

/// <summary>
/// A tool in the inventory strip: the item of its name, drawn in its holder.
/// </summary>
public class Tool : MonoBehaviour
{
    [SerializeField]
    private string toolName;

    /// <summary>
    /// Setting the name draws the tool.
    /// </summary>
    public string Name
    {
        get { return toolName; }
        set
        {
            toolName = value;
            SetInvView();
        }
    }

    /// <summary>
    /// The item table's entry of the tool.
    /// </summary>
    public Item Item
    {
        get { return PlayerInfo.Instance.GetItem(toolName); }
    }

    protected virtual void SetInvView()
    {
    }
}
