using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tools the player holds, kept in the run's save.
/// </summary>
public class Inventory : MonoBehaviour
{
    private const string SaveKey = "INVENTORY";

    public static Inventory Instance { get; private set; }

    private List<string> tools = new List<string>();

    private void Awake()
    {
        Instance = this;
        tools = new List<string>(SaveLoadXML.GetValue(SaveKey, new string[0]));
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
            tools.Add(toolName);
        Save();
    }

    /// <summary>
    /// Takes one of the tool away.
    /// </summary>
    public void DestroyTool(string toolName)
    {
        tools.Remove(toolName);
        Save();
    }

    private void Save()
    {
        SaveLoadXML.SetValue(SaveKey, tools.ToArray());
    }
}
