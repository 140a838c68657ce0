/*
 * Holds one saved game's state: scalar stats plus lists of traits, items, weapons, quests, goons,
 * gangs, locations and sentences. Game.current is the shared static instance other code reads;
 * CharInfo, for example, takes the portrait id and character number from it. The constructor sets
 * new-game values, and the lists start empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class Game {
	//singleton
	public static Game current;

	public float save_version;
	public string char_name;
	public string lang;
	public float health;
	public int max_health;
	public float cash;
	public float energy;
	public float body;
	public int max_str;
	public float charisma;
	public int max_dex;
	public float mind;
	public int max_int;
	public float inmate_rep;
	public float guard_rep;
	public float current_time;
	public int current_event_id;
	public float day;
	public float death_resist;
	public float inventory_count;
	public float inventory_limit;
	public float quest_stat_goal;
	public float tunnel;
	public string escape_plan;
	public int charImageID;
	public string characterNumber;
	public PersonalGoal personalGoal;
	public bool goonSent = false;

	public bool resultsGiven;
	public string resultsTotal;
	public string incomeTotal;
	//Traits
	public List<string> traits = new List<string>();

	//Triggers
	public List<EventTriggers> triggers = new List<EventTriggers>();

	//Items
	public List<Item> items = new List<Item>();

	//Weapons
	public  List<Weapon> weapons = new List<Weapon>();

	//EscapeLog
	public List<Goal> escapeLog = new List<Goal>();

	//QuestLog
	public List<Quest> questLog = new List<Quest>();

	//Trigger Cooldowns
	public List<TriggerCD> trigger_cd = new List<TriggerCD>();
	
	//Goons
	public List<Goon> playerGoonList = new List<Goon>();

	//Gangs
	public List<Gang> gangList = new List<Gang>();

	//Locations
	public List<LocationSave> locationList = new List<LocationSave>();

	//Sentences
	public List<Sentence> sentenceList = new List<Sentence>();

	/// <summary>
	/// New-game values are 100 health and energy with a 100 maximum, stats at zero under caps of
	/// 100, 25 cash and a 6-slot inventory. char_name, lang and escape_plan get placeholder
	/// strings, and fields not set here keep their type defaults.
	/// </summary>
	public Game(){
		char_name = "new_char";
		lang = "ru";
		health = 100;
		max_health = 100;
		cash = 25;
		energy = 100;
		body = 0;
		max_str = 100;
		charisma = 0;
		max_dex = 100;
		mind = 0;
		max_int = 100;
		inmate_rep = 0;
		guard_rep = 0;
		current_time = 360;
		current_event_id = 0;
		day = 0;
		death_resist = 50;
		inventory_count = 0;
		inventory_limit = 6;
		escape_plan = "no_plan";
	}

}
