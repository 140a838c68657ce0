/*
 * Shows a mini-game help panel from its button, on request, or automatically once per stateName
 * while the tutorial is not completed. The StartHelpShow coroutine sets isBlock for the start
 * delay plus one second, and during that time Hide and any further automatic or forced showing are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HelpMGController : MonoBehaviour 
{
	public static readonly string first_open_mg = "FIRST_OPEN_MG_";
	[SerializeField]
	private GameObject helpPanel;
	[SerializeField]
	private Button helpBttn;
	[SerializeField]
	private string stateName;
	[SerializeField]
	private float delayStart = 0.5f;
	[SerializeField]
	private string keyID;
	[SerializeField]
	private Text text;
	[SerializeField]
	private bool isStartShow = true;
	private bool isBlock;

	void Start()
	{
		helpBttn.onClick.AddListener (Show);
		helpPanel.GetComponent<OnClickTrigger> ().onClick.AddListener (Hide);
		if (isStartShow) 
		{
			
			StartShow ();
		}
	}
	void OnEnable()
	{
		if (!string.IsNullOrEmpty (keyID)) {
			text.text = Localization.Instance.GetLocale (keyID);
		}
	}

	public void StartShow()
	{
		if (!GameData.current.isTutorialCompleted && !string.IsNullOrEmpty (stateName) && !isBlock) 
		{
			string key = first_open_mg + stateName;
			if (!SaveLoadXML.HasKey (key)) 
			{
				// The key is saved before the coroutine starts, so later calls for the same
				// stateName skip the automatic showing.
				SaveLoadXML.SetValue (key, "true");
				StartCoroutine (StartHelpShow ());
			}
		}
	}
	public void ForciblyShow()
	{	
		if (!isBlock) 
		{
			StartCoroutine (StartHelpShow ());
		}
	}
	public virtual void Hide()
	{
		if (!isBlock) 
		{
			helpPanel.SetActive (false);
		}
	}
	public virtual void Show()
	{
		AudioManager.Instance.Play (1, true);
		helpPanel.SetActive (true);
	}
	public void BlockHelpBttn()
	{
		helpBttn.interactable = false;
	}
	IEnumerator StartHelpShow()
	{
			
		isBlock = true;
		yield return new WaitForSeconds (delayStart);
		Show ();
		yield return new WaitForSeconds (1f);
		isBlock = false;
	}
}
