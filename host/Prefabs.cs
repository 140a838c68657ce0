// The prefabs the game opens by name, as the Unity project's prefab files would hold them: the
// root component and what differs from a blank prefab (Blank.cs).
using MatchTreeEngine;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Registers, under fixed names, the factories that build the screens and pieces the game opens
    /// through Player.GetPrefab. Each factory makes a root component and its children through Blank
    /// and the local helpers, and it sets serialized fields by name. A factory's body runs only
    /// when it is invoked, so a GetPrefab inside it, such as the timetable's row or the merchant's
    /// item, happens at that time rather than at registration. Register hands out the sections, and
    /// GameScene refers back to many of these names: the tutorial screens, BattlePanel,
    /// TimeTablePanel, the shops and ParameterChangeEffect.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            // The Yes and No buttons share the answerButtons parent, and that parent is stored on
            // the hint as one object.
            Player.RegisterPrefab("HintPanel", () => Blank.Make<Hint>("HintPanel", null, h =>
            {
                GameObject answers = Blank.Object("answerButtons", h.transform);
                Label(Blank.Button("Yes", answers.transform, h, "OnClickYes"), "Yes");
                Label(Blank.Button("No", answers.transform, h, "OnClickNo"), "No");
                Blank.Set(h, "answerButtons", answers);
            }).gameObject);

            // RatePanel and UpdatePanel each set destroyOnClick to false, as most screens here do;
            // HintPanel leaves it unset.
            Player.RegisterPrefab("RatePanel", () => Blank.Make<RateScreen>("RatePanel", null, r =>
            {
                Blank.Label("Title", r.transform, "Do you like the game? Rate it!");
                Label(Blank.Button("Rate", r.transform, r, "OnBttnClickEstimate"), "Rate");
                Label(Blank.Button("NotNow", r.transform, r, "OnBttnClickNotEstimate"), "Not now");
                Blank.Set(r, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("UpdatePanel", () => Blank.Make<UpdateScreen>("UpdatePanel", null, u =>
            {
                Blank.Label("Title", u.transform, "A new version is out.");
                Label(Blank.Button("Update", u.transform, u, "OnBttnClick"), "Update");
                Blank.Set(u, "destroyOnClick", false);
            }).gameObject);

            // The first-start screen has only its component and no children.
            Player.RegisterPrefab("FirstStartPanel", () => Blank.Make<FirstStartScreen>("FirstStartPanel").gameObject);

            Player.RegisterPrefab("FolderPanel", () => Blank.Make<FolderScreen>("FolderPanel", null, f =>
            {
                Label(Blank.Button("Return", f.transform, f, "OnReturnButton"), "Back");
                // next is stored active, while completed starts inactive; both are labels and only
                // their GameObjects are stored.
                Blank.Set(f, "next", Blank.Label("next", f.transform, "Next").gameObject);
                GameObject completed = Blank.Label("completed", f.transform, "Completed").gameObject;
                completed.SetActive(false);
                Blank.Set(f, "completed", completed);
                Blank.Set(f, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("ChangeEffect", () => Blank.Make<EffectDestroer>("ChangeEffect").gameObject);

            // IntroScreen has five pages and keeps the journal. IntroScreen2 has three pages and
            // drops the journal parts.
            Player.RegisterPrefab("IntroScreen", () => Intro("IntroScreen", "INTRO_SCREEN_", 5, true));
            Player.RegisterPrefab("IntroScreen2", () => Intro("IntroScreen2", "INTRO_SCREEN2_", 3, false));

            // A completed character's celebration on its tier.
            Player.RegisterPrefab("CompletedCharacter", () => Blank.Object("CompletedCharacter", null, typeof(Animator)));

            Player.RegisterPrefab("InfirmaryPanel", () => Blank.Make<InfirmaryScreen>("InfirmaryPanel", null, i =>
                Blank.Label("Title", i.transform, "Infirmary. Your health:")).gameObject);
            Player.RegisterPrefab("TimeTablePanel", () => Blank.Make<TimeTableScreen>("TimeTablePanel", null, t =>
            {
                // timeItem is made from the TimeTableItem factory each time this panel is built,
                // and only its Text is stored.
                Blank.Set(t, "timeItem", Player.GetPrefab("TimeTableItem").GetComponent<Text>());
                // The arrows pass "1" and "-1" to the same ChangePage handler.
                Blank.Set(t, "forwardArrow", Blank.Button("forwardArrow", t.transform, t, "ChangePage", "1").gameObject);
                Blank.Set(t, "backArrow", Blank.Button("backArrow", t.transform, t, "ChangePage", "-1").gameObject);
                // The timetable opens the TalkInmates tutorial when it closes.
                OpensTutorial(t, "TutorialScreenTalkInmates");
            }).gameObject);
            // A row of the timetable: the action's text, then the marks of the morning, day, evening and night.
            Player.RegisterPrefab("TimeTableItem", () =>
            {
                // The row's root carries the Text that timeItem refers to. Its four children are
                // named and labelled with the same strings as GameScene's slot constants.
                GameObject row = Blank.Object("TimeTableItem", null, typeof(Text));
                foreach (string slot in new[] { "morning", "day", "evening", "night" })
                    Blank.Label(slot, row.transform, slot);
                return row;
            });
            // The change effect is just an object with a Text; GameScene hands it to the
            // GUIController.
            Player.RegisterPrefab("ParameterChangeEffect", () => Blank.Object("ParameterChangeEffect", null, typeof(Text)));

            // The scripts hold no settings screen: a screen with its title that closes on a tap.
            Player.RegisterPrefab("SettingsPanel", () => Titled("SettingsPanel", "Settings"));
            // The sections below register the bonus, match-3, social, shop, debug, mini-game,
            // inventory, tutorial and battle prefabs.
            RegisterBonus();
            RegisterMatch3();
            RegisterSocial();
            RegisterShop();
            RegisterBuild();
            RegisterMiniGames();
            RegisterInventory();
            RegisterTutorials();
            RegisterBattle();
        }

        /// <summary>
        /// An intro: its pages are the keys prefix1..prefixN; with the journal the arrival journal
        /// follows the pages (two more taps) and Boyd shows from the fourth page on.
        /// </summary>
        static GameObject Intro(string name, string keyPrefix, int pages, bool journal)
        {
            IntroScreen intro = Blank.Make<IntroScreen>(name, null, s =>
            {
                // Keys are numbered from 1: the prefix INTRO_SCREEN_ with 5 pages gives
                // INTRO_SCREEN_1 through INTRO_SCREEN_5.
                string[] keys = new string[pages];
                for (int i = 0; i < pages; i++) keys[i] = keyPrefix + (i + 1);
                Blank.Set(s, "keyStrings", keys);
                Blank.Set(s, "destroyOnClick", false);
                // The boyd image is created inactive.
                Blank.Set(s, "boyd", Hidden("boyd", s.transform, typeof(Image)));
            });
            // Without the journal, each child named after one of these four fields is destroyed
            // and its field set to null, so the screen keeps no reference to a removed object.
            // DestroyImmediate removes it before the prefab is returned, and transform.Find must
            // find each child or the call throws.
            if (!journal)
            {
                foreach (string field in new[] { "animatorJournal", "animatorGlobe", "textData", "boyd" })
                {
                    Object.DestroyImmediate(intro.transform.Find(field).gameObject);
                    Blank.Set(intro, field, null);
                }
            }
            return intro.gameObject;
        }

        static GameObject Titled(string name, string title)
        {
            // A bare ScreenBase with one Title label, used here for the settings screen.
            return Blank.Make<ScreenBase>(name, null, s => Blank.Label("Title", s.transform, title)).gameObject;
        }

        static Button Label(Button button, string text)
        {
            // Adds a Text child named Text and returns the same button, so calls can nest inside
            // Blank.Set or a field assignment.
            Blank.Label("Text", button.transform, text);
            return button;
        }

        /// <summary>The screen's help: its pop-up with the text (hidden, closed by a tap) and the "?" button, whose listener the script adds.</summary>
        internal static HelpMGController Help(Component screen, string text, string stateName)
        {
            // The help controller is added to the screen's own object. Its pop-up is a label child
            // of the screen, kept inactive and closed by OnClickTrigger.
            HelpMGController help = screen.gameObject.AddComponent<HelpMGController>();
            GameObject helpPanel = Blank.Label("helpPanel", screen.transform, text).gameObject;
            helpPanel.AddComponent<OnClickTrigger>();
            helpPanel.SetActive(false);
            Blank.Set(help, "helpPanel", helpPanel);
            Blank.Set(help, "text", helpPanel.GetComponent<Text>());
            // stateName may be null, as the crafting help passes it.
            Blank.Set(help, "stateName", stateName);
            Blank.Fill(help, 0);
            // helpBttn is read after Blank.Fill, so the button must be there once Fill has run,
            // and the "?" label is added to it.
            Label(Blank.Get<Button>(help, "helpBttn"), "?");
            return help;
        }

        /// <summary>
        /// The match-3 screen (Match3_mg on the engine stand-in) with its level: a 3x3 field with a
        /// two-hit block in the middle, one goal (the blocks) and 20 moves; the goals panel, the
        /// energy bar, the bomb button and the two merchant offers. Also the pieces the engine
        /// puts on the field by name.
        /// </summary>
        static void RegisterMatch3()
        {
            Player.RegisterPrefab("Match3", () => Blank.Make<Match3_mg>("Match3", null, m =>
            {
                Blank.Set(m, "destroyOnClick", false);
                // The camera draws every layer; while a screen covers the board it draws only the chips' layer.
                Blank.Object("Camera", m.transform, typeof(Camera)).GetComponent<Camera>().cullingMask = -1;
                // 1 << 8 is 256, a mask with only layer 8 set.
                Blank.Set(m, "chipMask", (LayerMask)(1 << 8));
                GameObject game = Blank.Object("Game", m.transform, typeof(ControlAssistant), typeof(SessionAssistant), typeof(FieldAssistant), typeof(CustomChipActions));
                // blocks lists width times height cells row by row, so 3x3 needs nine entries.
                // Index 4 is row 1, column 1, the middle cell, and it holds 2. The targets
                // initializer adds Block to the list the LevelProfile already holds, so that list
                // must be non-null.
                game.GetComponent<FieldAssistant>().level = new LevelProfile
                {
                    width = 3, height = 3, blocks = new[] { 0, 0, 0, 0, 2, 0, 0, 0, 0 },
                    targets = { FieldTarget.Block }, limitation = Limitation.Moves, limit = 20
                };
                // The Game object carries the four assistants, and it is stored on the screen
                // together with its ControlAssistant.
                Blank.Set(m, "Game", game);
                Blank.Set(m, "controlAssistant", game.GetComponent<ControlAssistant>());
                // The victory label starts inactive.
                GameObject finish = Blank.Label("polsonFinish", m.transform, "Victory!").gameObject;
                finish.SetActive(false);
                Blank.Set(m, "polsonFinish", finish);
                // Each offer pairs a buy method with a decline method on the screen: the moves
                // offer declines through SkipMerchantEnergyPanel and the bomb offer through
                // HideMerchantWhizzbangPanel.
                Blank.Set(m, "merchantEnergyPanel", Offer(m, "merchantEnergyPanel", "+5 moves for 100 cigarettes", "PurchaseMerchantEnergyPanel", "SkipMerchantEnergyPanel"));
                Blank.Set(m, "merchantWhizzbangPanel", Offer(m, "merchantWhizzbangPanel", "3 bombs for 300 cigarettes", "PurchaseMerchantWhizzbangPanel", "HideMerchantWhizzbangPanel"));
                Blank.Set(m, "energyIndicator", Blank.Make<FillAmountCounterDisplay>("energyIndicator", m.transform, e =>
                {
                    // As the scene sets it: the bar fills from empty, so the start's second equal
                    // value finds the fill still running and the later values are drawn.
                    Blank.Set(e, "fullCounterValue", 100);
                    Blank.Set(e, "firstStart", false);
                }));
                // The bomb button opens the bomb offer and also carries the BombButtonController
                // with its counterText label.
                BombButtonController bombs = Blank.Button("bombButton", m.transform, m, "OpenMerchantWhizzbangPanel").gameObject.AddComponent<BombButtonController>();
                Blank.Set(bombs, "counterText", Blank.Label("counterText", bombs.transform, ""));
                Blank.Set(m, "bombButtonController", bombs);
                Label(Blank.Button("Exit", m.transform, m, "CreateExitDialog"), "Exit");

                // MATCH3 is this help's state name.
                Help(m, "Match three chips in a row; break the stone twice.", "MATCH3");

                // The TargetPanel is made only for its children and fields; the returned component
                // is not kept.
                Blank.Make<TargetPanel>("TargetPanel", m.transform, t =>
                {
                    Blank.Set(t, "labelScore", Counted("Score", t.transform));
                    Blank.Set(t, "labelMoves", Counted("Moves", t.transform));
                    Blank.Set(t, "labelTime", Counted("Time", t.transform));
                    Blank.Set(t, "targetsController", Blank.Make<LevelTargetsController>("Targets", t.transform, c =>
                    {
                        GameObject target = Blank.Object("Target0", c.transform);
                        Blank.Object("icon", target.transform, typeof(Image));
                        Blank.Label("count", target.transform, "");
                        // The single targets entry matches the level's single Block target.
                        // Resources.Load returns null when Match3/block is missing.
                        Blank.Set(c, "targetsInfo", new[] { new LevelTargetsController.TargetItem { target = FieldTarget.Block, sprites = new[] { Resources.Load<Sprite>("Match3/block") } } });
                    }));
                });
            }).gameObject);
            // The field pieces are registered under the names Block, SimpleChip and
            // ElectricityEffect.
            Player.RegisterPrefab("Block", () => Blank.Object("Block", null, typeof(SpriteRenderer), typeof(Block)));
            Player.RegisterPrefab("SimpleChip", () => Blank.Object("SimpleChip", null, typeof(SpriteRenderer), typeof(Chip), typeof(SimpleChip)));
            Player.RegisterPrefab("ElectricityEffect", () => Blank.Object("ElectricityEffect", null));
        }

        /// <summary>A merchant offer, hidden until opened: its text, buy and no-thanks.</summary>
        static GameObject Offer(Match3_mg m, string name, string text, string buy, string close)
        {
            // The offer's root is its text label, and Buy and No are its children, so deactivating
            // the root hides all three.
            GameObject offer = Blank.Label(name, m.transform, text).gameObject;
            Label(Blank.Button("Buy", offer.transform, m, buy), "Buy");
            Label(Blank.Button("No", offer.transform, m, close), "No thanks");
            offer.SetActive(false);
            return offer;
        }

        /// <summary>A number on the goals panel, in a box that pulses when it rises.</summary>
        static Text Counted(string name, Transform parent)
        {
            // Counted("Moves", t) makes an object named Moves with a PulsingObject and a child
            // label named labelMoves, and it returns that label's Text.
            return Blank.Label("label" + name, Blank.Object(name, parent, typeof(PulsingObject)).transform, "");
        }

        /// <summary>
        /// The daily bonus (a week of folders, the seventh the bullet folder; the day arrow; the
        /// notification receiver) and the parcel screens.
        /// </summary>
        static void RegisterBonus()
        {
            Player.RegisterPrefab("DailyDayBonusPanel", () => Blank.Make<DailyDayBonusScreen>("DailyDayBonusPanel", null, s =>
            {
                // The daily screen carries a LocalNotification on its own object.
                s.gameObject.AddComponent<LocalNotifications.LocalNotification>();
                // The arrow's counter drives the animator's "day" parameter, with a full value of
                // 7 to match the seven folders.
                GameObject arrow = Blank.Object("DailyBonusArrow", s.transform, typeof(Animator), typeof(AnimatorFloatCounter));
                Blank.Set(arrow.GetComponent<AnimatorFloatCounter>(), "animator", arrow.GetComponent<Animator>());
                Blank.Set(arrow.GetComponent<AnimatorFloatCounter>(), "fullCounterValue", 7);
                Blank.Set(arrow.GetComponent<AnimatorFloatCounter>(), "parameterName", "day");
                Blank.Set(s, "DailyBonusArrowAnimator", arrow.GetComponent<Animator>());
                DailyBonusFolderController[] folders = new DailyBonusFolderController[7];
                // Day1 to Day6 are plain folders. Index 6 is Day7, whose controller must derive
                // from DailyBonusFolderController to fit the array.
                for (int i = 0; i < 6; i++) folders[i] = Blank.Make<DailyBonusFolderController>("Day" + (i + 1), s.transform);
                folders[6] = Blank.Make<DailyBonusFolderBulletController>("Day7", s.transform,
                    f => Blank.Set(f, "bullets", Resources.Load<Sprite>("Tools/bullet/inv")));
                Blank.Set(s, "Folders", folders);
                Button claim = Blank.Button("GetDailyBonusButton", s.transform, s, "OnButtonClick");
                Blank.Set(s, "GetDailyBonusButtonText", Blank.Label("GetDailyBonusButtonText", claim.transform, ""));
                Blank.Set(s, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("WaitParcelPanel", () => Blank.Make<WaitParcelScreen>("WaitParcelPanel", null, w =>
            {
                // Both parcel screens set isTopPanelHide to true; only the opening one also sets
                // destroyOnClick to false.
                Blank.Set(w, "isTopPanelHide", true);
                Label(Blank.Button("Close", w.transform, w, "OnButtonClick"), "OK");
            }).gameObject);

            Player.RegisterPrefab("GetParcelPanel", () => Blank.Make<GetParcelScreen>("GetParcelPanel", null, g =>
            {
                Blank.Set(g, "isTopPanelHide", true);
                Blank.Set(g, "destroyOnClick", false);
                Button open = Blank.Button("OpenButton", g.transform, g, "OnButtonClick");
                Blank.Set(g, "buttonText", Blank.Label("buttonText", open.transform, ""));
            }).gameObject);
        }

        /// <summary>The shop (cigarettes for money), matches for cigarettes, the starter-pack offer and the bailiff's gun.</summary>
        static void RegisterShop()
        {
            // PurchasePanel and PurchaseMatchPanel are the names the top bar's plus labels are
            // configured with.
            Player.RegisterPrefab("PurchasePanel", () => Shop<PurchaseScreen>("PurchasePanel", "Cigarettes",
                "cigs_100", "100 cigarettes $0.99", "cigs_500", "500 cigarettes $3.99"));
            // Each match product's argument holds two numbers joined by a comma, the same numbers
            // its label shows: 100 and 5, then 1000 and 40.
            Player.RegisterPrefab("PurchaseMatchPanel", () => Shop<PurchaseMatchScreen>("PurchaseMatchPanel", "Matches",
                "100,5", "100 matches for 5 cigarettes", "1000,40", "1000 matches for 40 cigarettes"));
            Player.RegisterPrefab("StarterPackPanel", () => Blank.Make<StarterPackScreen>("StarterPackPanel", null, s =>
            {
                Blank.Set(s, "gunImage", Gun("gunImage", s.transform));
                Blank.Set(s, "bulletSprite", Resources.Load<Sprite>("Tools/bullet/inv"));
                // The buy button's label starts empty and is stored as buyButtonText.
                Button buy = Blank.Button("Buy", s.transform, s, "OnByButtonClick");
                Blank.Set(s, "buyButtonText", Blank.Label("buyButtonText", buy.transform, ""));
                Label(Blank.Button("Later", s.transform, s, "OnLaterButtonClick"), "Later");
            }).gameObject);
            Player.RegisterPrefab("BailiffPurchasesPanel", () => Blank.Make<BailiffPurchasesScreen>("BailiffPurchasesPanel", null, s =>
            {
                Blank.Set(s, "image", Gun("image", s.transform));
                Label(Blank.Button("Buy", s.transform, s, "OnButtonClick"), "Bailiff's gun: 1000 matches");
            }).gameObject);
        }

        /// <summary>A shop: its title, a button Buy0, Buy1.. per product (its argument, then its label), and Return.</summary>
        static GameObject Shop<T>(string name, string title, params string[] products) where T : PurchaseScreen
        {
            // products is read in pairs, argument then label. With i = 0 the button is Buy0 with
            // "cigs_100", and with i = 2 it is Buy1 with "cigs_500". An odd count throws
            // IndexOutOfRangeException when the last label is read.
            return Blank.Make<T>(name, null, s =>
            {
                Blank.Label("Title", s.transform, title);
                for (int i = 0; i < products.Length; i += 2)
                    Label(Blank.Button("Buy" + i / 2, s.transform, s, "OnClickPurchase", products[i]), products[i + 1]);
                // Return is added after the product buttons, so it is the last child.
                Label(Blank.Button("Return", s.transform, s, "OnClickButtonReturn"), "Return");
            }).gameObject;
        }

        static Image Gun(string name, Transform parent)
        {
            // The starter pack and the bailiff screen show the same sprite, Tools/bailiff/inv.
            Image image = Blank.Object(name, parent, typeof(Image)).GetComponent<Image>();
            image.sprite = Resources.Load<Sprite>("Tools/bailiff/inv");
            return image;
        }

        /// <summary>
        /// The login prompts (menu and game: OK logs in with Facebook, a tap elsewhere declines), the
        /// social screen, the cloud loader (its waiting text, then the restore window) and the ending.
        /// </summary>
        static void RegisterSocial()
        {
            // In C# each foreach iteration has its own variable, so each lambda builds with its
            // own name.
            foreach (string name in new[] { "AttentionLoginMMPanel", "AttentionLoginPanel" })
                Player.RegisterPrefab(name, () => Blank.Make<AttentionLoginScreen>(name, null, a =>
                {
                    a.gameObject.AddComponent<Animator>();
                    // The title and the OK button sit in window, which is stored on the screen.
                    Transform window = Blank.Object("window", a.transform).transform;
                    Blank.Set(a, "window", window);
                    Blank.Label("Title", window, "Log in to keep your progress");
                    Label(Blank.Button("Ok", window, a, "OnClickOk"), "OK");
                    Blank.Set(a, "destroyOnClick", false);
                }).gameObject);

            Player.RegisterPrefab("SocialPanel", () => Blank.Make<SocialScreen>("SocialPanel", null, s =>
            {
                // For each provider, the field is the provider's name plus LoginButton and the
                // argument is the name in lower case. Label returns the button, and Blank.Set
                // stores it.
                foreach (string provider in new[] { "Facebook", "Twitter", "Google" })
                    Blank.Set(s, provider + "LoginButton", Label(Blank.Button(provider, s.transform, s, "SocialLogin", provider.ToLower()), provider));
                Label(Blank.Button("Play", s.transform, s, "Play"), "Play");
                Blank.Set(s, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("CloudLoaderPanel", () => Blank.Make<CloudLoaderScreen>("CloudLoaderPanel", null, c =>
            {
                // The restore window starts inactive while LoadText shows. Its buttons call
                // OnClickOk and OnClickCancel.
                Image window = Blank.Object("window", c.transform, typeof(Image)).GetComponent<Image>();
                Blank.Set(c, "window", window);
                Blank.Set(c, "descriptionText", Blank.Label("descriptionText", window.transform, "A saved game was found. Load it?"));
                Label(Blank.Button("Ok", window.transform, c, "OnClickOk"), "Load");
                Label(Blank.Button("Close", window.transform, c, "OnClickCancel"), "Close");
                window.gameObject.SetActive(false);
                Blank.Set(c, "LoadText", Blank.Label("LoadText", c.transform, "Logging in...").gameObject);
                Blank.Set(c, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("EndGameCharacter", () => Blank.Make<EndGameCharacter>("EndGameCharacter", null, e =>
            {
                // The Share button's empty label is stored as FacebookButtonText, and the button
                // calls FBPost.
                Blank.Set(e, "FacebookButtonText", Blank.Label("Text", Blank.Button("Share", e.transform, e, "FBPost").transform, ""));
                Label(Blank.Button("MainMenu", e.transform, e, "OnButtonClick"), "Main menu");
                Blank.Set(e, "destroyOnClick", false);
            }).gameObject);
        }

        /// <summary>The developer's debug panel, a button for each of its jobs (the stat buttons add 10), and the illustration screen.</summary>
        static void RegisterBuild()
        {
            Player.RegisterPrefab("BuildPanel", () => Blank.Make<BuildScreen>("BuildPanel", null, b =>
            {
                Blank.Set(b, "destroyOnClick", false);
                // For each job, the button's name, method and label are the same string.
                foreach (string method in new[] { "StartIllustration", "Endgame", "Save", "Load", "Close" })
                    Label(Blank.Button(method, b.transform, b, method), method);
                // The stat buttons pass "10" to their method, and their labels end in +10.
                foreach (string method in new[] { "AddCigs", "AddBody", "AddMind", "AddCharisma", "AddInmateRep", "AddGuardRep" })
                    Label(Blank.Button(method, b.transform, b, method, "10"), method + " +10");
            }).gameObject);
            // IllustrationPanel is a ScreenBase with a single Illustration image.
            Player.RegisterPrefab("IllustrationPanel", () => Blank.Make<ScreenBase>("IllustrationPanel", null, s =>
                Blank.Object("Illustration", s.transform, typeof(Image))).gameObject);
        }

        // ---- the shell game and the roulette ----

        static void RegisterMiniGames()
        {
            Player.RegisterPrefab("ThimblerigPanel", () => Blank.Make<ThimblerigScreen>("ThimblerigPanel", null, s =>
            {
                Blank.Set(s, "destroyOnClick", false);
                // The shell game sets isTakeAwayCashSoft to true.
                Blank.Set(s, "isTakeAwayCashSoft", true);
                GameObject start = Blank.Object("screenStart", s.transform);
                Label(Blank.Button("Start", start.transform, s, "OnClickButtonStart"), "Play for 10 matches");
                Blank.Set(s, "screenStart", start);
                Button round = Blank.Button("roundButton", s.transform, s, "OnClickRoundButton");
                Blank.Set(s, "roundButtonText", Blank.Label("roundButtonText", round.transform, ""));
                // The round button and the three round labels start inactive, so only
                // screenStart's button shows at first.
                round.gameObject.SetActive(false);
                Blank.Set(s, "roundButton", round.gameObject);
                GameObject[] rounds = new GameObject[3];
                for (int i = 0; i < rounds.Length; i++)
                {
                    // Round labels count from 1, so roundComplete0 reads "Round 1 won".
                    rounds[i] = Blank.Label("roundComplete" + i, s.transform, "Round " + (i + 1) + " won").gameObject;
                    rounds[i].SetActive(false);
                }
                Blank.Set(s, "roundsComplete", rounds);
                Blank.Set(s, "rotator", Cups(s));
                Label(Blank.Button("Exit", s.transform, s, "CreateExitDialog"), "Exit");
            }).gameObject);

            Player.RegisterPrefab("BigRoulettePanel", () => Blank.Make<RouletteScreen>("BigRoulettePanel", null, s =>
            {
                Blank.Set(s, "destroyOnClick", false);
                // Sectors of 45 degrees: cigarettes, matches, or nothing (135-180 and 270-360).
                Blank.Set(s, "winningRange", new[] { new Vector3(0, 45, 10), new Vector3(90, 135, 5), new Vector3(180, 225, 20) });
                Blank.Set(s, "winningRangeMatch", new[] { new Vector3(45, 90, 50), new Vector3(225, 270, 30) });
                Blank.Set(s, "bttnStart", Label(Blank.Button("bttnStart", s.transform, s, "OnClickStart"), "Watch a video and spin"));
                // Stop starts inactive while Start shows.
                Button stop = Label(Blank.Button("bttnStop", s.transform, s, "OnClickStop"), "Stop");
                stop.gameObject.SetActive(false);
                Blank.Set(s, "bttnStop", stop);
                // The wheel is given the screen back as its screen field.
                Blank.Set(s, "rouletteRotator", Blank.Make<RouletteRotator>("Wheel", s.transform, w => Blank.Set(w, "screen", s)));
                Label(Blank.Button("Return", s.transform, s, "OnClickButtonReturn"), "Back");
            }).gameObject);
        }

        /// <summary>Three cups in a row (x -200, 0, 200), the chip under the middle one, and the swap anchors between them.</summary>
        static ThimblerigRotator Cups(ThimblerigScreen screen)
        {
            return Blank.Make<ThimblerigRotator>("rotator", screen.transform, r =>
            {
                // Anchors at -100 and 100 lie halfway between neighbouring cups at -200, 0 and
                // 200. The loop indexes anchorX by the cup count, so it needs at least three
                // entries.
                float[] anchorX = { -100, 100, 0 };
                Transform[] anchors = new Transform[anchorX.Length];
                CupController[] cups = new CupController[3];
                for (int i = 0; i < cups.Length; i++)
                {
                    anchors[i] = Blank.Object("Anchor" + i, r.transform).transform;
                    anchors[i].localPosition = new Vector3(anchorX[i], 0, 0);
                    cups[i] = Blank.Make<CupController>("Cup" + i, r.transform, c =>
                    {
                        Blank.Set(c, "rotator", r);
                        Image image = c.gameObject.AddComponent<Image>();
                        // With raycastTarget false, the cup's image is left out of UI raycasts.
                        image.raycastTarget = false;
                        Blank.Set(c, "image", image);
                        GameObject chip = Blank.Label("chip", c.transform, "chip").gameObject;
                        // Every cup has its own chip label, created inactive.
                        chip.SetActive(false);
                        Blank.Set(c, "chip", chip);
                    });
                    // Cup i sits at -200 + 200 * i, which gives -200, 0 and 200.
                    cups[i].transform.localPosition = new Vector3(-200 + 200 * i, 0, 0);
                }
                Blank.Set(r, "Anchors", anchors);
                Blank.Set(r, "cups", cups);
                // The rotator's chip is the middle cup's chip: index 1, at x 0.
                Blank.Set(r, "chip", cups[1].transform.Find("chip"));
                Blank.Set(r, "screen", screen);
            });
        }

        /// <summary>
        /// The inventory's holder of a tool, the tool screen, the merchant and its item.
        /// </summary>
        static void RegisterInventory()
        {
            Player.RegisterPrefab("ToolHolder", () => Blank.Make<ToolHolder>("ToolHolder", null, h =>
            {
                // toolAncher holds the Tool object with its image and DefaultTool.
                h.toolAncher = Blank.Object("toolAncher", h.transform).transform;
                Blank.Object("Tool", h.toolAncher, typeof(Image), typeof(DefaultTool));
                ToolCounter counter = h.gameObject.AddComponent<ToolCounter>();
                GameObject number = Blank.Object("bg_text", h.transform);
                Blank.Set(counter, "bg_text", number);
                // The counter's text reads 1, and its bg_text parent starts inactive.
                Blank.Set(counter, "textField", Blank.Label("textField", number.transform, "1"));
                number.SetActive(false);
            }).gameObject);

            Player.RegisterPrefab("ToolScreen", () => Blank.Make<ToolScreen>("ToolScreen", null, t =>
            {
                Button apply = Label(Blank.Button("selectBttn", t.transform, t, "OnApplayTool"), "Apply");
                // The Apply button starts inactive.
                apply.gameObject.SetActive(false);
                Blank.Set(t, "selectBttn", apply);
            }).gameObject);

            Player.RegisterPrefab("MerchantItem", () => Blank.Make<MerchantItemBattleController>("MerchantItem", null, m =>
            {
                Button buy = Blank.Button("PurchaseButton", m.transform, m, "OnClickBuy");
                Blank.Set(m, "PurchaseButtonText", Blank.Label("PurchaseButtonText", buy.transform, ""));
                // The purchase button holds its text and image, and the damage text hangs under
                // DamageAnchor.
                Blank.Set(m, "PurchaseButtonImage", Blank.Object("PurchaseButtonImage", buy.transform, typeof(Image)));
                GameObject anchor = Blank.Object("DamageAnchor", m.transform);
                Blank.Set(m, "DamageAnchor", anchor.transform);
                Blank.Set(m, "damageText", Blank.Label("damageText", anchor.transform, ""));
            }).gameObject);
            Player.RegisterPrefab("MerchantPanel", () => Blank.Make<MerchantBattleScreen>("MerchantPanel", null, m =>
            {
                Blank.Label("Title", m.transform, "Merchant");
                // itemPrefab is taken from the MerchantItem factory each time the merchant panel
                // is built, and only its controller is stored.
                Blank.Set(m, "itemPrefab", Player.GetPrefab("MerchantItem").GetComponent<MerchantItemBattleController>());
                // The merchant panel opens the tools tutorial when it closes.
                OpensTutorial(m, "TutorialScreenTools");
            }).gameObject);
        }

        // ---- the tutorials ----

        /// <summary>
        /// The tutorial overlays: each lifts its element into anchorClickObject and waits for a tap
        /// on it (a tap on the overlay does nothing, but for the energy tutorial's two steps); the
        /// plain time help closes on a tap; the crafting tutorial's button lies over the crafting
        /// button. The merchant, the timetable and the battle's help open a tutorial when they close.
        /// </summary>
        static void RegisterTutorials()
        {
            // Ten plain tutorial screens are named TutorialScreen plus the word. The per-iteration
            // foreach variable gives each lambda its own name.
            foreach (string name in new[] { "Chance", "Craft", "Skip", "Stat", "StateUp", "Story", "Time", "Tools", "BattleSelectTool", "TalkInmates" })
                Player.RegisterPrefab("TutorialScreen" + name, () => Tutorial("TutorialScreen" + name, null));
            // The energy tutorial is the only one whose setup adds a text.
            Player.RegisterPrefab("TutorialScreenEnergy", () => Tutorial("TutorialScreenEnergy", t =>
                Blank.Set(t, "text", Blank.Label("text", t.transform, "Every action costs energy: keep an eye on it."))));
            Player.RegisterPrefab("TutorialScreenTimeHelp", () => Blank.Make<TutorialScreenTimeHelp>("TutorialScreenTimeHelp", null, t =>
                Blank.Label("Title", t.transform, "Each action takes time; the day ends with the night.")).gameObject);
            Player.RegisterPrefab("TutorialCraftScreen", () => Blank.Make<TutorialCraftScreen>("TutorialCraftScreen", null, t =>
            {
                // The crafting tutorial's button is stored as bttn and calls OnClick.
                Blank.Set(t, "bttn", Label(Blank.Button("bttn", t.transform, t, "OnClick"), "Craft"));
                Blank.Set(t, "destroyOnClick", false);
            }).gameObject);
        }

        static GameObject Tutorial(string name, System.Action<TutorialScreenClickObject> setup)
        {
            // The type is looked up by the prefab name in the assembly that holds TutorialScreen,
            // so each screen type must have exactly that full name there. The cast needs the type
            // to derive from TutorialScreenClickObject, or it throws InvalidCastException.
            System.Type type = typeof(TutorialScreen).Assembly.GetType(name);
            TutorialScreenClickObject t = (TutorialScreenClickObject)Blank.Object(name, null, type).GetComponent(type);
            Blank.Set(t, "destroyOnClick", false);
            // setup runs before Blank.Fill, so the fields it sets are already in place when Fill
            // runs.
            setup?.Invoke(t);
            Blank.Fill(t, 0);
            return t.gameObject;
        }

        /// <summary>The prefab opens the tutorial when it closes.</summary>
        static void OpensTutorial(Component prefab, string tutorial)
        {
            // The opener added to the prefab's object names the tutorial that opens when the
            // object is disabled.
            Blank.Set(prefab.gameObject.AddComponent<OnDisableTutorialScreenOpener>(), "screenName", tutorial);
        }

            // ---- the battle ----

        /// <summary>
        /// The battle: two enemies (a roll under 80 meets the punk, else the brute) and their level
        /// table, the fighters' bars and poses, the attack toggles and the guard toggles (two to pick),
        /// the feed, the win and loss outcomes (a fight costs 10 energy), the buttons and the help pop-up;
        /// its help screen and the screen that equips a tool for the fight.
        /// </summary>
        static void RegisterBattle()
        {
            Player.RegisterPrefab("BattlePanel", () => Blank.Make<BattleScreen>("BattlePanel", null, s =>
            {
                Transform t = s.transform;
                Blank.Set(s, "destroyOnClick", false);
                Battle b = s.gameObject.AddComponent<Battle>();
                // The punk has percent 80, body 8, health 30 and level 0; the brute has 120, 15,
                // 60 and level 1.
                Blank.Set(b, "Enemys", new[] { Enemy("ENEMY_PUNK", 80, 8, 30, 0), Enemy("ENEMY_BRUTE", 120, 15, 60, 1) });
                // Level(0, 20, 5, 10, (5, 10)) gives a win of 20 cash_soft and 5 inmate_rep, a
                // loss of 10 health and 5 inmate_rep, and victoryCig (5, 10).
                s.gameObject.AddComponent<BattleGroupController>().levelEnemys = new[] { Level(0, 20, 5, 10, new Vector2(5, 10)), Level(1, 50, 10, 20, new Vector2(10, 20)) };
                levelCharacter[] characters = new levelCharacter[6];
                for (int i = 0; i < characters.Length; i++)
                    characters[i] = new levelCharacter { attackImages = Poses("char" + i, "attack"), blockImages = Poses("char" + i, "block"), damageImages = Poses("char" + i, "damage"), idleImage = Pose("char" + i, "idle"), victory = Pose("char" + i, "victory"), defeat = Pose("char" + i, "defeat") };
                s.gameObject.AddComponent<BattleCharacterController>().levelCharacters = characters;
                foreach (string bar in new[] { "BodyTextChar", "HealthTextChar", "ShieldTextChar", "BodyTextEnemy", "HealthTextEnemy", "ShieldTextEnemy" })
                    Blank.Set(b, bar, Blank.Make<FillAmountCounterDisplay>(bar, t, f => Blank.Set(f, "fullCounterValue", 100)));
                foreach (string slot in new[] { "SelectToolShild", "SelectToolWeapon", "SelectToolAnabolic" })
                    Blank.Set(b, slot, Hidden(slot, t, typeof(Image)).GetComponent<Image>());
                foreach (string text in new[] { "VictoryText", "ResultText" })
                    Blank.Set(b, text, Hidden(text, t, typeof(Text)).GetComponent<Text>());
                GameObject select = Blank.Object("SelectPanel", t);
                Blank.Set(b, "SelectPanel", select);
                ToggleGroup attack = Blank.Object("groupAttack", select.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
                // Attack uses a ToggleGroup, which allows at most one zone on. Guard uses
                // ToggleCustomGroup with maxSelect 2.
                ToggleCustomGroup guard = Blank.Object("groupShield", select.transform, typeof(ToggleCustomGroup)).GetComponent<ToggleCustomGroup>();
                Blank.Set(guard, "maxSelect", 2);
                foreach (string zone in new[] { "Head", "Torso", "Groin", "Legs" })
                {
                    // Each zone gets two toggles with the same name, one under each group; only
                    // the attack toggle joins its group directly.
                    Blank.Object(zone, attack.transform, typeof(Toggle)).GetComponent<Toggle>().group = attack;
                    Toggle g = Blank.Object(zone, guard.transform, typeof(Toggle)).GetComponent<Toggle>();
                    // Every guard toggle's change calls the group's OnSelect through a persistent
                    // listener, passing that toggle as the argument.
                    g.onValueChanged.AddPersistentListener(guard, "OnSelect", g);
                }
                Blank.Set(b, "groupAttack", attack);
                Blank.Set(b, "groupShield", guard);
                Blank.Set(b, "bttnAtack", Label(Blank.Button("bttnAtack", t, b, "OnAttack"), "Attack"));
                // Continue starts inactive with an empty label.
                Button next = Label(Blank.Button("bttnContinue", t, b, "OnContinue"), "");
                next.gameObject.SetActive(false);
                Blank.Set(b, "bttnContinue", next);
                Label(Blank.Button("Exit", t, b, "CreateExiteMainMenuDialog"), "Exit");
                // Both outcomes cost 10 energy. Parameter is built directly, with the empty event
                // name that P would pass.
                Blank.Set(b, "outcomeVictory", Blank.Make<Outcome>("outcomeVictory", t, o => o.statChange.Add(new Parameter("energy", "", -10))));
                Blank.Set(b, "outcomeDefeat", Blank.Make<Outcome>("outcomeDefeat", t, o => o.statChange.Add(new Parameter("energy", "", -10))));
                foreach (string side in new[] { "battleCharacterController", "battleEnemyController" })
                {
                    BattleController fighter = Blank.Make<BattleController>(side, t, c =>
                    {
                        // new BattleBodyController[4] is four null entries, one per zone.
                        foreach (string kind in new[] { "attackImages", "blockImages", "damageImages" })
                            Blank.Set(c, kind, new BattleBodyController[4]);
                    });
                    // Of each fighter's direct children, only idleImage stays active.
                    foreach (Transform pose in fighter.transform)
                        pose.gameObject.SetActive(pose.name == "idleImage");
                    Blank.Set(b, side, fighter);
                }
                // Blank.Fill on the battle runs after every explicit field has been set.
                Blank.Fill(b, 0);

                // The battle help is built with the state name BATTLE and isStartShow set to
                // false.
                Blank.Set(Help(s, "Pick where to hit and two zones to guard, then attack.", "BATTLE"), "isStartShow", false);
            }).gameObject);

            Player.RegisterPrefab("BattleHelpPanel", () => Blank.Make<BattleHelpScreen>("BattleHelpPanel", null, h =>
            {
                // The head order follows the Enemys order, punk then brute.
                Blank.Set(h, "Heads", new[] { Head("ENEMY_PUNK"), Head("ENEMY_BRUTE") });
                Label(Blank.Button("OkButton", h.transform, h, "OnClickButton"), "Fight");
                // The battle help opens the select-tool tutorial when it closes.
                OpensTutorial(h, "TutorialScreenBattleSelectTool");
            }).gameObject);

            Player.RegisterPrefab("BattleSelectToolPanel", () => Blank.Make<BattleSelectToolScreen>("BattleSelectToolPanel", null, t =>
            {
                Blank.Set(t, "selectBttn", Label(Blank.Button("selectBttn", t.transform, t, "OnSelectTool"), "Equip"));
                Blank.Set(t, "unSelectBttn", Label(Blank.Button("unSelectBttn", t.transform, t, "OnUnSelectTool"), "Take off"));
            }).gameObject);
        }

        static BattleEnemy Enemy(string key, int percent, float body, float health, int level)
        {
            // descriptionKey appends _DESC, so ENEMY_PUNK becomes ENEMY_PUNK_DESC.
            return new BattleEnemy { nameKey = key, descriptionKey = key + "_DESC", percent = percent, body = body, health = health, Level = level, head = Head(key) };
        }

        /// <summary>A level of enemies: matches and inmate respect for a win, health and respect lost, the cigarettes a search finds.</summary>
        static levelEnemy Level(int level, float matches, float respect, float hurt, Vector2 cigarettes)
        {
            // who is level0 or level1, and it names both the table entry and its pose folder.
            string who = "level" + level;
            return new levelEnemy
            {
                name = who, victoryCig = cigarettes,
                parameterVictory = new[] { new Parameter("cash_soft", "", matches), new Parameter("inmate_rep", "", respect) },
                parameterDefeat = new[] { new Parameter("health", "", -hurt), new Parameter("inmate_rep", "", -respect) },
                attackImages = Poses(who, "attack"), blockImages = Poses(who, "block"), damageImages = Poses(who, "damage"),
                idleImage = Pose(who, "idle"), victory = Pose(who, "victory"), defeat = Pose(who, "defeat")
            };
        }

        /// <summary>
        /// Substring(6) drops the six-character ENEMY_ prefix, so ENEMY_PUNK loads
        /// Battle/Heads/punk. A key shorter than six characters throws.
        /// </summary>
        static Sprite Head(string key) { return Resources.Load<Sprite>("Battle/Heads/" + key.Substring(6).ToLower()); }

        /// <summary>
        /// Pose("level0", "idle") loads Battle/level0/idle; Resources.Load returns null when
        /// nothing is stored there.
        /// </summary>
        static Sprite Pose(string who, string pose) { return Resources.Load<Sprite>("Battle/" + who + "/" + pose); }

        /// <summary>A pose for each zone: head, torso, groin, legs.</summary>
        static Sprite[] Poses(string who, string kind)
        {
            Sprite[] poses = new Sprite[4];
            // Index i is appended to the kind, attack0 to attack3, following the zone order head,
            // torso, groin, legs.
            for (int i = 0; i < poses.Length; i++) poses[i] = Pose(who, kind + i);
            return poses;
        }

        /// <summary>An object with those components, inactive.</summary>
        internal static GameObject Hidden(string name, Transform parent, params System.Type[] components)
        {
            // The object gets all its components first and is deactivated only afterwards.
            GameObject go = Blank.Object(name, parent, components);
            go.SetActive(false);
            return go;
        }
    }
}
