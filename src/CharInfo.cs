/*
 * Fills the character panel from PlayerInfo and the current save. Start caches Text and Image
 * components by object name, collects the item slots, then hides CharPanel. DrawCharWindow later
 * rewrites the stats, traits and equipped-item icons. Stats are floored to whole numbers, and
 * labels are looked up in Localization by text id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharInfo : MonoBehaviour {

	private PlayerInfo playerInfo;
	private Localization locale;
	private GUIController guiController;

	private Text TraitsList;
	private Text InventoryLabel;
	private Text InventoryList;
	private Text StrengthText;
	private Text DexterityText;
	private Text IntelligenceText;
	private Text GuardRepText;
	private Text InmateRepText;
	private Text DaysText;
	private string StrengthString;
	private string DexterityString;
	private string IntelligenceString;
	private string InmateRepString;
	private string GuardRepString;
	private string EmptyTraits;
	private string EmptyInventory;

	private Image CharacterImage;
	private Text CharacterImageText;

	private List<string> itemList = new List<string>();
	private List<Image> itemImageList = new List<Image>();

	void Start () {
		playerInfo = GameObject.Find("Player").GetComponent<PlayerInfo>();	
		locale = GameObject.Find("Prison").GetComponent<Localization>();
		guiController = GameObject.Find("GUIController").GetComponent<GUIController>();
		TraitsList = GameObject.Find("TraitsList").GetComponent<Text>();
		InventoryList = GameObject.Find("InventoryList").GetComponent<Text>();

		StrengthText = GameObject.Find("StrengthText").GetComponent<Text>();
		DexterityText = GameObject.Find("DexterityText").GetComponent<Text>();
		IntelligenceText = GameObject.Find("IntelligenceText").GetComponent<Text>();
		GuardRepText = GameObject.Find("GuardRepText").GetComponent<Text>();
		InmateRepText = GameObject.Find("InmateRepText").GetComponent<Text>();
		DaysText = GameObject.Find("DaysText").GetComponent<Text>();

		GameObject.Find("StatsLabel").GetComponent<Text>().text = locale.GetLocale(55);
		GameObject.Find("TraitsLabel").GetComponent<Text>().text = locale.GetLocale(56) + ":";
		InventoryLabel = GameObject.Find("InventoryLabel").GetComponent<Text>();
		CharacterImage = GameObject.Find("CharPanelCharacterImage").GetComponent<Image>();
		CharacterImageText = GameObject.Find("CharPanelCharacterNumberText").GetComponent<Text>();

		// Only direct children named ItemImage become slots, kept in hierarchy order; their count
		// caps how many equipped entries DrawCharWindow can show.
		foreach(Transform uiButton in InventoryLabel.transform){
			if(uiButton.name == "ItemImage"){
				itemImageList.Add(uiButton.GetComponent<Image>());
			}
		}

		// Hiding comes last because GameObject.Find skips inactive objects, so every lookup above
		// needs the panel still active.
		GameObject.Find ("CharPanel").SetActive(false);
	}
	
	public void DrawCharWindow () {

		StrengthText.text = locale.GetLocale(57) + ": " + Mathf.FloorToInt(playerInfo.body);
		DexterityText.text = locale.GetLocale(58) + ": " + Mathf.FloorToInt(playerInfo.charisma);
		IntelligenceText.text = locale.GetLocale(59) + ": " + Mathf.FloorToInt(playerInfo.mind);
		GuardRepText.text = locale.GetLocale(60) + ": " + Mathf.FloorToInt(playerInfo.guard_rep);
		InmateRepText.text = locale.GetLocale(61) + ": " + Mathf.FloorToInt(playerInfo.inmate_rep);
		DaysText.text = locale.GetLocale(885) + " " + playerInfo.day + " " + locale.GetLocale(886) +".";

		// The portrait and character number come from Game.current, not PlayerInfo, so
		// Game.current must be set before drawing.
		CharacterImage.sprite = guiController.CharImageList[Game.current.charImageID];
		CharacterImageText.text = Game.current.characterNumber;
		itemList.Clear();
		foreach (Trait trait in playerInfo.traitList) {
			if(trait.status){
				// A nonzero text_id is looked up in Localization; zero falls back to the trait's
				// raw text.
				if(trait.text_id !=0){
					itemList.Add(locale.GetLocale(trait.text_id));
				} else {
					itemList.Add(trait.text);
				}
			}
		}
		// Active traits are joined with commas and closed with a full stop, so traits A and B give
		// "A, B."; with no active trait a locale text is shown instead.
		if(itemList.Count>0){
		TraitsList.text = string.Empty;
			for(int i = 0; i < itemList.Count; i++){
				TraitsList.text += itemList[i];
				if(i<itemList.Count -1){
					TraitsList.text += ", ";
				}
			}
			TraitsList.text += ".";
		} else {
			TraitsList.text = locale.GetLocale(69);
		}

		itemList.Clear();
		foreach (Item item in playerInfo.inventory) {
			if(item.equiped && !item.hidden){
				// An equipped, non-hidden item adds its name once per equiped_count, so two
				// equipped copies take two slots.
				for(int i = 0; i < item.equiped_count; i++){
				itemList.Add(item.name);
				}
			}			
		}
		foreach (Weapon weapon in playerInfo.weaponList) {
			if(weapon.equiped){
				for(int i = 0; i < weapon.equiped_count; i++){
				itemList.Add(weapon.name);
				}
			}
		}
		// The count is of listed names, weapons included, shown against inventory_limit; 3 entries
		// with a limit of 6 read (3/6).
		InventoryLabel.text = locale.GetLocale(64)+" ("+itemList.Count + "/" + playerInfo.inventory_limit + "):";
		// Every slot is first blanked and hidden, so entries from a previous draw do not stay past
		// the new count.
		ClearUI();
		if(itemList.Count > 0){
			InventoryList.gameObject.SetActive(false);
			// Each name takes the slot at the same index, so the number of listed names must not
			// exceed the ItemImage slots found in Start.
			for(int i = 0; i < itemList.Count; i++){
				itemImageList[i].gameObject.SetActive(true);
				// The sprite is chosen by the image id PlayerInfo returns for that name, and the
				// name is stored on the slot's ActionClick for its click handlers.
				itemImageList[i].sprite = guiController.ItemImageList[playerInfo.GetItemImageID(itemList[i])];
				itemImageList[i].GetComponent<ActionClick>().item_name = itemList[i];
			}
		}else {
			InventoryList.gameObject.SetActive(true);
			InventoryList.text = locale.GetLocale(70);
		}
	}

	private void ClearUI(){
		foreach (Image uiImage in itemImageList){
			uiImage.GetComponent<ActionClick>().item_name = string.Empty;
			uiImage.gameObject.SetActive(false);
		}
	}
}
