/*
 * Paged list of the general actions the player can take and the times of day when they are
 * offered. GetActions walks each period's ActionListController, keeps only actions tagged
 * "Action", and merges them into one row per action. ShowTimeItems then clones the row template
 * for up to twelve rows of the current page. ChangePage destroys the rows on screen before it
 * draws the new page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObjectsExtensionMethods;

public class TimeTableScreen : ScreenBase
{
	[SerializeField]
	private Text timeItem;
	[SerializeField]
	private GameObject forwardArrow;
	[SerializeField]
	private GameObject backArrow;

	int page = 0;

	List<TimeTableData> timetable = new List<TimeTableData>();
	List<GameObject> timeItemList = new List<GameObject>();
	int numberOnPage = 12;


	void Start () 
	{
		GetActions();
		ShowTimeItems();
		ScreenManager.Instance.current = null;
		transform.SetParent(transform.GetParentCanvas().transform, true);
	}

	private void GetActions()
	{
		foreach(GameObject go in EventManager.Instance.GeneralEventList)
		{
			foreach(Action action in go.GetComponent<ActionListController>().actions)
			{
				if(action.tag == "Action")
				{
					TimeTableData data = new TimeTableData();
					data.action = action;

					// The object's name picks the period flag; any name other than these four
					// leaves every flag false.
					switch(go.name)
					{
					case "morning":
						data.morning = true;
						break;
					case "day":
						data.day = true;
						break;
					case "evening":
						data.evening = true;
						break;
					case "night":
						data.night = true;
						break;
					}
						
						
					ChangeTimeTable(data);
				}
			}
		}
	}

	private void ShowTimeItems()
	{
		int count = 0; 
		for(int i = page * numberOnPage; i < timetable.Count; i++)
		{
			if(count >= numberOnPage)
				break;
			
			Text newItem = Instantiate(timeItem);
			newItem.transform.SetParent(transform, false);
			// Each row sits 68 units below the previous one, counted from the template's position.
			newItem.transform.localPosition = newItem.transform.localPosition - new Vector3(0, 68 * count);
			count++;

			newItem.text = Localization.Instance.GetLocale(timetable[i].action.text_id);
			newItem.transform.GetChild(0).gameObject.SetActive(timetable[i].morning);
			newItem.transform.GetChild(1).gameObject.SetActive(timetable[i].day);
			newItem.transform.GetChild(2).gameObject.SetActive(timetable[i].evening);
			newItem.transform.GetChild(3).gameObject.SetActive(timetable[i].night);
				
			timeItemList.Add(newItem.gameObject);
		}

		backArrow.SetActive(page != 0);
		// With 25 rows, (25 - 1) / 12 = 2, so pages 0 and 1 show the forward arrow and page 2 does
		// not.
		forwardArrow.SetActive(page < (timetable.Count - 1) / numberOnPage);
	}

	private void ClearTimeTable()
	{
		foreach(GameObject go in timeItemList)
		{
			Destroy(go);
		}
		timeItemList.Clear();
	}

	private void ChangeTimeTable(TimeTableData data)
	{
		// An action listed under several periods becomes one row with each of those flags set.
		// Requirements are checked only before a new row is added; later entries for the same
		// action just set flags.
		TimeTableData existing = timetable.Find(x => x.action == data.action);
		if(existing == null && data.action.VerifyActionRequirements())
		{
			timetable.Add(data);
		}
		else if(existing != null)
		{
			if(data.morning)
				existing.morning = true;
			if(data.day)
				existing.day = true;
			if(data.evening)
				existing.evening = true;
			if(data.night)
				existing.night = true;
		}
	}

	public void ChangePage(int _page)
	{
		page += _page;
		if(page < 0)
			page = 0;
		
		ClearTimeTable();
		ShowTimeItems();
	}
}
