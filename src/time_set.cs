/*
 * Sets world time to the value and selects the matching general event.
 */
using UnityEngine;

public class time_set : Parameter
{
	public time_set(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override void ChangeStat()
	{
		WorldTime.Instance.current_time = this.value;
		// The first event whose window (start, end] holds the value is chosen: start 8, end 12
		// matches 12 but not 8. FindIndex gives -1 when none matches.
		EventManager.Instance.current_event_id = EventManager.Instance.GeneralEventList.FindIndex((GameObject x) => this.value > x.GetComponent<GeneralEvent>().eventTime.start && this.value <= x.GetComponent<GeneralEvent>().eventTime.end);
	}
}
