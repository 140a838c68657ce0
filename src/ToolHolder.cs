using UnityEngine;

/// <summary>
/// A slot of the inventory strip: its tool sits under toolAncher, and its ToolCounter counts how
/// many of that tool are held.
/// </summary>
public class ToolHolder : MonoBehaviour
{
    public Transform toolAncher;

    public Tool Tool
    {
        get { return toolAncher.GetComponentInChildren<Tool>(); }
    }
}
