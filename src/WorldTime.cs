using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clock of the day, in minutes since midnight. Time moves when an action takes it: the clock
/// then runs fast up to the new time (TimeSpeed above 1) and stops while an event is shown
/// (pause). A day runs from 06:00 to 06:00 of the next, so the night goes past 24:00 (1440).
/// </summary>
public class WorldTime : MonoBehaviour
{
    public const float DayStart = 360f;
    public const float DayEnd = DayStart + 1440f;

    public static WorldTime Instance { get; private set; }

    public float current_time = DayStart;
    public bool pause;
    public List<TriggerCD> triggerCooldownList = new List<TriggerCD>();

    [SerializeField]
    private float fastSpeed = 240f;
    [SerializeField]
    private int cooldownDays = 3;

    private float targetTime;
    private float settledTime;

    /// <summary>
    /// Game minutes per second: 1 at rest, faster while an action's time passes.
    /// </summary>
    public float TimeSpeed { get; private set; }

    private void Awake()
    {
        Instance = this;
        TimeSpeed = 1f;
        current_time = SaveLoadXML.GetValue("WORLD_TIME", current_time);
        foreach (string entry in SaveLoadXML.GetValue("TRIGGER_CD", new string[0]))
        {
            int colon = entry.LastIndexOf(':');
            triggerCooldownList.Add(new TriggerCD { event_name = entry.Substring(0, colon), cdDay = int.Parse(entry.Substring(colon + 1)) });
        }
        targetTime = settledTime = current_time;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// The clock as shown: "HH:MM".
    /// </summary>
    public string ClockText
    {
        get
        {
            int minutes = Mathf.FloorToInt(current_time) % 1440;
            return string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
        }
    }

    /// <summary>
    /// Lets the given minutes pass, running the clock up to the new time.
    /// </summary>
    public void AddTime(float minutes)
    {
        targetTime = Mathf.Max(targetTime, current_time) + minutes;
    }

    private void Update()
    {
        // A time set from outside (time_set) takes effect at once; an earlier time is the next day.
        if (current_time != settledTime && TimeSpeed == 1f)
        {
            if (current_time < settledTime)
                NewDay();
            targetTime = current_time;
            Settle();
        }

        if (pause || targetTime <= current_time)
            return;

        TimeSpeed = fastSpeed;
        current_time = Mathf.Min(targetTime, current_time + Time.deltaTime * fastSpeed);
        if (current_time < targetTime)
            return;

        TimeSpeed = 1f;
        while (current_time > DayEnd)
        {
            current_time -= 1440f;
            targetTime = current_time;
            NewDay();
        }
        Settle();
    }

    private void Settle()
    {
        settledTime = current_time;
        SaveLoadXML.SetValue("WORLD_TIME", current_time);
        SaveLoadXML.FullSave(false);
        PanelManager.Instance.RefreshCurrentPanel();
    }

    /// <summary>
    /// A new day: the day count goes up and timed triggers whose day has come are switched off.
    /// </summary>
    private void NewDay()
    {
        PlayerInfo.Instance.day++;
        foreach (TriggerCD cd in triggerCooldownList.FindAll(x => x.cdDay <= PlayerInfo.Instance.day))
        {
            triggerCooldownList.Remove(cd);
            PlayerInfo.Instance.ChangeTrigger(cd.event_name, false);
        }
        SaveCooldowns();
    }

    public void StartCooldown(string triggerName)
    {
        triggerCooldownList.RemoveAll(x => x.event_name == triggerName);
        triggerCooldownList.Add(new TriggerCD { event_name = triggerName, cdDay = PlayerInfo.Instance.day + cooldownDays });
        SaveCooldowns();
    }

    private void SaveCooldowns()
    {
        SaveLoadXML.SetValue("TRIGGER_CD", triggerCooldownList.ConvertAll(x => x.event_name + ":" + x.cdDay).ToArray());
    }
}
