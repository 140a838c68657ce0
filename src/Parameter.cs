using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One stat change, requirement or chance modifier of the game's data. Lists in the scene hold plain
/// entries; ChangeStart turns each into the subclass its key names (body, cash, state, ...).
/// </summary>
[Serializable]
public class Parameter
{
    public string stat;
    public string event_name;
    public float value;

    public Parameter()
    {
    }

    public Parameter(string stat, string event_name, float value)
    {
        this.stat = stat;
        this.event_name = event_name;
        this.value = value;
    }

    public virtual void Applay()
    {
    }

    public virtual void ChangeStat()
    {
    }

    /// <summary>
    /// The chance this parameter adds; 0 is neutral and -999 blocks.
    /// </summary>
    public virtual float GetModifier()
    {
        return 0f;
    }

    public virtual bool Verify()
    {
        return true;
    }

    public virtual Sprite GetIcon()
    {
        return null;
    }

    /// <summary>
    /// The subclass named by stat (or by event_name when classNameIsStat is false), or null when
    /// there is no such kind or it cannot be made.
    /// </summary>
    public static Parameter CreateParameter(string stat, string event_name, float value, bool classNameIsStat = true)
    {
        string kind = classNameIsStat ? stat : event_name;
        Type type = string.IsNullOrEmpty(kind) ? null : typeof(Parameter).Assembly.GetType(kind);
        if (type == null || !typeof(Parameter).IsAssignableFrom(type))
            return null;
        try
        {
            return (Parameter)Activator.CreateInstance(type, stat, event_name, value);
        }
        catch (MissingMethodException)
        {
            return null;
        }
        catch (TargetInvocationException)
        {
            return null;
        }
    }

    /// <summary>
    /// Replaces each entry of the list with its kind. Returns true when one could not be made; that
    /// entry stays as it was.
    /// </summary>
    public static bool ChangeStart(List<Parameter> parameters, bool classNameIsStat = true)
    {
        bool failed = false;
        for (int i = 0; i < parameters.Count; i++)
        {
            Parameter item = parameters[i];
            Parameter kind = CreateParameter(item.stat, item.event_name, item.value, classNameIsStat);
            if (kind == null)
            {
                Debug.LogWarning("Unknown parameter kind: " + (classNameIsStat ? item.stat : item.event_name));
                failed = true;
                continue;
            }
            parameters[i] = kind;
        }
        return failed;
    }
}
