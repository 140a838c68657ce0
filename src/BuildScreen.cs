/*
 * Screen of direct game-state actions: it cycles through story illustrations, saves and loads,
 * completes the character and adds cash or stats. Start gathers IllustrationLoader components from
 * the story actions and from the current character's random-event branch, and StartIllustration
 * steps through them in order, wrapping around.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using ObjectsExtensionMethods;

public class BuildScreen : ScreenBase
{
	List<IllustrationLoader> illustrations;
	int currentIllustration;
	
	void Start()
	{		
		illustrations = new List<IllustrationLoader>(StoryManager.Instance.storyActions.GetComponentsInChildren<IllustrationLoader>());
		
		// Expects a child named Random_Events and, under it, one named "character" plus the
		// current ID, e.g. "character3".
		Transform events = EventManager.Instance.gameObject.GetFirstComponentInChildren<Transform>(x=>x.name == "Random_Events");
		
		Transform ev = events.GetFirstComponentInChildren<Transform>(x=>x.name == "character"+GameData.current.currentCharacterID);
		
		illustrations.AddRange(ev.GetComponentsInChildren<IllustrationLoader>());
	}
	
	public void StartIllustration()
	{
		if(illustrations.Count  > 0){
			
			// Sends to the current index, then advances it; with 3 illustrations the indices run
			// 0, 1, 2, 0 because the counter resets on reaching the count.
			illustrations[currentIllustration++].SendMessage("DoAction");
			
			currentIllustration = currentIllustration >= illustrations.Count?0:currentIllustration;
		}
	}
	
	public void Endgame()
	{
		PlayerInfo.Instance.CharacterComplete();
	}
	
	public void Save()
	{
		SaveLoadXML.SaveGameF5();
	}
	
	public void Load()
	{
		SaveLoadXML.LoadGameF6();
		
		// The game scene is loaded right after the saved game is read.
		SceneManager.LoadScene((int)SceneIndexes.GAMESCREEN);
	}
	
	public void Close()
	{
		Destroy(gameObject);
	}
	
	public void AddCigs(float value)
	{
		PlayerInfo.Instance.CashPanel.AddCash(value, true);
	}
	
	public void AddBody(float value)
	{
		PlayerInfo.Instance.body += value;
	}
	
	public void AddMind(float value)
	{
		PlayerInfo.Instance.mind += value;
	}
	
	public void AddCharisma(float value)
	{
		PlayerInfo.Instance.charisma += value;
	}
	
	public void AddInmateRep(float value)
	{
		PlayerInfo.Instance.inmate_rep += value;
	}
	
	public void AddGuardRep(float value)
	{
		PlayerInfo.Instance.guard_rep += value;
	}
}
