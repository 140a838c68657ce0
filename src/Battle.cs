/*
 * Runs one turn-based fight between the current character and an enemy chosen at start, and drives
 * its UI. Start picks the enemy, loads both sides' sprites into two BattleController animators and
 * opens a help screen; closing that screen shows the stat bars. Each OnAttack settles both hits at
 * once and then starts a health-draining coroutine and a text-feedback coroutine. OnComplete does
 * its work only when the second of those two finishes. Once a health reaches zero, OnContinue
 * offers one search after a victory, and destroying the object applies outcomes, equipment changes
 * and saves in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObjectsExtensionMethods;

/// <summary>
/// Sprite set for one playable character; BattleCharacterController picks one entry by the current
/// character ID.
/// </summary>
[System.Serializable]
public class levelCharacter
{
    public Sprite[] attackImages;
    public Sprite[] blockImages;
    public Sprite[] damageImages;
    public Sprite idleImage;
    public Sprite victory;
    public Sprite defeat;
}

public class BattleCharacterController : MonoBehaviour
{
    /// <summary>
    /// Every getter below indexes this array by GameData.current.currentCharacterID, so it needs an
    /// entry for each ID in use.
    /// </summary>
    public levelCharacter[] levelCharacters;

    public Sprite[] GetTextureAttack() {
        return levelCharacters [GameData.current.currentCharacterID].attackImages;
    }

    public Sprite[] GetTextureBlock() {
        return levelCharacters [GameData.current.currentCharacterID].blockImages;
    }

    public Sprite[] GetTextureDamage() {
        return levelCharacters [GameData.current.currentCharacterID].damageImages;
    }

    public Sprite GetTextureIdle() {
        return levelCharacters [GameData.current.currentCharacterID].idleImage;
    }

    public Sprite GetTextureVictory() {
        return levelCharacters [GameData.current.currentCharacterID].victory;
    }

    public Sprite GetTextureDefeat()
    {
        return levelCharacters[GameData.current.currentCharacterID].defeat;
    }
}

[System.Serializable]
public class levelEnemy
{
    public string name;
    public Parameter[] parameterVictory;
    public Parameter[] parameterDefeat;
    /// <summary>
    /// x and y bound the roll in GetVictoryCig.
    /// </summary>
    public Vector2 victoryCig;
    public Sprite[] attackImages;
    public Sprite[] blockImages;
    public Sprite[] damageImages;
    public Sprite idleImage;
    public Sprite victory;
    public Sprite defeat;

    public float GetReward() {
        return 0;
    }

    public float GetRewardMatch() {
        // Array.Find returns the first parameter whose stat is cash_soft, so parameterVictory is
        // expected to hold such an entry.
        return System.Array.Find (parameterVictory, x => x.stat == "cash_soft").value;
    }

    public int GetVictoryCig() {
        // The int overload of Random.Range excludes the upper bound, so a victoryCig of (3, 7)
        // yields 3 to 6.
        return Random.Range ((int)victoryCig.x, (int)victoryCig.y);
    }
}
    
public class Battle : MonoBehaviour {
    [SerializeField]
    private BattleEnemy[] Enemys;
    [SerializeField]
    private Button bttnAtack;
    [SerializeField]
    private Button bttnContinue;
    [SerializeField]
    private GameObject Bet;
    [SerializeField]
    private Text BetNumberText;
    [SerializeField]
    private Text BetMatchNumberText;
    [SerializeField]
    private Text BetText;

    [SerializeField]
    private FillAmountCounterDisplay BodyTextChar;
    [SerializeField]
    private FillAmountCounterDisplay HealthTextChar;
    [SerializeField]
    private FillAmountCounterDisplay ShieldTextChar;
    [SerializeField]
    private Text CharacterNameText;

    [SerializeField]
    private FillAmountCounterDisplay BodyTextEnemy;
    [SerializeField]
    private FillAmountCounterDisplay HealthTextEnemy;
    [SerializeField]
    private FillAmountCounterDisplay ShieldTextEnemy;
    [SerializeField]
    private Text EnemyNameText;

    [SerializeField]
    private Image SelectToolShild;
    [SerializeField]
    private Image SelectToolWeapon;
    [SerializeField]
    private Image SelectToolAnabolic;
    [SerializeField]
    private GameObject SelectPanel;

    [SerializeField]
    private ToggleGroup groupAttack;
    [SerializeField]
    private ToggleCustomGroup groupShield;

    [SerializeField]
    private Text FeedbeackText;
    [SerializeField]
    private Text VictoryText;
    [SerializeField]
    private Text ResultText;

    /// <summary>
    /// Health units drained per second by the bar animation in ShowAnimation.
    /// </summary>
    [SerializeField]
    private float speedAnim = 10;

    /// <summary>
    /// Both are set when a health reaches zero, in ShowAnimation; OnComplete, OnContinue, OnDestroy
    /// and FinishMg read them.
    /// </summary>
    public bool IsVictory { get; set; }
    public bool IsComplete { get; set; }

    /// <summary>
    /// Start uses this as an index into Enemys only when it is 1 or more; below 1, including 0, the
    /// enemy is picked at random.
    /// </summary>
    public static int PersonalEnemyIndex = -1;

    [SerializeField]
    private BattleController battleCharacterController;
    [SerializeField]
    private BattleController battleEnemyController;

    [SerializeField]
    private Outcome outcomeVictory;
    [SerializeField]
    private Outcome outcomeDefeat;

    [SerializeField]
    private AudioSource soundFinish;
    [SerializeField]
    private Animator victoryAnimator;

    public static bool IsMuddied;
    /// <summary>
    /// When set, OnDestroy skips the infirmary trigger for low health.
    /// </summary>
    public static bool IsNotInfirmary;

    /// <summary>
    /// One chosen tool per slot, null when none; SetDefaultTool fills them, OnAttack uses them for
    /// the hits and OnDestroy settles them.
    /// </summary>
    private DefaultTool weapon;
    private DefaultTool shild;
    private DefaultTool anabolic;

    /// <summary>
    /// Working copies of the enemy's stats, so each attack lowers enemyHealth here rather than on
    /// the enemy.
    /// </summary>
    private float enemyBody;
    private float enemyHealth;

    /// <summary>
    /// Restricts OnAttack's panel hiding, anabolic use and save to the first attack.
    /// </summary>
    private bool isFirstTouch = true;
    /// <summary>
    /// ShowAnimation sets this true each round, so the first of the two coroutines to reach
    /// OnComplete only clears it and the second runs the round's end.
    /// </summary>
    private bool isFirstOnComplete = true;

    /// <summary>
    /// battleTime sums each round from the attack press to OnComplete; time spent between rounds is
    /// not counted.
    /// </summary>
    private float battleTime;
    private float battleOnAttackTime;

    /// <summary>
    /// These names must match the attack and shield toggle names, the BattleController pose keys
    /// and the BATTLE_TARGET_ locale keys; OnAttack shuffles the list in place every round.
    /// </summary>
    private List<string> enemyAttackStrings = new List<string>() {"Head", "Torso", "Groin", "Legs"};
    private BattleEnemy enemy;

    private PanelElementMover panelElementMover;

    private BattleGroupController battleGroupController;
    private BattleCharacterController battleCharacterTextureController;

    void Start ()
    {
        battleGroupController = this.GetComponent<BattleGroupController>();
        battleCharacterTextureController = this.GetComponent<BattleCharacterController>();
        battleGroupController.OutcomVictory = outcomeVictory;
        battleGroupController.OutcomDefeat = outcomeDefeat;

        if (PersonalEnemyIndex < 1) {
            int rnd = Random.Range(0, 120);

            // Takes the first enemy whose percent exceeds a roll of 0 to 119, so percent acts as a
            // rising threshold: with percents 50, 90 and 120 a roll of 70 picks the second enemy.
            enemy = System.Array.Find(Enemys, x => rnd < x.percent);
        } else {
            enemy = Enemys[PersonalEnemyIndex];
        }

        battleEnemyController.SetEnemyTextures(enemy, battleGroupController);
        battleCharacterController.SetCharacterTextures(battleCharacterTextureController);
        battleGroupController.SetDefeatOutcome (enemy);

        enemyBody = enemy.body;
        enemyHealth = enemy.health;

        EnemyNameText.text = Localization.Instance.GetLocale (enemy.nameKey);
        // The character name key is offset by the current character ID.
        CharacterNameText.text = Localization.Instance.GetLocale (815 + GameData.current.currentCharacterID);
        BetNumberText.text = battleGroupController.GetReward (enemy).ToString ();
        BetMatchNumberText.text = battleGroupController.GetRewardMatch (enemy).ToString ();

        ScreenManager.Instance.CreateScreen ("BattleHelpPanel");
        BattleHelpScreen battleHelpScreen = ScreenManager.Instance.current.GetComponent<BattleHelpScreen> ();
        battleHelpScreen.SetText(battleGroupController.GetReward (enemy).ToString (),
                                    battleGroupController.GetRewardMatch (enemy).ToString (),
                                 Localization.Instance.GetLocale (enemy.nameKey),
                                 Localization.Instance.GetLocale (enemy.descriptionKey),
                                 System.Array.FindIndex (Enemys, x => x == enemy));
        // The battle UI is filled in only when the help screen closes; panelElementMover is first
        // set here, which is why OnDestroy checks it for null.
        battleHelpScreen.onDestroy += () => {
            panelElementMover = Inventory.Instance.GetComponent<PanelElementMover> ();
            panelElementMover.ChangeShow ();
            panelElementMover.PanelBlocker.SetActive (false);

            BodyTextChar.DisplayDigitalValue((int)PlayerInfo.Instance.body, false);
            HealthTextChar.DisplayDigitalValue((int)PlayerInfo.Instance.health, false);
            // Shields start from a base of 50; SetDefaultTool adds the chosen shield's block on
            // top.
            ShieldTextChar.DisplayDigitalValue(50);

            BodyTextEnemy.DisplayDigitalValue((int)enemyBody, false);
            HealthTextEnemy.DisplayDigitalValue((int)enemyHealth, false);
            ShieldTextEnemy.DisplayDigitalValue(50);

            victoryAnimator.SetBool("Action",true);

            AudioManager.Instance.Play(SoundName.battle_main_idle, true);
            GetComponent<HelpMGController>().StartShow();
        };
    }

    /// <summary>
    /// The slot comes from the item's stats: block above zero means shield, else damage above zero
    /// means weapon, else anabolic, so an item with both counts as a shield. Selecting only
    /// previews the stat on the bars and PlayerInfo is untouched; deselecting resets the bar and
    /// empties the slot.
    /// </summary>
    private void SetDefaultTool(DefaultTool tool, bool isSelect = false) {
        if (tool.Item.block > 0) {
            shild = tool;

            SelectToolShild.gameObject.SetActive(isSelect);

            if (isSelect) {
                SelectToolShild.sprite = tool.invSprite;
                // Display only: a block of 20 shows 70, while OnAttack subtracts just the block
                // from a guarded hit.
                ShieldTextChar.DisplayDigitalValue(50 + (int)tool.Item.block, true);
            } else {
                ShieldTextChar.DisplayDigitalValue(50, true);
                shild = null;
            }
        } else if (tool.Item.damage > 0) {
            weapon = tool;

            SelectToolWeapon.gameObject.SetActive(isSelect);

            if (isSelect) {
                SelectToolWeapon.sprite = tool.invSprite;
                BodyTextChar.DisplayDigitalValue((int)(PlayerInfo.Instance.body + tool.Item.damage), true);
            } else {
                BodyTextChar.DisplayDigitalValue((int)PlayerInfo.Instance.body, true);
                weapon = null;
            }
        } else {
            anabolic = tool;

            SelectToolAnabolic.gameObject.SetActive(isSelect);

            if (isSelect) {
                SelectToolAnabolic.sprite = tool.invSprite;
                HealthTextChar.DisplayDigitalValue((int)(PlayerInfo.Instance.health + tool.Item.health), true);
            } else {
                HealthTextChar.DisplayDigitalValue((int)PlayerInfo.Instance.health, true);
                anabolic = null;
            }
        }
    }

    public void SetSelectTool(DefaultTool tool) {
        AudioManager.Instance.Play(SoundName.button_click);
        SetDefaultTool(tool, true);
    }

    public void UnSetSelectTool(DefaultTool tool) {
        AudioManager.Instance.Play(SoundName.button_click);
        SetDefaultTool(tool, false);
    }

    public void CreateBattleSelectToolScreen(DefaultTool tool) {
        // Compared by reference with all three slots, so the screen opens switched on for a tool
        // already chosen.
        bool isOn = (shild == tool || weapon == tool || anabolic == tool);

        BattleSelectToolScreen selectToolScreen = ScreenManager.Instance.
                                        CreateScreen ("BattleSelectToolPanel").
                                        GetComponent<BattleSelectToolScreen> ();

        selectToolScreen.SetScreenView (tool, isOn, x => SetSelectTool(x), x => UnSetSelectTool(x));
    }

    private bool isSearch;

    /// <summary>
    /// After a victory the first press searches the enemy; any later press, or any press after a
    /// defeat, destroys the battle and so runs OnDestroy.
    /// </summary>
    public void OnContinue() {
        if (IsVictory && !isSearch) {
            // кнопка - Осмотреть
            AudioManager.Play("fly_tool", true);
            isSearch = true;
            bttnContinue.GetComponentInChildren<Text> ().text = Localization.Instance.GetLocale (32); // выйти
            // SetVictoryOutcome is called again here with a cash parameter holding the rolled
            // count, after OnComplete's call with the enemy.
            int victoryCig = battleGroupController.GetVictoryCig (enemy);
            FeedbeackText.text = Localization.Instance.GetLocale ("BATTLE_FIND_CIGS") + "<color=#147832> " + victoryCig + "</color> " + Localization.Instance.GetLocale ("BATTLE_FIND_CIGS_NUM");
            battleGroupController.SetVictoryOutcome (
                new[] { new Parameter("cash", string.Empty, victoryCig) }
            );
            FeedbeackText.transform.localPosition = new Vector3 (0, -660, 0);
            FeedbeackText.MoveTo (0, -373, 0.5f);
        } else {
            AudioManager.Instance.Play(SoundName.button_click);
            Destroy (gameObject);
        }
    }

    public void OnAttack()
    {
        // A round needs one attack toggle and a complete shield selection; otherwise a hint is
        // shown and ScreenManager's current screen is set back to its first child.
        if (!groupAttack.AnyTogglesOn () || !groupShield.isSelectionComplete) {
            ScreenManager.CreateHintScreen ("BATTLE_TOGGLE_NOT_SELECT").transform.SetParent(Inventory.Instance.transform.parent, true);
            ScreenManager.Instance.current = ScreenManager.Instance.transform.GetChild (0).gameObject;
            return;
        }

        // Only on the first attack, the anabolic goes through EquipItem and its health is added to
        // the player's own health, followed by a full save.
        if (isFirstTouch) {
            isFirstTouch = false;
            Inventory.Instance.GetComponent<PanelElementMover> ().ChangeShow ();
            if (anabolic != null) {
                PlayerInfo.Instance.EquipItem (anabolic.Name, false, false, false, false);
                PlayerInfo.Instance.health += anabolic.Item.health;
            }
            SaveLoadXML.FullSave ();
        }

        battleOnAttackTime = Time.time;

        // Player hit is body plus weapon damage: body 10 with damage 5 gives 15.
        float charHit = PlayerInfo.Instance.body + (weapon == null ? 0 : weapon.Item.damage);
        // enemyHit is reduced below without touching the stored enemyBody.
        float enemyHit = enemyBody;
        float charShild = shild == null ? 0 : shild.Item.block;

        List<Toggle> activeToggles = new List<Toggle> (groupAttack.ActiveToggles ());
        List<Toggle> activeShieldToggles = new List<Toggle> (groupShield.ActiveToggles ());

        // Only the first active attack toggle counts; its GameObject name must be one of
        // enemyAttackStrings.
        string AttackCharacterString = activeToggles [0].name;

        // After the shuffle the enemy attacks one of the first three entries, since the int
        // Random.Range excludes 3, and guards the first two, so it may attack a zone it also
        // guards.
        enemyAttackStrings.Shuffle ();

        string AttackEnemyString = enemyAttackStrings [Random.Range (0, 3)];
        List<string> enemyShieldStrings = new List<string> () { enemyAttackStrings [0], enemyAttackStrings [1] };

        float enemyHealthBefore = enemyHealth;

        bool IsDefendCharEnemy = enemyShieldStrings.Exists (x => x == AttackCharacterString);
        // The division is in floats before rounding up, so a guarded hit of 15 becomes 8.
        charHit = IsDefendCharEnemy ? Mathf.CeilToInt (charHit / 2) : charHit;
        // Both healths are final before any animation starts; the coroutines only show the change.
        this.enemyHealth -= charHit;
        this.enemyHealth = this.enemyHealth < 0 ? 0 : this.enemyHealth;

        float charHealthBefore = PlayerInfo.Instance.health;

        // The player guards when any active shield toggle is named after the enemy's target.
        bool IsDefendEnemyChar = activeShieldToggles.Exists (x => x.name == AttackEnemyString);
        // A guarded enemy hit is halved, rounded up, then reduced by shield block: body 9 with
        // block 3 gives 5 - 3 = 2. A larger block stops the hit, it never heals.
        enemyHit = IsDefendEnemyChar ? Mathf.Max (0, Mathf.CeilToInt (enemyHit / 2) - charShild) : enemyHit;
        PlayerInfo.Instance.health -= enemyHit;
        PlayerInfo.Instance.health = PlayerInfo.Instance.health < 0 ? 0 : PlayerInfo.Instance.health;

        // Each line picks one of four text variants, as Random.Range(1, 5) yields 1 to 4.
        string chAction = Localization.Instance.GetLocale ("BATTLE_CHARACTER_ACTION_" + Random.Range(1, 5)) + " " + Localization.Instance.GetLocale ("BATTLE_TARGET_" + AttackCharacterString.ToUpper());
        string enemyBlock = (IsDefendCharEnemy) ? Localization.Instance.GetLocale ("BATTLE_ENEMY_BLOCK_" + Random.Range(1, 5)) : Localization.Instance.GetLocale ("BATTLE_ENEMY_NOT_BLOCK_" + Random.Range(1, 5));
        string enemyAction = Localization.Instance.GetLocale ("BATTLE_ENEMY_ACTION_" + Random.Range(1, 5)) + " " + Localization.Instance.GetLocale ("BATTLE_TARGET_" + AttackEnemyString.ToUpper());
        string charBlock = (IsDefendEnemyChar) ? Localization.Instance.GetLocale ("BATTLE_CHARACTER_BLOCK_" + Random.Range(1, 5)) : Localization.Instance.GetLocale ("BATTLE_CHARACTER_NOT_BLOCK_" + Random.Range(1, 5));

        FeedbeackText.text = string.Empty;

        // Both coroutines end by calling OnComplete, and the isFirstOnComplete gate makes the
        // round finish only once the later of them is done.
        StartCoroutine(ShowAnimation (charHealthBefore, enemyHealthBefore));
        StartCoroutine (ShowFeedBeackAnimation (chAction, enemyBlock, enemyAction, charBlock));

        // The queues are cleared and rebuilt so the character attacks while the enemy blocks or
        // takes the hit, then the reverse; each ends on idle, where a finished battle switches to
        // its final pose.
        battleCharacterController.Reset();
        battleEnemyController.Reset();

        battleCharacterController.AddAttack(AttackCharacterString);

        if (IsDefendEnemyChar) {
            battleCharacterController.AddBlock(AttackEnemyString);
        } else {
            battleCharacterController.AddDamage(AttackEnemyString);
        }

        battleCharacterController.AddIdle();

        if (IsDefendCharEnemy) {
            battleEnemyController.AddBlock(AttackCharacterString);
        } else {
            battleEnemyController.AddDamage(AttackCharacterString);
        }

        battleEnemyController.AddAttack(AttackEnemyString);

        battleEnemyController.AddIdle();

        // Play stops any sequence still looping from the previous round before starting this one.
        battleCharacterController.Play();
        battleEnemyController.Play();
    }

    /// <summary>
    /// Slides the text up over 2 s while adding a line every half second: player attack, enemy
    /// block result, enemy attack, player block result.
    /// </summary>
    private IEnumerator ShowFeedBeackAnimation(string chAction, string enemyBlock, string enemyAction, string charBlock)
    {
        FeedbeackText.transform.localPosition = new Vector3 (0, -660, 0);
        FeedbeackText.MoveTo (0, -373, 2);

        yield return new WaitForSeconds (0.5f);

        FeedbeackText.text = chAction;

        if (enemyBlock != string.Empty) {
            yield return new WaitForSeconds (0.5f);
            FeedbeackText.text += "\n" + enemyBlock;
        }

        yield return new WaitForSeconds (0.5f);
        FeedbeackText.text += "\n" + enemyAction;

        if (charBlock != string.Empty) {
            yield return new WaitForSeconds (0.5f);
            FeedbeackText.text += "\n" + charBlock;
        }

        OnComplete();
    }

    private IEnumerator ShowAnimation(float chHealt, float enHealt)
    {
        isFirstOnComplete = true;
        bttnAtack.gameObject.SetActive(false);
        // The bars drain for the bigger of the two losses, each down to its final health; health is
        // already final and only the displayed number lags.
        float maxOffset = (chHealt - PlayerInfo.Instance.health) < (enHealt - enemyHealth) ? (enHealt - enemyHealth) : (chHealt - PlayerInfo.Instance.health);
        while (maxOffset > 0)
        {
            // With speedAnim 10 a loss of 30 drains in about 3 s; the bar that lost less reaches
            // its value first and stops moving.
            float delta = Time.deltaTime * speedAnim;
            maxOffset -= delta;

            if (chHealt > PlayerInfo.Instance.health)
            {
                chHealt -= delta;
                chHealt = chHealt < 0 ? 0 : chHealt;
                HealthTextChar.SetTextValue(Mathf.CeilToInt(chHealt));
            }

            if (enHealt > enemyHealth) {
                enHealt -= delta;
                enHealt = enHealt < 0 ? 0 : enHealt;
                HealthTextEnemy.SetTextValue(Mathf.CeilToInt(enHealt));
            }

            // A bar at zero ends the battle at once; if the enemy bar empties first, player health
            // is reset to the player bar's shown value rounded up, so any loss not yet drained is
            // not taken.
            if (chHealt == 0 || enHealt == 0) {
                IsVictory = enHealt == 0;
                IsComplete = true;

                PlayerInfo.Instance.health = Mathf.CeilToInt(chHealt);
                break;
            }
            yield return null;
        }
        // A health at zero ends the battle also when no bar moved; each bar ends on its final value.
        if (!IsComplete && (PlayerInfo.Instance.health == 0 || enemyHealth == 0)) {
            IsVictory = enemyHealth == 0;
            IsComplete = true;
        }
        HealthTextChar.SetTextValue(Mathf.CeilToInt(PlayerInfo.Instance.health));
        HealthTextEnemy.SetTextValue(Mathf.CeilToInt(enemyHealth));
        OnComplete();
    }

    private void OnComplete()
    {
        // The first caller of the round only clears the gate.
        if (isFirstOnComplete) {
            isFirstOnComplete = false;
            return;
        }
        battleTime += Time.time - battleOnAttackTime;

        // Stop lets each controller finish its current pass; with Victory called below, the final
        // pose appears when that pass reaches the right move.
        battleCharacterController.Stop();
        battleEnemyController.Stop();

        if (IsComplete)
        {
            soundFinish.Play();
            AudioManager.Instance.Play(SoundName.battle_main_idle, true);
            victoryAnimator.SetBool("Action", true);
            bttnContinue.gameObject.SetActive(true);
            SelectPanel.SetActive(false);
            // Invoke finds ShowVictoryText by its name, so renaming that method breaks the delayed
            // show.
            Invoke ("ShowVictoryText", 0.8f);
            VictoryText.text = !IsVictory ? Localization.Instance.GetLocale ("BATTLE_ENEMY_LOSING") : Localization.Instance.GetLocale ("BATTLE_ENEMY_VICTORY");
            if (IsVictory) {
                bttnContinue.GetComponentInChildren<Text> ().text = Localization.Instance.GetLocale ("BATTLE_SEARCH");
                BetText.text = Localization.Instance.GetLocale ("BATTLE_VICTORY");
                battleGroupController.SetVictoryOutcome (enemy);
            } else {
                bttnContinue.GetComponentInChildren<Text> ().text = Localization.Instance.GetLocale (32);
            }
            ResultText.gameObject.SetActive (true);
            ResultText.text = Localization.Instance.GetLocale ("BATTLE_HEADER_TIME") + " " + Mathf.CeilToInt(battleTime) + " " + Localization.Instance.GetLocale ("BATTLE_TIME") + "\n";
            ResultText.text += battleGroupController.GetRewardString (IsVictory);

            // The enemy gets the opposite flag, so the winner shows its victory pose and the loser
            // its defeat pose.
            battleCharacterController.Victory (IsVictory);
            battleEnemyController.Victory (!IsVictory);
        }
        else
            bttnAtack.gameObject.SetActive(true);
    }

    private void ShowVictoryText() {
        VictoryText.gameObject.SetActive (true);
    }

    /// <summary>
    /// Runs on every exit, from OnContinue or the exit dialog: it restores the inventory panel,
    /// settles equipment, applies the outcome for the result, stores the result, may set the
    /// infirmary trigger and then saves in full.
    /// </summary>
    private void OnDestroy()
    {
        if (panelElementMover != null && panelElementMover.IsVisible) {
            panelElementMover.ChangeShow ();
        }

        if (weapon != null) {
            // The bailiff is swapped for bailiff_empty whatever the result; any other weapon, and
            // the shield below, go through EquipItem only after a victory.
            if (weapon.Name == "bailiff") {
                PlayerInfo.Instance.EquipItem (weapon.Name, false, false, true, false);

                PlayerInfo.Instance.EquipItem ("bailiff_empty", true, false, true, false);
            } else if (IsVictory) {
                PlayerInfo.Instance.EquipItem (
                    weapon.Name, 
                    false,
                    false
                );
            }
        }

        if (shild != null && IsVictory) {
            PlayerInfo.Instance.EquipItem(
                shild.Name, 
                false,
                false
            );
        }

        (IsVictory ? outcomeVictory : outcomeDefeat).ChangeStat ();
        SaveLoadXML.SetValue ("BATTLE_VICTORY", IsVictory);
        // Health below 80 after the fight sets the infirmary trigger unless IsNotInfirmary is set.
        if (!IsNotInfirmary && PlayerInfo.Instance.health < 80) {
            PlayerInfo.Instance.ChangeTrigger("infirmary");
        }

        SaveLoadXML.FullSave ();
    }

    public void FinishMg() {
        StatChangerMg stats = GetComponent<StatChangerMg> ();
        // Without a StatChangerMg on this object nothing is applied.
        if (stats != null) {
            stats.ChangeStat (IsVictory);
        }
    }

    public void CreateExiteMainMenuDialog() {
        AudioManager.Instance.Play (SoundName.button_back);
        ScreenManager.Instance.CreateScreen ("HintPanel");
        ScreenManager.Instance.current.GetComponent<Hint> ().ShowDialog (
            Localization.Instance.GetLocale ("BATTLE_EXIT"),
            Localization.Instance.GetLocale (76), 
            confirm => {
                // On confirm, a health stat change of -100 is applied and the battle destroyed, so
                // OnDestroy then applies the outcome for the current IsVictory.
                if (confirm) {
                    health incrimentalChange = new health("health", string.Empty, -100);
                    incrimentalChange.ChangeStat ();

                    Destroy (gameObject);
                }
            });
    }
}
