using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tools the player holds, kept in the run's save (on disk at each change), and the strip that
/// shows them: one ToolHolder per kind of tool under the organizer, its ToolCounter counting the copies.
/// </summary>
public class Inventory : MonoBehaviour
{
    private const string SaveKey = "INVENTORY";

    public static Inventory Instance { get; private set; }

    /// <summary>
    /// The strip's content, which scrolls; its width follows the holders.
    /// </summary>
    public RectTransform organizer;
    [SerializeField]
    private ToolHolder holderPrefab;
    [SerializeField]
    private float holderWidth = 152f;

    private List<string> tools = new List<string>();
    private List<ToolHolder> holders = new List<ToolHolder>();

    private void Awake()
    {
        Instance = this;
        tools = new List<string>(SaveLoadXML.GetValue(SaveKey, new string[0]));
        foreach (string toolName in tools)
            ShowTool(toolName);
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public bool HasTool(string toolName)
    {
        return tools.Contains(toolName);
    }

    public bool HasTools(List<string> toolNames)
    {
        return toolNames.TrueForAll(HasTool);
    }

    public void AddTool(string toolName, int count)
    {
        for (int i = 0; i < count; i++)
        {
            tools.Add(toolName);
            ShowTool(toolName);
        }
        Save();
    }

    /// <summary>
    /// Takes one of the tool away.
    /// </summary>
    public void DestroyTool(string toolName)
    {
        if (!tools.Remove(toolName))
            return;
        ToolHolder holder = FindToolHolder(toolName);
        ToolCounter counter = holder.GetComponent<ToolCounter>();
        if (counter.Counter > 1)
        {
            counter.Less();
        }
        else
        {
            holders.Remove(holder);
            Destroy(holder.gameObject);
            Arrange();
        }
        Save();
    }

    /// <summary>
    /// The strip's tools: one per holder, whatever its count of copies.
    /// </summary>
    public int GetToolsCount()
    {
        return holders.Count;
    }

    public int GetHolderCount()
    {
        return holders.Count;
    }

    public ToolHolder FindToolHolder(string toolName)
    {
        return holders.Find(x => x.Tool.Name == toolName);
    }

    /// <summary>
    /// The holder's place in the strip, from 0; -1 when it is not in it.
    /// </summary>
    public int GetHolderPosition(ToolHolder holder)
    {
        return holders.IndexOf(holder);
    }

    private void ShowTool(string toolName)
    {
        ToolHolder holder = FindToolHolder(toolName);
        if (holder != null)
        {
            holder.GetComponent<ToolCounter>().Add();
            return;
        }
        holder = Instantiate(holderPrefab, organizer, false);
        holder.name = toolName;
        holder.Tool.Name = toolName;
        holders.Add(holder);
        Arrange();
    }

    private void Arrange()
    {
        for (int i = 0; i < holders.Count; i++)
            holders[i].transform.localPosition = new Vector3(i * holderWidth, 0f, 0f);
        organizer.sizeDelta = new Vector2(holders.Count * holderWidth, organizer.sizeDelta.y);
    }

    private void Save()
    {
        SaveLoadXML.SetValue(SaveKey, tools.ToArray());
        SaveLoadXML.FullSave();
    }
}
