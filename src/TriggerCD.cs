using System;

/// <summary>
/// A timed trigger: on day cdDay it is switched off.
/// </summary>
[Serializable]
public class TriggerCD
{
    public string event_name;
    public int cdDay;
}
