using System;
using System.Collections.Generic;

/// <summary>
/// A crafting recipe: the tool it makes (name), what it needs, and for which character (below 0:
/// any).
/// </summary>
[Serializable]
public class Recipe
{
    public string name;
    public int characterReq = -1;
    public float mindReq;
    public List<string> ingridients = new List<string>();
}
