/*
 * Runs the prison takeover minigame on four UI panels that Start finds by name and then hides. A
 * turn starts on the selection panel, where the player picks a location. On the goon panel the
 * player assigns or hires goons, and each assignment adds to that location's playerPP. SendGoons
 * then has each AI gang place its goons, settles every location (contested ones through
 * ResolveFight), may drop guards on one location, and pays out location bonuses in
 * CalculateResults. Location power totals, goon statuses and cooldowns, and the goonsSent and
 * resultsGiven flags are shared across all of these steps; ShowTakeoverPanel reads the two flags
 * to choose which panel to reopen, ResetGoonData and ClearUIData clear per-turn state, and
 * SaveData and LoadData copy that state to and from Game.current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TakeoverManager : MonoBehaviour {
    //main panels
    private GameObject PrisonTakeoverSelectionPanel;
    private GameObject PrisonTakeoverGoonSelectionPanel;
    private GameObject PrisonTakeoverGangMovementPanel;
    private GameObject PrisonTakeoverResultsPanel;

    //location selection panel
    private List<Image> LocationImageList = new List<Image>();
    /// <summary>
    /// Filled in the same child order as LocationImageList, so index i in both lists refers to the
    /// same SelectionLocationImage object, and ShowSelectionPanel pairs that index with
    /// locationList[i].
    /// </summary>
    private List<TakeoverUI> LocationClickZoneList = new List<TakeoverUI>();
    /// <summary>
    /// Entries are added only for children with the matching name. The power icon and text lists
    /// therefore stay aligned with LocationImageList only if every SelectionLocationImage has both
    /// a PowerProjectionImage and a PowerProjectionText child.
    /// </summary>
    private List<Image> PowerProjectionImageList = new List<Image>();
    private List<Text> PowerProjectionTextList = new List<Text>();
    //goons selecction panel
    private Image LocationImage;
    private Text LocationDescriptionLabel;
    private Text LocationDescriptionText;
    private Text ProjectedPowerText;
    private GameObject ArrowF;
    private GameObject ArrowB;
    /// <summary>
    /// Fixed pool of goon slots taken from the goon selection panel. ShowGoonList fills them in
    /// order, and the slot after the last filled one is where the hire button is placed.
    /// </summary>
    private List<GameObject> GoonList = new List<GameObject>();
    private GameObject HireGoonsButton; //not a prefab, just object in layer
    private Text HireGoonsButtonText;
    /// <summary>
    /// The price of the next hire is goonCost + ownedCount * additionGoonCost, both for the player
    /// and for AI gangs. For example, goonCost 10 and additionGoonCost 5 with 2 goons owned gives a
    /// price of 20.
    /// </summary>
    public float goonCost;
    public float additionGoonCost;
    public float goonLimit;
    /// <summary>
    /// Set by LocationClick. GoonSelect uses it to know which location's playerPP to change, and
    /// ShowGoonList uses it to know which assigned goons to show.
    /// </summary>
    public int current_location_id;
    /// <summary>
    /// Tracks whether ShowTakeoverPanel last opened a panel, so the same call toggles the whole
    /// takeover UI between open and closed.
    /// </summary>
    private bool active;
    //movement panel
    private List<Image> LocationImageGMList = new List<Image>();
    private List<Image> GoonImageList = new List<Image>();
    /// <summary>
    /// Indices 0 and 1 are chosen by whether a goon has a weapon, 2 to 4 by goon status, and 5 to 9
    /// by location control. The list must hold at least ten sprites.
    /// </summary>
    public List<Sprite> IconList = new List<Sprite>();
    //results panel
    private Text IncomeTextLabel;
    private Text IncomeText;
    private Text ResultsTextLabel; 
    private Text ResultsText;
    /// <summary>
    /// Set by SendGoons and cleared by ContinueToResults. Together with resultsGiven it records
    /// where the turn stands, so reopening the UI returns to the right panel.
    /// </summary>
    private bool goonsSent;
    /// <summary>
    /// Set once ShowResultsPanel has run, and cleared only by ClearUIData. While it is set, the
    /// summary counts are not appended to resultsTotal again.
    /// </summary>
    private bool resultsGiven;
    /// <summary>
    /// resultsTotal and incomeTotal grow by newline-prefixed entries during a turn. Only
    /// ClearUIData empties them, and SaveData stores them so that a reload shows the same summary.
    /// </summary>
    private string resultsTotal;
    private string incomeTotal;
    /// <summary>
    /// Reset at the start of CalculateResults and added to by CalculatePlayerResults for each
    /// location the player holds. Once salaries are taken off, it becomes the cash change.
    /// </summary>
    private float totalCash;
    /// <summary>
    /// Per-turn tallies of player goon outcomes that ShowResultsPanel turns into summary lines.
    /// ResetGoonData sets them back to zero.
    /// </summary>
    private int woundsC;
    private int swoundsC;
    private int poweredC;
    private int solitaryC;
    private int weaponC;
    private int upgradeC;
    private int deadC;
    //manage map & Game data
    public List<Location> locationList = new List<Location>();
    public List<Goon> playerGoonList = new List<Goon>();
    /// <summary>
    /// CalculateResults credits GangList indices 0, 1 and 2 for red, green and blue control, so the
    /// inspector order of this list must match those colours.
    /// </summary>
    public List<Gang> GangList = new List<Gang>();
    //other
    private Localization locale;
    private PlayerInfo playerInfo;
    private StatManager statManager;
    private GUIController guiController;

    /// <summary>
    /// GameObject.Find returns only active objects, so every named UI object must be active in the
    /// scene when Start runs. The panels are hidden only after all lookups are done.
    /// </summary>
    void Start() {
        locale = GameObject.Find("Prison").GetComponent<Localization>();
        playerInfo = GameObject.Find("Player").GetComponent<PlayerInfo>();
        statManager = GameObject.Find("Player").GetComponent<StatManager>();
        guiController = GameObject.Find("GUIController").GetComponent<GUIController>();

        PrisonTakeoverSelectionPanel = GameObject.Find("PrisonTakeoverSelectionPanel");
        // Each SelectionLocationImage child adds one image and one click zone, so the order of the
        // children in the hierarchy decides which location each slot shows.
        foreach (Transform child in PrisonTakeoverSelectionPanel.transform) {
            if (child.name == "SelectionLocationImage") {
                LocationImageList.Add(child.GetComponent<Image>());
                LocationClickZoneList.Add(child.GetComponent<TakeoverUI>());
                foreach (Transform cchild in child) {
                    switch(cchild.name) {
					case"PowerProjectionImage":
	                    PowerProjectionImageList.Add(cchild.GetComponent<Image>());
	                    break;
					case "PowerProjectionText":
	                    PowerProjectionTextList.Add(cchild.GetComponent<Text>());
	                    break;
                    }
                }
            }
        }
        GameObject.Find("SendGoonsButtonText").GetComponent<Text>().text = locale.GetLocale(824);

        PrisonTakeoverGoonSelectionPanel = GameObject.Find("PrisonTakeoverGoonSelectionPanel");
        LocationImage = GameObject.Find("LocationImage").GetComponent<Image>();
        LocationDescriptionLabel = GameObject.Find("LocationDescriptionLabel").GetComponent<Text>();
        LocationDescriptionText = GameObject.Find("LocationDescriptionText").GetComponent<Text>();
        ProjectedPowerText = GameObject.Find("ProjectedPowerText").GetComponent<Text>();
        HireGoonsButton = GameObject.Find("HireGoonsButton");
        HireGoonsButtonText = GameObject.Find("HireGoonsButtonText").GetComponent<Text>();
        GameObject.Find("ConfirmGoonsButtonText").GetComponent<Text>().text = locale.GetLocale(823);
        foreach (Transform child in PrisonTakeoverGoonSelectionPanel.transform) {
            switch (child.name) {
                case "Goon":
                    GoonList.Add(child.gameObject);
                    break;
                case "PTGSArrowForward":
                    ArrowF = child.gameObject;
                    break;
                case "PTGSArrowBack":
                    ArrowB = child.gameObject;
                    break;
            }
        }
        // Hides every goon slot and sets its click id to -1, so no slot shows stale data until
        // ShowGoonList fills it.
        ClearGoonList();

        PrisonTakeoverGangMovementPanel = GameObject.Find("PrisonTakeoverGangMovementPanel");
        foreach (Transform child in PrisonTakeoverGangMovementPanel.transform) {
            if (child.name == "LocationImageGM") {
                LocationImageGMList.Add(child.GetComponent<Image>());
                foreach (Transform cchild in child) {
                    if (cchild.name == "GoonImage") {
                        GoonImageList.Add(cchild.GetComponent<Image>());
                    }
                }
            }
        }

        PrisonTakeoverResultsPanel = GameObject.Find("PrisonTakeoverResultsPanel");
        IncomeTextLabel = GameObject.Find("IncomeTextLabel").GetComponent<Text>();
        IncomeTextLabel.text = locale.GetLocale(435);
        IncomeText = GameObject.Find("IncomeText").GetComponent<Text>();
        ResultsTextLabel = GameObject.Find("ResultsTextLabel").GetComponent<Text>();
        ResultsTextLabel.text = locale.GetLocale(821);
        ResultsText = GameObject.Find("ResultsText").GetComponent<Text>();

        // Hiding comes last because a GameObject.Find call made after this point could no longer
        // reach objects inside these panels.
        PrisonTakeoverSelectionPanel.SetActive(false);
        PrisonTakeoverGoonSelectionPanel.SetActive(false);
        PrisonTakeoverGangMovementPanel.SetActive(false);
        PrisonTakeoverResultsPanel.SetActive(false);
        
        // On day 0 the inspector-configured locations, gangs and goons are used as they are. On
        // any later day LoadData replaces them with the saved state.
        if (playerInfo.day == 0) {
            //territory is untouched, soft start
        } else {
            LoadData();
        }
    }

    /// <summary>
    /// Requires inmate_rep of at least 100; otherwise a hint is shown and no panel opens. When
    /// closed, opens one panel based on the flags: neither flag opens selection, goonsSent alone
    /// opens movement, and resultsGiven alone opens results. If both flags are set, nothing opens
    /// and active stays false.
    /// </summary>
    public void ShowTakeoverPanel() {
        if (playerInfo.inmate_rep >= 100) {
            if (!active) {
                if (!PrisonTakeoverSelectionPanel.activeSelf && !goonsSent && !resultsGiven) {
                    PrisonTakeoverSelectionPanel.SetActive(true);
                    ShowSelectionPanel();
                    active = true;
                } else if (!PrisonTakeoverGangMovementPanel.activeSelf && goonsSent && !resultsGiven) {
                    PrisonTakeoverGangMovementPanel.SetActive(true);
                    ShowGangMovementPanel();
                    active = true;
                } else if (!PrisonTakeoverResultsPanel.activeSelf && !goonsSent && resultsGiven) {
                    PrisonTakeoverResultsPanel.SetActive(true);
                    ShowResultsPanel();
                    active = true;
                }
            } else {
                // A second call while open hides all four panels, including the goon panel that
                // LocationClick may have opened.
                active = false;
                PrisonTakeoverSelectionPanel.SetActive(false);
                PrisonTakeoverGangMovementPanel.SetActive(false);
                PrisonTakeoverGoonSelectionPanel.SetActive(false);
                PrisonTakeoverResultsPanel.SetActive(false);
            }
        } else {
            gameObject.GetComponent<Hint>().hint = locale.GetLocale(758);
            gameObject.GetComponent<Hint>().ShowHint();
        }
    }

    /// <summary>
    /// Same teardown as the closing branch of ShowTakeoverPanel, but without the reputation check,
    /// so it works whatever the player's standing.
    /// </summary>
    public void ClosePanel() {
        active = false;
        PrisonTakeoverSelectionPanel.SetActive(false);
        PrisonTakeoverGangMovementPanel.SetActive(false);
        PrisonTakeoverGoonSelectionPanel.SetActive(false);
        PrisonTakeoverResultsPanel.SetActive(false);
    }

    /*******************************SELECTION PANEL******************************/
    private void ShowSelectionPanel() {
        // Power markers are cleared first and then shown only where playerPP > 0, so locations
        // whose goons were taken back lose their marker.
        ClearPowerIcons();
        // The loop runs over locationList but indexes the UI lists, so each UI list needs at least
        // as many entries as there are locations.
        for (int i = 0; i < locationList.Count; i++) {
            LocationImageList[i].sprite = guiController.ItemImageList[locationList[i].image_id];
            // Gives the click zone its location index, which becomes the id passed to
            // LocationClick.
            LocationClickZoneList[i].id = i;
            if (locationList[i].playerPP > 0) {
                PowerProjectionImageList[i].gameObject.SetActive(true);
                PowerProjectionTextList[i].gameObject.SetActive(true);
                PowerProjectionTextList[i].text = locationList[i].playerPP.ToString();
            }
        }
        // Same price formula as HireGoon. For example, cash 18 with goonCost 10, additionGoonCost
        // 5 and 2 goons gives a price of 20, so the button is disabled.
        if (playerInfo.cash < goonCost + playerGoonList.Count * additionGoonCost || playerGoonList.Count >= goonLimit) {
            HireGoonsButton.GetComponent<Button>().interactable = false;
        } else {
            HireGoonsButton.GetComponent<Button>().interactable = true;
            // The label changes only in the affordable branch, so a disabled button keeps the
            // price it showed last.
            HireGoonsButtonText.text = (goonCost + playerGoonList.Count * additionGoonCost) + "$";
        }
    }

    private void ClearPowerIcons() {
        foreach (Image I in PowerProjectionImageList) {
            I.gameObject.SetActive(false);
        }
        foreach (Text T in PowerProjectionTextList) {
            T.gameObject.SetActive(false);
        }
    }

    /*******************************GOONS SELECTION PANEL******************************/
    public void onBackButtonClick() {
        // Returns to the selection panel and redraws it, so power markers reflect any goons
        // assigned or removed meanwhile.
        PrisonTakeoverGoonSelectionPanel.SetActive(false);
        PrisonTakeoverSelectionPanel.SetActive(true);
        ShowSelectionPanel();
    }

    /// <summary>
    /// Clamps id to 0 to Count - 1 and hides the arrow that would go past either end. For example,
    /// with 5 locations an id of -1 becomes 0 with the back arrow hidden, and an id of 4 hides the
    /// forward arrow.
    /// </summary>
    public void LocationClick(int id) {
        if (id <= 0) {
            id = 0;
            ArrowB.SetActive(false);
        } else {
            ArrowB.SetActive(true);
        }
        if (id >= locationList.Count - 1) {
            id = locationList.Count - 1;
            ArrowF.SetActive(false);
        } else {
            ArrowF.SetActive(true);
        }
        current_location_id = id;

        PrisonTakeoverSelectionPanel.SetActive(false);
        PrisonTakeoverGoonSelectionPanel.SetActive(true);

        LocationImage.sprite = guiController.ItemImageList[locationList[id].image_id];
        LocationDescriptionLabel.text = locale.GetLocale(locationList[id].name_id);
        LocationDescriptionText.text = locale.GetLocale(locationList[id].description_id);
        // Shows the playerPP that GoonSelect has built up for this location.
        ProjectedPowerText.text = locale.GetLocale(734) + ": " + locationList[id].playerPP;

        ShowGoonList();
    }

    /// <summary>
    /// Fills slots in list order with goons that are either unassigned (-1) or already at the
    /// current location, and skips goons assigned elsewhere. Goons at this location are drawn at
    /// full brightness with status true; unassigned goons are drawn grey with status false. Filling
    /// stops when the slots run out.
    /// </summary>
    private void ShowGoonList() {
        ClearGoonList();
        int i = 0;
        foreach (Goon g in playerGoonList) {
            if (i >= GoonList.Count) {
                break;
            }
            if (g.location_id == -1 || g.location_id == current_location_id) {
                GoonList[i].SetActive(true);
                if (g.location_id == current_location_id) {
                    GoonList[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    GoonList[i].GetComponent<TakeoverUI>().status = true;
                } else {
                    GoonList[i].GetComponent<Image>().color = new Color32(135, 135, 135, 255);
                    GoonList[i].GetComponent<TakeoverUI>().status = false;
                }
                // Stores the goon's playerGoonList index, which CheckGoon and GoonSelect use to
                // find the goon.
                GoonList[i].GetComponent<TakeoverUI>().id = playerGoonList.IndexOf(g);
                foreach (Transform child in GoonList[i].transform) {
                    switch(child.name) {
                        case("GoonPowerText"):
                            float powerBonus = 1f;
                            if (g.status == "powered") { powerBonus = 1.1f; }
                            // Shown power uses the same formula as GoonSelect. For example, str 30
                            // and weaponDmg 10 give 40, or 44 when the goon is powered.
                            child.GetComponent<Text>().text = ((g.str + g.weaponDmg) * powerBonus).ToString();
                            break;
                        case("GoonWeaponImage"):
                            if(g.weapon_id >= 0) {
                                child.GetComponent<Image>().sprite = IconList[0];
                            } else {
                                child.GetComponent<Image>().sprite = IconList[1];
                            }
                            break;
                        case("GoonStatus"):
                            // The icon is made opaque first; statuses without an icon then reach
                            // the default branch, which sets alpha to 0 so no status icon shows.
                            child.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            switch(g.status) {
                                default:
                                    child.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                                    break;
                                case("wounded"):
                                    child.GetComponent<Image>().sprite = IconList[3];
                                    break;
                                case("seriously_wounded"):
                                    child.GetComponent<Image>().sprite = IconList[3];
                                    break;
                                case("in_solitary"):
                                    child.GetComponent<Image>().sprite = IconList[4];
                                    break;
                                case("powered"):
                                    child.GetComponent<Image>().sprite = IconList[2];
                                    break;
                            }
                            break;
                    }
                }
                i++;
            }
        }

        // The hire button takes the place of the first empty slot. For example, after 3 goons are
        // shown it sits at GoonList[3]'s position. It is hidden when every slot is full or the
        // goon limit has been reached.
        if (i < GoonList.Count && playerGoonList.Count < goonLimit) {
            HireGoonsButton.SetActive(true);
            HireGoonsButton.transform.localPosition = GoonList[i].transform.localPosition;
            HireGoonsButtonText.text = (goonCost + playerGoonList.Count * additionGoonCost) + "$";
        } else {
            HireGoonsButton.SetActive(false);
        }
    }

    private void ClearGoonList () {
        foreach (GameObject goonImage in GoonList) {
            // An id of -1 marks the slot as unbound until ShowGoonList assigns a goon index to it.
            goonImage.GetComponent<TakeoverUI>().id = -1;
            goonImage.GetComponent<TakeoverUI>().status = false;
            goonImage.SetActive(false);
        }
    }

    //check if goon can be clicked on. goons that are wounded, in solitary or dead can not be sent
    public bool CheckGoon(int id) {
        // Statuses outside the four listed, such as "powered" or an empty string, let the goon be
        // selected.
        if (playerGoonList[id].status != "wounded" && playerGoonList[id].status != "seriously_wounded" && playerGoonList[id].status != "in_solitary" && playerGoonList[id].status != "dead") {
            return true;
        } else {
            return false;
        }
    }

    //on goon selection, add to list or remove, then recalculate the power aswell as display it
    public void GoonSelect(bool selected, int id) {
        if (selected) { //goon is sent to the current location
            // The added power uses the same 10% powered bonus as the goon's label. Removing the
            // goon later subtracts the same amount, so playerPP returns to its earlier value if
            // the goon's stats have not changed in between.
            playerGoonList[id].location_id = current_location_id;
            float powerBonus = 1f;
            if (playerGoonList[id].status == "powered") { powerBonus = 1.1f; }
            locationList[current_location_id].playerPP += (playerGoonList[id].str + playerGoonList[id].weaponDmg) * powerBonus;
            ProjectedPowerText.text = locale.GetLocale(734) + ": " + locationList[current_location_id].playerPP;
        }
        else if (!selected) { //goon is taken back from the current location
            // Returning the goon to -1 puts it back in the unassigned pool, where ShowGoonList
            // shows it greyed out.
            playerGoonList[id].location_id = -1;
            float powerBonus = 1f;
            if (playerGoonList[id].status == "powered") { powerBonus = 1.1f; }
            locationList[current_location_id].playerPP -= (playerGoonList[id].str + playerGoonList[id].weaponDmg) * powerBonus;
            ProjectedPowerText.text = locale.GetLocale(734) + ": " + locationList[current_location_id].playerPP;
        }
    }

    public void HireGoon() {
        // The price is computed from the count before the goon is added. For example, goonCost 10,
        // additionGoonCost 5 and 2 goons cost 20, and the next hire then costs 25.
        if (playerInfo.cash >= (goonCost + playerGoonList.Count * additionGoonCost) && playerGoonList.Count <= goonLimit) {
            playerInfo.cash -= (goonCost + playerGoonList.Count * additionGoonCost);
            // Hired goons start with 30 strength, no weapon, no location and an empty status, the
            // same stats CheckGoonsPurchase gives AI goons.
            Goon G = new Goon();
            G.str = 30;
            G.weapon_id = -1;
            G.weaponDmg = 0;
            G.location_id = -1;
            G.status = "";
            playerGoonList.Add(G);
        }
        // Checks again after the purchase so the button turns off once the new price is
        // unaffordable or the limit is reached.
        if (playerInfo.cash < goonCost + playerGoonList.Count * additionGoonCost || playerGoonList.Count >= goonLimit) {
            HireGoonsButton.GetComponent<Button>().interactable = false;
        }
        HireGoonsButtonText.text = (goonCost + playerGoonList.Count * additionGoonCost) + "$";
        // Redraws the slots so the new goon appears as unassigned and the hire button moves on to
        // the next free slot.
        ShowGoonList();
    }

    public void SendGoons() {
        // From here on the turn counts as dispatched, so ShowTakeoverPanel reopens the movement
        // panel rather than the selection panel.
        goonsSent = true;
        PrisonTakeoverSelectionPanel.SetActive(false);
        PrisonTakeoverGangMovementPanel.SetActive(true);

        //reset location power status
        foreach (Location L in locationList) {
            L.redGangPP = 0;
            L.greenGangPP = 0;
            L.blueGangPP = 0;
            L.control = "";
        }
        // AI movement: bias, type 1
        foreach (Gang g in GangList) {
            AIGangMovement(g);
        }
        //fighting: calculation
        foreach (Location L in locationList) {
            // Locations of type "upgrade" are never fought over; they get control "all", and
            // CalculateResults then credits every gang and the player there.
            if (L.type != "upgrade") {
                // The branches test each side for the highest power in the order red, green, blue,
                // player, so ties go to the side tested first. For example, red 50 and player 50
                // take the red branch.
                if (L.redGangPP == 0 && L.blueGangPP == 0 && L.greenGangPP == 0 && L.playerPP == 0) {
                    L.control = ""; //no power here
                } else if (L.redGangPP >= L.greenGangPP && L.redGangPP >= L.blueGangPP && L.redGangPP >= L.playerPP) {//red highest power
                    if (L.parent_id < 0) { //location is not an innerlocation
                        // A fight starts if any rival has at least 90% of red's power. For
                        // example, red 100 against player 92 goes to ResolveFight, while red 100
                        // against player 80 leaves red holding the location unopposed.
                        if (L.blueGangPP >= L.redGangPP * 0.9f || L.greenGangPP >= L.redGangPP * 0.9f || L.playerPP >= L.redGangPP * 0.9f) { //there is another power that is within 90% of RED
                            if (L.playerPP > 0) { resultsTotal += "\n" + locale.GetLocale(L.name_id) + ": " + locale.GetLocale(763); } //player lost location message
                            ResolveFight(locationList.IndexOf(L));
                        }else{ //RED wins the location unopposed
                            L.control = "red";
                        } 
                    } else { //location is an innerlocation
                        if (locationList[L.parent_id].control != "red") { //parent location is not controlled by the same power, the gang enters the room and fails
                            L.control = "";
                        } else {
                            L.control = "red"; //if the parent location is controlled by the same power, it wins the location unopposed automatically without ever fighting inside
                        }
                    }
                } else if (L.greenGangPP >= L.redGangPP && L.greenGangPP >= L.blueGangPP && L.greenGangPP >= L.playerPP) {//green highest power
                    if (L.parent_id < 0) { 
                        if (L.blueGangPP >= L.greenGangPP * 0.9f || L.redGangPP >= L.greenGangPP * 0.9f || L.playerPP >= L.greenGangPP * 0.9f) { 
                            if (L.playerPP > 0) { resultsTotal += "\n" + locale.GetLocale(L.name_id) + ": " + locale.GetLocale(763); }
                            ResolveFight(locationList.IndexOf(L));
                        }else{ 
                            L.control = "green";
                        } 
                    } else { 
                        if (locationList[L.parent_id].control != "green") { 
                            L.control = "";
                        } else {
                            L.control = "green"; 
                        }
                    }
                } else if (L.blueGangPP >= L.greenGangPP && L.blueGangPP >= L.redGangPP && L.blueGangPP >= L.playerPP) {//blue highest power
                    if (L.parent_id < 0) { 
                        if (L.redGangPP >= L.blueGangPP * 0.9f || L.greenGangPP >= L.blueGangPP * 0.9f || L.playerPP >= L.blueGangPP * 0.9f) { 
                            if (L.playerPP > 0) { resultsTotal += "\n" + locale.GetLocale(L.name_id) + ": " + locale.GetLocale(763); }
                            ResolveFight(locationList.IndexOf(L));
                        }else{ 
                            L.control = "blue";
                        } 
                    } else { 
                        if (locationList[L.parent_id].control != "blue") { 
                            L.control = "";
                        } else {
                            L.control = "blue"; 
                        }
                    }
                } else if (L.playerPP >= L.greenGangPP && L.playerPP >= L.blueGangPP && L.playerPP >= L.redGangPP) {//player highest power
                    if (L.parent_id < 0) { 
                        if (L.blueGangPP >= L.playerPP * 0.9f || L.greenGangPP >= L.playerPP * 0.9f || L.redGangPP >= L.playerPP * 0.9f) { 
                            resultsTotal += "\n" + locale.GetLocale(L.name_id) + ": " + locale.GetLocale(763);
                            ResolveFight(locationList.IndexOf(L));
                        }else{ 
                            L.control = "player";
                            resultsTotal += "\n" + locale.GetLocale(L.name_id) + " " + locale.GetLocale(764);
                        } 
                    } else { 
                        if (locationList[L.parent_id].control != "player") {
                            L.control = "";
                        } else {
                            L.control = "player"; 
                            resultsTotal += "\n" + locale.GetLocale(L.name_id) + " " + locale.GetLocale(764);
                        }
                    }
                }
            } else {
                L.control = "all";
            }
        }
        // Integer Random.Range(0, 100) returns 0 to 99, so values 0 to 19 give a 20% chance.
        if (Random.Range(0, 100) < 20) {
            SendGuards();
        }
        //show movement at movement panel
        CalculateResults();
        ShowGangMovementPanel();
    }

    //send guards to a random location, this is active at the end of the results calculations
    private void SendGuards() {
        // The upper bound of the integer Random.Range is exclusive, so x falls between 0 and Count
        // - 1 and any location can be picked.
        int x = Mathf.FloorToInt(Random.Range(0, locationList.Count));
        // Replaces whatever control the fight left, including control by the player.
        locationList[x].control = "guards";
    }

    //fight resolution
    private void ResolveFight(int lid) {
        bool end = false;
        while (!end) {
            //first, calculate dmg of all gangs towards player
            foreach (Gang g in GangList) {
                // Rebuilt for each gang, so goons that an earlier gang wounded in this pass are no
                // longer struck or striking.
                List<Goon> battingGoons = new List<Goon>();
                List<Goon> tempGoons = new List<Goon>();
                //first battle batting list is other gangs
                for (int a = 0; a < GangList.Count; a++) {
                    foreach (Goon t in GangList[a].goons) {
                        if (t.location_id == lid && t.status != "wounded" && t.status != "seriously_wounded" && t.status != "in_solitary" && t.status != "dead") {
                            if (a != GangList.IndexOf(g)) {
                                battingGoons.Add(t);
                            } else {
                                tempGoons.Add(t);
                            }
                        }
                    }
                }
                foreach (Goon t in playerGoonList) {
                    if (t.location_id == lid && t.status != "wounded" && t.status != "seriously_wounded" && t.status != "in_solitary" && t.status != "dead") {
                        battingGoons.Add(t);
                    }
                }
                //2nd batting list is temp goons, meaning those that are of actively fighting of them
                int j = 0;
                int m = 0;
                // Each attacker strikes once, and targets are taken in turn, wrapping around. For
                // example, 3 attackers against 2 targets hit targets 0, 1 and then 0.
                while (j < tempGoons.Count) {
                    if (Random.Range(0, 100) < tempGoons[j].str + tempGoons[j].weaponDmg) {//attacker wins
                        battingGoons[m].status = "wounded";
                        battingGoons[m].cd = 2;
                        // A hit always wounds (cooldown 2). With a lethal weapon, a second roll of
                        // 51 to 89 turns this into a serious wound (cooldown 5), 90 to 99 kills,
                        // and 0 to 50 leaves the plain wound.
                        if (tempGoons[j].weapon_id >= 0) {
                            if (playerInfo.weaponList[tempGoons[j].weapon_id].lethal) {
                                int lethal = Random.Range(0, 100);
                                if (lethal > 50 && lethal < 90) {
                                    battingGoons[m].status = "seriously_wounded";
                                    battingGoons[m].cd = 5;
                                } else if (lethal >= 90) {
                                    battingGoons[m].status = "dead";
                                }
                            }
                        }
                    }
                    j++;
                    m++;
                    if (m >= battingGoons.Count) { m = 0; }
                }
            }
            //then, let the player dmg all gangs back
            List<Goon> offensiveGoons = new List<Goon>();
            List<Goon> defensiveGoons = new List<Goon>();
            foreach (Gang g in GangList) {
                foreach (Goon t in g.goons) {
                    if (t.location_id == lid && t.status != "wounded" && t.status != "seriously_wounded" && t.status != "in_solitary" && t.status != "dead") {
                        offensiveGoons.Add(t);
                    }
                }
            }
            foreach (Goon t in playerGoonList) {
                if (t.location_id == lid && t.status != "wounded" && t.status != "seriously_wounded" && t.status != "in_solitary" && t.status != "dead") {
                    defensiveGoons.Add(t);
                }
            }
            //player goons strike back at the gang goons in turn
            int x = 0;
            int n = 0;
            // The loop stops early once no gang goon is left to hit, and each player goon strikes
            // once.
            while (x < defensiveGoons.Count && offensiveGoons.Count > 0) {
                if (Random.Range(0, 100) < defensiveGoons[x].str + defensiveGoons[x].weaponDmg) {//attacker wins
                    offensiveGoons[n].status = "wounded";
                    offensiveGoons[n].cd = 2;
                    if (defensiveGoons[x].weapon_id >= 0) {
                        if (playerInfo.weaponList[defensiveGoons[x].weapon_id].lethal) {
                            int lethal = Random.Range(0, 100);
                            if (lethal > 50 && lethal < 90) {
                                offensiveGoons[n].status = "seriously_wounded";
                                offensiveGoons[n].cd = 5;
                            } else if (lethal >= 90) {
                                offensiveGoons[n].status = "dead";
                            }
                        }
                    }
                }
                x++;
                n++;
                if (n >= offensiveGoons.Count) { n = 0; }
            }
            //then, recalculate who has lowest power
            locationList[lid].redGangPP = 0;
            locationList[lid].greenGangPP = 0;
            locationList[lid].blueGangPP = 0;
            locationList[lid].playerPP = 0;
            foreach (Gang g in GangList) {
                for (int k = 0; k < g.goons.Count; k++) {//then recalculate who has lowest power
                    if (g.goons[k].status == "dead") { //remove dead goons
                        g.goons.RemoveAt(k);
                        // Steps the index back after RemoveAt so the goon moved into slot k is not
                        // skipped.
                        k--;
                    } else { //track remaining goons, see who wins
                        if (g.goons[k].location_id == lid && g.goons[k].status != "wounded" && g.goons[k].status != "seriously_wounded" && g.goons[k].status != "in_solitary") {
                            switch(g.name) {
                                case ("red"):
                                    locationList[lid].redGangPP += g.goons[k].str + g.goons[k].weaponDmg;
                                    break;
                                case ("green"):
                                    locationList[lid].greenGangPP += g.goons[k].str + g.goons[k].weaponDmg;
                                    break;
                                case ("blue"):
                                    locationList[lid].blueGangPP += g.goons[k].str + g.goons[k].weaponDmg;
                                    break;
                            }
                        }
                    }
                }
            }
            foreach (Goon t in playerGoonList) {
                if (t.location_id == lid && t.status != "wounded" && t.status != "seriously_wounded" && t.status != "in_solitary" && t.status != "dead") {
                    locationList[lid].playerPP += t.str + t.weaponDmg;
                }
            }
            //each power gets 1 chance to win, if win then break out of loop
            if (locationList[lid].redGangPP == 0 && locationList[lid].blueGangPP == 0 && locationList[lid].greenGangPP == 0 && locationList[lid].playerPP == 0) {
                locationList[lid].control = ""; //no power at this point after battle, but should not happen
                end = true;
            } else if (locationList[lid].redGangPP >= locationList[lid].greenGangPP * 2 && locationList[lid].redGangPP >= locationList[lid].blueGangPP * 2 && locationList[lid].redGangPP >= locationList[lid].playerPP * 2) {//red highest power
                locationList[lid].control = "red";
                end = true;
            } else if (locationList[lid].greenGangPP >= locationList[lid].redGangPP * 2 && locationList[lid].greenGangPP >= locationList[lid].blueGangPP * 2 && locationList[lid].greenGangPP >= locationList[lid].playerPP * 2) {//green highest power
                locationList[lid].control = "green";
                end = true;
            } else if (locationList[lid].blueGangPP >= locationList[lid].greenGangPP * 2 && locationList[lid].blueGangPP >= locationList[lid].redGangPP * 2 && locationList[lid].blueGangPP >= locationList[lid].playerPP * 2) {//blue highest power
                locationList[lid].control = "blue";
                end = true;
            } else if (locationList[lid].playerPP >= locationList[lid].greenGangPP * 2 && locationList[lid].playerPP >= locationList[lid].blueGangPP * 2 && locationList[lid].playerPP >= locationList[lid].redGangPP * 2) {//player highest power
                locationList[lid].control = "player";
                resultsTotal += "\n" + locale.GetLocale(locationList[lid].name_id) + " " + locale.GetLocale(764);
                end = true;
            }
        }
    }

    private void ShowGangMovementPanel() {
        // Hides every marker first, so locations with no control or with control "all" show
        // nothing.
        foreach (Image I in GoonImageList) {
            I.gameObject.SetActive(false);
        }
        // Loops over the movement panel's location images and indexes locationList with the same
        // index, so the two must line up.
        for (int i = 0; i < LocationImageGMList.Count; i++) {
            LocationImageGMList[i].sprite = guiController.ItemImageList[locationList[i].image_id];
            switch (locationList[i].control) {
                case ("red"):
                    GoonImageList[i].gameObject.SetActive(true);
                    GoonImageList[i].sprite = IconList[6];
                    break;
                case ("green"):
                    GoonImageList[i].gameObject.SetActive(true);
                    GoonImageList[i].sprite = IconList[7];
                    break;
                case ("blue"):
                    GoonImageList[i].gameObject.SetActive(true);
                    GoonImageList[i].sprite = IconList[8];
                    break;
                case ("player"):
                    GoonImageList[i].gameObject.SetActive(true);
                    GoonImageList[i].sprite = IconList[5];
                    break;
                case ("guards"):
                    GoonImageList[i].gameObject.SetActive(true);
                    GoonImageList[i].sprite = IconList[9];
                    break;
                default:
                    break;
            }
        }
    }

    private void CalculateResults() {
        totalCash = 0;
        // Runs in list order, so each inner location takes its parent's control as it stands when
        // the loop reaches it.
        foreach (Location L in locationList) {
            if (L.parent_id != -1) {
                if (L.control != locationList[L.parent_id].control) {
                    L.control = locationList[L.parent_id].control; //if not same as parent location, set as parent location control
                }
                if (L.control == "guards") {
                    locationList[L.parent_id].control = "guards";
                }
            }
            
            int id = locationList.IndexOf(L);
            // Gang or player control pays out only if that side still has power at the location.
            // Otherwise control is cleared; this happens, for example, when an inner location
            // inherits red from its parent while redGangPP there is 0.
            switch (L.control) {
                case ("all"):
                    // GangList indices 0, 1 and 2 are credited here for "all", matching the red,
                    // green and blue cases below.
                    CalculateAIResults(0, id);
                    CalculateAIResults(1, id);
                    CalculateAIResults(2, id);
                    CalculatePlayerResults(id);
                    break;
                case ("red"):
                    if (L.redGangPP > 0) {
                        CalculateAIResults(0, id);
                    } else {
                        L.control = "";
                    }
                    break;
                case ("green"):
                    if (L.greenGangPP > 0) {
                        CalculateAIResults(1, id);
                    } else {
                        L.control = "";
                    }
                    break;
                case ("blue"):
                    if (L.blueGangPP > 0) {
                        CalculateAIResults(2, id);
                    } else {
                        L.control = "";
                    }
                    break;
                case ("player"):
                    if (L.playerPP > 0) {
                        CalculatePlayerResults(id);
                    } else {
                        L.control = "";
                    }
                    break;
                case ("guards"):
                    // Every goon at the guarded location, gang or player, goes to solitary for 5
                    // turns, loses 3 strength and loses its weapon.
                    foreach (Gang g in GangList) {
                        foreach (Goon G in g.goons) {
                            if (G.location_id == id) {
                                G.status = "in_solitary";
                                G.cd = 5;
                                G.str -= 3;
                                G.weapon_id = -1;
                                G.weaponDmg = 0;
                            }
                        }
                    }
                    foreach (Goon G in playerGoonList) {
                        if (G.location_id == id) {
                            G.status = "in_solitary";
                            G.cd = 5;
                            G.str -= 3;
                            G.weapon_id = -1;
                            G.weaponDmg = 0;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        //calculate player goon upkeep
        int salary = 0;
        foreach (Goon G in playerGoonList) {
            if (G.status != "wounded" && G.status != "seriously_wounded" && G.status != "dead" && G.status != "in_solitary") {
                salary += 2;
            }
        }
        incomeTotal += "\n" + locale.GetLocale(772) + ": -" + salary + "$";
        incomeTotal += "\n" + locale.GetLocale(773) + ": " + (totalCash - salary) + "$";

        statManager.ChangeStat("cash", totalCash - salary);
    }

    /// <summary>
    /// Goes through the location's bonus parameters and adds cash to totalCash or upgrades the
    /// player goons stationed there, incrementing the result counters ShowResultsPanel reports.
    /// </summary>
    private void CalculatePlayerResults(int lid) {
        foreach (Parameter p in locationList[lid].bonusList) {
            int x = 0;
            switch (p.stat) {
                case ("cash"):
                    incomeTotal += "\n" + locale.GetLocale(locationList[lid].name_id) + ": +" + p.value + "$";
                    totalCash += p.value;
                    break;
                case ("cash_multiplied"):
                    float totalLGoons = 0;
                    foreach (Goon G in playerGoonList) {
                        // Counts every player goon assigned here, whatever its status.
                        if (G.location_id == lid) {
                            totalLGoons++;
                        }
                    }
                    // event_name holds an integer divisor, and int.Parse throws if it is not
                    // numeric. For example, value 10 with 5 goons and divisor 2 gives 10 *
                    // floor(2.5) = 20.
                    float gain = p.value * Mathf.FloorToInt(totalLGoons / int.Parse(p.event_name));
                    incomeTotal += "\n" + locale.GetLocale(locationList[lid].name_id) + ": +" + gain + "$";
                    totalCash += gain;
                    break;
                case ("upgrade"):
                    switch (p.event_name) {
                        case ("strength"):
                            foreach (Goon G in playerGoonList) {
                                if (G.location_id == lid) {
                                    G.str += p.value;
                                    upgradeC++;
                                }
                            }
                            break;
                        case ("weapon_chance"):
                            foreach (Goon G in playerGoonList) {
                                // Each goon here rolls separately, and a weapon is given only if
                                // the goon is unarmed or the random weapon does more damage than
                                // its current one.
                                if (G.location_id == lid && Random.Range(0, 100) < p.value) {
                                    x = Mathf.FloorToInt(Random.Range(0, playerInfo.weaponList.Count));
                                    // Integer Random.Range excludes the upper bound, so this clamp
                                    // keeps x at or below the last weapon index.
                                    if (x > playerInfo.weaponList.Count - 1) {
                                        x = playerInfo.weaponList.Count - 1;
                                    }
                                    if (G.weapon_id == -1 || playerInfo.weaponList[x].damage > playerInfo.weaponList[G.weapon_id].damage) {
                                        G.weapon_id = x;
                                        G.weaponDmg = playerInfo.weaponList[x].damage;
                                        weaponC++;
                                    }
                                }
                            }
                            break;
                        case ("weapon"):
                            foreach (Goon G in playerGoonList) {
                                if (G.location_id == lid) {
                                    x = Mathf.FloorToInt(Random.Range(0, playerInfo.weaponList.Count));
                                    if (x > playerInfo.weaponList.Count - 1) {
                                        x = playerInfo.weaponList.Count - 1;
                                    }
                                    if (G.weapon_id == -1 || playerInfo.weaponList[x].damage > playerInfo.weaponList[G.weapon_id].damage) {
                                        G.weapon_id = x;
                                        G.weaponDmg = playerInfo.weaponList[x].damage;
                                        weaponC++;
                                    }
                                }
                            }
                            break;
                        case ("power"):
                            foreach (Goon G in playerGoonList) {
                                if (G.location_id == lid) {
                                    // Powered goons get cooldown 2. The 10% bonus is applied in
                                    // GoonSelect, ShowGoonList and SelectGangAttack, and powered
                                    // gang goons may move while on cooldown.
                                    G.status = "powered";
                                    G.cd = 2;
                                    poweredC++;
                                }
                            }
                            break;
                        case ("player_weapon"):
                            // A 25% chance to stash a random weapon for the player, and the
                            // weapon's name is added to the results.
                            if (Random.Range(0, 100) < 25) {
                                x = Mathf.FloorToInt(Random.Range(0, playerInfo.weaponList.Count));
                                if (x > playerInfo.weaponList.Count - 1) {
                                    x = playerInfo.weaponList.Count - 1;
                                }
                                playerInfo.StashItem(playerInfo.weaponList[x].name, true);
                                resultsTotal += "\n" + locale.GetLocale(779) + ": " + locale.GetLocale(playerInfo.weaponList[x].text_id);
                            }
                            break;
                        case ("player_tool"):
                            if (Random.Range(0, 100) < 25) {
                                // If inventory entry 35 is neither equipped nor stashed, the
                                // crowbar is stashed. Otherwise random inventory entries are drawn
                                // until one is not hidden and has a positive cost, so at least one
                                // such entry must exist for the draw to end.
                                if (!playerInfo.inventory[35].equiped && !playerInfo.inventory[35].stashed) {
                                    playerInfo.StashItem("crowbar", true);
                                    resultsTotal += "\n" + locale.GetLocale(780);
                                } else {
                                    bool itemFound = false;
                                    while (!itemFound) {
                                        x = Mathf.FloorToInt(Random.Range(0, playerInfo.inventory.Count));
                                        if (x > playerInfo.inventory.Count - 1) {
                                            x = playerInfo.inventory.Count - 1;
                                        }
                                        if (!playerInfo.inventory[x].hidden && playerInfo.inventory[x].cost > 0) {
                                            playerInfo.StashItem(playerInfo.inventory[x].name, true);
                                            itemFound = true;
                                            resultsTotal += "\n" + locale.GetLocale(781) + ": " + locale.GetLocale(playerInfo.inventory[x].text_id);
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Applies the same bonus rules as CalculatePlayerResults to GangList[gid] and its goons at the
    /// location, but writes no messages and changes no counters. The player_weapon and player_tool
    /// upgrades have no gang version.
    /// </summary>
    private void CalculateAIResults(int gid, int lid) {
        foreach (Parameter p in locationList[lid].bonusList) {
            int x = 0;
            switch (p.stat) {
                case ("cash"):
                    GangList[gid].cash += p.value;
                    break;
                case ("cash_multiplied"):
                    float totalLGoons = 0;
                    foreach (Goon G in GangList[gid].goons) {
                        if (G.location_id == lid) {
                            totalLGoons++;
                        }
                    }
                    // Same divisor rule as for the player: floor(goons here / divisor) multiplied
                    // by value.
                    GangList[gid].cash += p.value * Mathf.FloorToInt(totalLGoons / int.Parse(p.event_name));
                    break;
                case ("upgrade"):
                    switch (p.event_name) {
                        case ("strength"):
                            foreach (Goon G in GangList[gid].goons) {
                                if (G.location_id == lid) {
                                    G.str += p.value;
                                }
                            }
                            break;
                        case ("weapon_chance"):
                            foreach (Goon G in GangList[gid].goons) {
                                if (G.location_id == lid && Random.Range(0, 100) < p.value) {
                                    x = Mathf.FloorToInt(Random.Range(0, playerInfo.weaponList.Count));
                                    if (x > playerInfo.weaponList.Count - 1) {
                                        x = playerInfo.weaponList.Count - 1;
                                    }
                                    if (G.weapon_id == -1 || playerInfo.weaponList[x].damage > playerInfo.weaponList[G.weapon_id].damage) {
                                        G.weapon_id = x;
                                        G.weaponDmg = playerInfo.weaponList[x].damage;
                                    }
                                }
                            }
                            break;
                        case ("weapon"):
                            foreach (Goon G in GangList[gid].goons) {
                                if (G.location_id == lid) {
                                    x = Mathf.FloorToInt(Random.Range(0, playerInfo.weaponList.Count));
                                    if (x > playerInfo.weaponList.Count - 1) {
                                        x = playerInfo.weaponList.Count - 1;
                                    }
                                    if (G.weapon_id == -1 || playerInfo.weaponList[x].damage > playerInfo.weaponList[G.weapon_id].damage) {
                                        G.weapon_id = x;
                                        G.weaponDmg = playerInfo.weaponList[x].damage;
                                    }
                                }
                            }
                            break;
                        case ("power"):
                            foreach (Goon G in GangList[gid].goons) {
                                if (G.location_id == lid) {
                                    G.status = "powered";
                                    G.cd = 2;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public void ContinueToResults() {
        // With goonsSent false and resultsGiven set by ShowResultsPanel, reopening the UI goes
        // straight to the results panel.
        goonsSent = false;
        PrisonTakeoverGangMovementPanel.SetActive(false);
        PrisonTakeoverResultsPanel.SetActive(true);
        ShowResultsPanel();
    }
    
    /// <summary>
    /// Counts statuses of player goons still assigned to a location, since location_id is cleared
    /// only by ResetGoonData. A count of 1 and a count above 1 pick different localized strings,
    /// and 0 adds nothing. The text is appended only while resultsGiven is false.
    /// </summary>
    private void ShowResultsPanel() {
        foreach (Goon G in playerGoonList) {
            if (G.location_id != -1 && G.status == "wounded") {
                woundsC++;
            } else if (G.location_id != -1 && G.status == "seriously_wounded") {
                swoundsC++;
            } else if (G.location_id != -1 && G.status == "in_solitary") {
                solitaryC++;
            } else if (G.location_id != -1 && G.status == "dead") {
                deadC++;
            }
        }
        if (!resultsGiven) {
            if (woundsC == 1) {
                resultsTotal += "\n" + locale.GetLocale(736) + " " + locale.GetLocale(775) + " " + locale.GetLocale(735);
            } else if (woundsC > 1) {
                resultsTotal += "\n" + locale.GetLocale(774) + " " + locale.GetLocale(775) + " " + locale.GetLocale(737);
            }
            if (swoundsC == 1) {
                resultsTotal += "\n" + locale.GetLocale(736) + " " + locale.GetLocale(775) + " " + locale.GetLocale(759);
            } else if (swoundsC > 1) {
                resultsTotal += "\n" + locale.GetLocale(774) + " " + locale.GetLocale(775) + " " + locale.GetLocale(760);
            }
            if (solitaryC == 1) {
                resultsTotal += "\n" + locale.GetLocale(736) + " " + locale.GetLocale(775) + " " + locale.GetLocale(761);
            } else if (solitaryC > 1) {
                resultsTotal += "\n" + locale.GetLocale(774) + " " + locale.GetLocale(775) + " " + locale.GetLocale(762);
            }
            if (poweredC == 1) {
                resultsTotal += "\n" + locale.GetLocale(736) + " " + locale.GetLocale(775) + " " + locale.GetLocale(776);
            } else if (poweredC > 1) {
                resultsTotal += "\n" + locale.GetLocale(774) + " " + locale.GetLocale(775) + " " + locale.GetLocale(771);
            }
            if (weaponC == 1) {
                resultsTotal += "\n" + locale.GetLocale(736) + " " + locale.GetLocale(775) + " " + locale.GetLocale(767);
            } else if (weaponC > 1) {
                resultsTotal += "\n" + locale.GetLocale(774) + " " + locale.GetLocale(775) + " " + locale.GetLocale(847);
            }
            if (upgradeC == 1) {
                resultsTotal += "\n" + locale.GetLocale(736) + " " + locale.GetLocale(775) + " " + locale.GetLocale(777);
            } else if (upgradeC > 1) {
                resultsTotal += "\n" + locale.GetLocale(774) + " " + locale.GetLocale(775) + " " + locale.GetLocale(778);
            }
            if (deadC == 1) {
                resultsTotal += "\n" + locale.GetLocale(736) + " " + locale.GetLocale(775) + " " + locale.GetLocale(765);
            } else if (deadC > 1) {
                resultsTotal += "\n" + locale.GetLocale(774) + " " + locale.GetLocale(775) + " " + locale.GetLocale(766);
            }
        }
        // Set after the append, so later openings only show the stored text again.
        resultsGiven = true;

        // Both labels show the text built up over the turn, including entries added by SendGoons
        // and CalculateResults.
        IncomeText.text = incomeTotal;
        ResultsText.text = resultsTotal;
    }

    /*******************************GANG AI SYSTEM******************************/
    //AI system types:
    //type 1: movement priority
    private void AIGangMovement(Gang gang) {
        // A gang buys at most one goon per turn, and only when CheckAtWar holds; it then places
        // its goons whether or not it bought one.
        if (CheckAtWar(GangList.IndexOf(gang))) {
            CheckGoonsPurchase(gang);
        }
        SelectGangAttack(gang);
    }

    //ai checks if it is at war or atleast inside 90% of its foe
    private bool CheckAtWar(int gid) {
        // Player power is the raw str + weaponDmg of every player goon, wounded ones included,
        // without the powered bonus. For example, player power 100 means war when gang power is at
        // most 90, or whenever the gang has fewer than 5 goons.
        float power = 0; //using power, not goon count since goons can have weapons which makes more impact
        foreach (Goon G in playerGoonList) {
            power += G.str + G.weaponDmg;
        }
        if (GangList[gid].power <= power * 0.9f || GangList[gid].goons.Count < 5) {
            return true; 
        } else {
            return false;
        }
    }

    /// <summary>
    /// Uses the same price formula as the player's hires and does nothing when the gang cannot
    /// afford it.
    /// </summary>
    private void CheckGoonsPurchase(Gang gang) {
        if (gang.cash >= (goonCost + gang.goons.Count * additionGoonCost)) {
            // The price is paid before the goon is added, so the charge is the price checked. For
            // example, with 3 goons, cost 10 and addition 5, both are 10 + 15 = 25.
            gang.cash -= (goonCost + gang.goons.Count * additionGoonCost);
            gang.goons.Add(new Goon { str = 30, weapon_id = -1, weaponDmg = 0, location_id = -1, status = "" });
        }
    }

    /// <summary>
    /// Sorts locations into easy, medium and hard lists, counting the _special types with their
    /// base difficulty. It then walks the gang's peaceBehaviorPriority, giving each entry to the
    /// next goon in order, and repeats the list until every goon has had a turn.
    /// </summary>
    private void SelectGangAttack(Gang gang) {
        int g = 0; //goon count chosen
        List<int> easyLocation = new List<int>();
        List<int> mediumLocation = new List<int>();
        List<int> hardLocation = new List<int>();
        for (int i = 0; i < locationList.Count; i++) {
            switch (locationList[i].type) {
                case ("easy"):
                    easyLocation.Add(i);
                    break;
                case ("easy_special"):
                    easyLocation.Add(i);
                    break;
                case ("medium"):
                    mediumLocation.Add(i);
                    break;
                case ("medium_special"):
                    mediumLocation.Add(i);
                    break;
                case ("hard"):
                    hardLocation.Add(i);
                    break;
                case ("hard_special"):
                    hardLocation.Add(i);
                    break;
                default:
                    break;
            }
        }
        //start peaceful behaviour
        while (g < gang.goons.Count) {
            foreach (string s in gang.peaceBehaviorPriority) {
                int step = 0;
                switch (s) {
                    case ("easy"):
                        step = Mathf.FloorToInt(Random.Range(0, easyLocation.Count));
                        // Keeps the index at or below the last entry. The difficulty list must not
                        // be empty, or the lookup below indexes -1.
                        if (step >= easyLocation.Count - 1) { step = easyLocation.Count - 1; }
                        step = easyLocation[step];
                        break;
                    case ("medium"):
                        step = Mathf.FloorToInt(Random.Range(0, mediumLocation.Count));
                        if (step >= mediumLocation.Count - 1) { step = mediumLocation.Count - 1; }
                        step = mediumLocation[step];
                        break;
                    case ("hard"):
                        step = Mathf.FloorToInt(Random.Range(0, hardLocation.Count));
                        if (step >= hardLocation.Count - 1) { step = hardLocation.Count - 1; }
                        step = hardLocation[step];
                        // A priority string matching none of the three cases leaves step at 0, so
                        // the goon goes to location 0 unless the 10% roll below overrides it.
                        break;
                }
                if (Random.Range(0, 100) < 10) { //10% chance AI just goes to last room
                    step = locationList.Count - 1;
                }//otherwise it just follows the behavior programmed
                //check cd here, if cd is 0 free to move, else stay
                if (g < gang.goons.Count) {
                    // A goon on cooldown that is not powered keeps its location_id, which
                    // ResetGoonData has set to -1, and adds no power anywhere.
                    if (gang.goons[g].cd == 0 || gang.goons[g].status == "powered") {//goon can move
                        gang.goons[g].location_id = step;
                        // Uses the same 10% powered bonus as the player's goons.
                        float str = gang.goons[g].str + gang.goons[g].weaponDmg;
                        if (gang.goons[g].status == "powered") { str *= 1.1f; }
                        switch(gang.name) {
                            case("red"):
                                // A special location is an inner room. If the gang has no power
                                // yet in its parent, the goon goes to the parent instead. This
                                // matches SendGoons, where an inner location is won only when its
                                // parent is held by the same side.
                                if (locationList[step].type == s + "_special" && locationList[locationList[step].parent_id].redGangPP <= 0) {
                                    gang.goons[g].location_id = locationList[step].parent_id;
                                    locationList[locationList[step].parent_id].redGangPP += str;
                                } else {
                                    locationList[step].redGangPP += str;
                                }
                                break;
                            case("green"):
                                if (locationList[step].type == s + "_special" && locationList[locationList[step].parent_id].greenGangPP <= 0) {
                                    gang.goons[g].location_id = locationList[step].parent_id;
                                    locationList[locationList[step].parent_id].greenGangPP += str;
                                } else {
                                    locationList[step].greenGangPP += str;
                                }
                                break;
                            case("blue"):
                                if (locationList[step].type == s + "_special" && locationList[locationList[step].parent_id].blueGangPP <= 0) {
                                    gang.goons[g].location_id = locationList[step].parent_id;
                                    locationList[locationList[step].parent_id].blueGangPP += str;
                                } else {
                                    locationList[step].blueGangPP += str;
                                }
                                break;
                        }
                    }
                    g++;
                } else {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the turn to its starting state, so the next ShowTakeoverPanel opens the selection
    /// panel with empty summaries.
    /// </summary>
    public void ClearUIData() {
        goonsSent = false;
        resultsGiven = false;
        resultsTotal = "";
        incomeTotal = "";
    }
    
    //resets location power as well as goon cooldowns
    public void ResetGoonData() {
        // Counters are zeroed here, not in ClearUIData, so the two resets can run separately.
        woundsC = 0;
        swoundsC = 0;
        solitaryC = 0;
        upgradeC = 0;
        poweredC = 0;
        weaponC = 0;
        deadC = 0;
        // Player power is cleared too, so assignments from the previous turn do not carry into the
        // next.
        foreach (Location L in locationList) {
            L.redGangPP = 0;
            L.greenGangPP = 0;
            L.blueGangPP = 0;
            L.playerPP = 0;
        }
        foreach (Gang g in GangList) {
            for (int i = 0; i < g.goons.Count; i++) {
                // Dead goons are removed; every other goon is unassigned and loses one cooldown
                // point. For example, a wounded goon with cooldown 2 stays wounded after the first
                // reset (cooldown 1) and is cleared after the second.
                if (g.goons[i].status == "dead") {
                    g.goons.RemoveAt(i);
                    i--;
                }else{
                    g.goons[i].location_id = -1;
                    g.goons[i].cd--;
                    // Goons already at cooldown 0 drop to -1 and are set back to 0, and any status
                    // they still had, such as "powered", is cleared.
                    if (g.goons[i].cd <= 0) {
                        g.goons[i].cd = 0;
                        g.goons[i].status = "";
                    }
                }
            }
        }
        // Same rules for the player's goons, and the index is stepped back after RemoveAt so no
        // goon is skipped.
        for (int i = 0; i < playerGoonList.Count; i++) {
            if (playerGoonList[i].status == "dead") {
                playerGoonList.RemoveAt(i);
                i--;
            }else{
                playerGoonList[i].location_id = -1;
                playerGoonList[i].cd--;
                if (playerGoonList[i].cd <= 0) {
                    playerGoonList[i].cd = 0;
                    playerGoonList[i].status = "";
                }
            }
        }
    }

    public void SaveData() {
        // Only power totals and control are saved for each location; other location fields come
        // from the inspector on load.
        Game.current.locationList.Clear();
        foreach (Location L in locationList) {
            LocationSave l = new LocationSave();
            l.redGangPP = L.redGangPP;
            l.greenGangPP = L.greenGangPP;
            l.blueGangPP = L.blueGangPP;
            l.playerPP = L.playerPP;
            l.control = L.control;
            Game.current.locationList.Add(l);
        }
        // Assigning the lists stores references, not copies, so Game.current sees any later change
        // to these goons and gangs until the next save.
        Game.current.playerGoonList = playerGoonList;
        Game.current.gangList = GangList;
        Game.current.goonSent = goonsSent;
        Game.current.resultsGiven = resultsGiven;
        Game.current.resultsTotal = resultsTotal;
        Game.current.incomeTotal = incomeTotal;
    }

    private void LoadData() {
        // weaponDmg is recomputed from the weapon list rather than taken from the save, and
        // unarmed goons (weapon_id below 0) get 0.
        playerGoonList = Game.current.playerGoonList;
        foreach (Goon G in playerGoonList) {
            if (G.weapon_id >= 0) {
                G.weaponDmg = playerInfo.weaponList[G.weapon_id].damage;
            } else {
                G.weaponDmg = 0;
            }
        }
        // Only name, cash and goons are copied into each inspector-configured gang, and fields not
        // listed here keep their inspector values. The saved gang list must have at least
        // GangList.Count entries.
        for (int i = 0; i < GangList.Count; i++) {
            GangList[i].name = Game.current.gangList[i].name;
            GangList[i].cash = Game.current.gangList[i].cash;
            GangList[i].goons = Game.current.gangList[i].goons;
            foreach (Goon G in GangList[i].goons) {
                if (G.weapon_id >= 0) {
                    G.weaponDmg = playerInfo.weaponList[G.weapon_id].damage;
                }else{
                    G.weaponDmg = 0;
                }
            }
        }
        // Saved locations are matched to inspector locations by index, so the saved list must have
        // at least locationList.Count entries in the same order.
        for (int i = 0; i < locationList.Count; i++) {
            locationList[i].redGangPP = Game.current.locationList[i].redGangPP;
            locationList[i].greenGangPP = Game.current.locationList[i].greenGangPP;
            locationList[i].blueGangPP = Game.current.locationList[i].blueGangPP;
            locationList[i].playerPP = Game.current.locationList[i].playerPP;
            locationList[i].control = Game.current.locationList[i].control;
        }
        // Restoring the flags and text lets ShowTakeoverPanel resume on the same panel with the
        // same summary as before the save.
        goonsSent = Game.current.goonSent;
        resultsGiven = Game.current.resultsGiven;
        resultsTotal = Game.current.resultsTotal;
        incomeTotal = Game.current.incomeTotal;
    }
}
