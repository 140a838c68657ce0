/*
 * Looks up per-level enemy data for a battle and maintains the victory and defeat outcomes. Each
 * getter indexes levelEnemys by the enemy's Level, so Level must be a valid index into that array.
 * The Set*Outcome methods that take an enemy first strip an outcome's stat changes down to the
 * energy, trigger and state entries. They then merge the level's parameters in through
 * ChangeOutcome, and GetRewardString later renders whichever outcome is asked for as localized
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BattleGroupController : MonoBehaviour {
	public levelEnemy[] levelEnemys;

	public int GetVictoryCig(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].GetVictoryCig (); 
	}
	public Sprite[] GetTextureAttack(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].attackImages;
	}
	public Sprite[] GetTextureBlock(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].blockImages;
	}
	public Sprite[] GetTextureDamage(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].damageImages;
	}
	public Sprite GetTextureIdle(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].idleImage;
	}
	public Sprite GetTextureVictory(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].victory;
	}
	public Sprite GetTextureDefeat(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].defeat;
	}
	public float GetReward(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].GetReward ();
	}
	public float GetRewardMatch(BattleEnemy enemy)
	{
		return levelEnemys[enemy.Level].GetRewardMatch ();
	}
	public Outcome OutcomVictory { get; set; }
	public Outcome OutcomDefeat { get; set; }

	public string GetRewardString(bool isVictory)
	{
		Outcome outcome = isVictory ? OutcomVictory : OutcomDefeat;

		string rewardsString = string.Empty;
		// A stat gets a line only when a base string exists for its BATTLE_ key; for stat "gold"
		// with value 10 the line is the locale text for BATTLE_GOLD, then a colored +10 and a
		// newline, while values such as 0 or -5 get the other color and no plus sign.
		foreach(Parameter pas in outcome.statChange)
		{
			string key = "BATTLE_" + pas.stat.ToUpper ();
			if(GameStrings.HasBaseString(key))
			{
				rewardsString += Localization.Instance.GetLocale(key) + (pas.value > 0 ? " <color=#147832>+" : " <color=#FF0000FF>") + pas.value + "</color>\n";
			}
		}

		return rewardsString;
	}
	#region VICTORY_OUTCOME
	public void ResetVictoryOutcome()
	{
		OutcomVictory.statChange.RemoveAll((x) => (x.stat != "energy" && x.stat != "trigger" && x.stat != "state"));
	}
	public void SetVictoryOutcome(Parameter[] parameters)
	{
		ChangeOutcome (parameters, OutcomVictory);
	}
	public void SetVictoryOutcome(BattleEnemy enemy)
	{
		ResetVictoryOutcome ();
		ChangeOutcome (levelEnemys[enemy.Level].parameterVictory, OutcomVictory);
	}
	#endregion
	#region DEFEAT_OUTCOME
	public void ResetDefeatOutcome()
	{

		OutcomDefeat.statChange.RemoveAll((x) => (x.stat != "energy" && x.stat != "trigger" && x.stat != "state"));

	}
	public void SetDefeatOutcome(BattleEnemy enemy)
	{
		ResetDefeatOutcome ();
		ChangeOutcome (levelEnemys[enemy.Level].parameterDefeat, OutcomDefeat);
	}
	#endregion
	private void ChangeOutcome(Parameter[] parameters, Outcome outcome)
	{
		foreach(Parameter pas in parameters)
		{
			// Entries are merged by stat name: a matching entry just takes the new value,
			// otherwise a new parameter is created and appended, so energy 5 merged with incoming
			// energy 3 and xp 2 leaves energy 3 and adds xp 2.
			Parameter par = outcome.statChange.Find((x) => x.stat == pas.stat);

			if (par != null) {

				par.value = pas.value;
			} else {
				par = Parameter.CreateParameter(pas.stat, pas.event_name, pas.value, true);
				if (par == null) {
					Debug.LogErrorFormat ("Object {0} Error", name);
					continue;
				}
				outcome.statChange.Add (par);
			}
		}
	}

}
