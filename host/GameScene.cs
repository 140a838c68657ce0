// The game scene (build index 2), as its scene file would hold it: the player, the clock, the day's
// time slots with their actions and outcomes, a random event, a story line, and the HUD.
using System.Collections.Generic;
using GameLogic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the game scene's object tree in code. BuildGame makes the canvas, the player, the
        /// top bar and the HUD panels, then calls Day, which creates the EventManager with one
        /// shared set of actions, the four time slots, the random fight offer and the story line.
        /// The steps after Day find Day's objects by path with GameObject.Find, so the order of
        /// calls in BuildGame matters. The four constants name the slot objects, and their strings
        /// are the same as the column labels of the timetable row in Prefabs.
        /// </summary>
        const string Morning = "morning", Daytime = "day", Evening = "evening", Night = "night";

        static void BuildGame()
        {
            // The canvas is a root object because its parent is null, and every HUD element built
            // below is placed under its transform.
            Transform canvas = Blank.Object("Canvas", null, typeof(Canvas)).transform;
            // TopPanel returns the Player, which already holds both currency panels, and those two
            // panels are handed to the PanelManager further down.
            PlayerInfo player = TopPanel(canvas);
            // The player starts with one trait, "tough". That is the same key the arm-wrestle
            // outcome's trait parameter names.
            player.traitList.Add(new Trait { name = "tough", text = "Tough", value = 0.5f });
            // The cash panel's parent is the top bar. The starter-pack button and the login button
            // are also placed on that transform.
            Transform top = player.CashPanel.transform.parent;
            Blank.Make<WorldTime>("WorldTime");
            Blank.Make<QuestManager>("QuestManager");
            // The three managers are root objects. The GUIController's changeEffect is looked up
            // under the name that Prefabs.Register gives the ParameterChangeEffect factory.
            Blank.Make<GUIController>("GUIController", null, g => Blank.Set(g, "changeEffect", Player.GetPrefab("ParameterChangeEffect")));

            // The setup builds three groups under the panel: stat texts with their change icons,
            // energy and health texts, and a clickable time label. The workout counter below reads
            // StatPanel as soon as Make returns, so it relies on this setup having run by then.
            ActionPanel actionPanel = Blank.Make<ActionPanel>("ActionPanel", canvas, a =>
            {
                GameObject stats = Blank.Object("StatPanel", a.transform);
                a.StatPanel = stats;
                a.BodyText = Blank.Label("BodyText", stats.transform, "");
                a.GuardRepText = Blank.Label("GuardRepText", stats.transform, "");
                a.InmateRepText = Blank.Label("InmateRepText", stats.transform, "");
                a.BodyChangeIcon = Icon("BodyChangeIcon", stats.transform);
                a.GuardrepChangeIcon = Icon("GuardrepChangeIcon", stats.transform);
                a.InmaterepChangeIcon = Icon("InmaterepChangeIcon", stats.transform);
                GameObject energyHealth = Blank.Object("EnergyHealthPanel", a.transform);
                a.EnergyHealthPanel = energyHealth;
                a.EnergyText = Blank.Label("EnergyText", energyHealth.transform, "");
                a.HealthText = Blank.Label("HealthText", energyHealth.transform, "");
                // Only the health text gets a GUIEffect; the other texts are plain labels.
                a.HealthText.gameObject.AddComponent<GUIEffect>();
                // The time label is a child of a Button. BuildGame later finds that button as
                // displayTime's parent and makes it open the TimeTablePanel screen.
                Button timePanel = Blank.Object("TimePanel", a.transform, typeof(Button)).GetComponent<Button>();
                a.displayTime = Blank.Label("displayTime", timePanel.transform, "");
                GameObject buttons = Blank.Object("ActionButtons", a.transform);
                Blank.Set(a, "actionButtons", buttons);
                // Six generic buttons, Action0 to Action5, and a separate StoryAction button all
                // sit under the ActionButtons object, which is stored on the panel.
                BaseActionController[] list = new BaseActionController[6];
                for (int i = 0; i < list.Length; i++) list[i] = ActionButton("Action" + i, buttons.transform);
                Blank.Set(a, "buttons", list);
                Blank.Set(a, "storyButton", ActionButton("StoryAction", buttons.transform));
            });
            // The counter is placed inside the stat panel, so StatPanel must already be set when
            // this runs.
            ActionCounter workouts = WorkoutCounter(actionPanel.StatPanel.transform);

            // The event panel gets four answer buttons, Answer0 to Answer3, inside its
            // EventActionPanel. The fight offer built in RandomEvents has two actions.
            EventPanel eventPanel = Blank.Make<EventPanel>("EventPanel", canvas, e =>
            {
                EventActionPanel answers = Blank.Make<EventActionPanel>("EventActionPanel", e.transform, p =>
                {
                    BaseActionController[] list = new BaseActionController[4];
                    for (int i = 0; i < list.Length; i++) list[i] = ActionButton("Answer" + i, p.transform);
                    Blank.Set(p, "buttons", list);
                });
                Blank.Set(e, "eventActionPanel", answers);
            });

            // The crafting panel is built before the PanelManager because the manager's setup
            // stores it.
            CraftingPanelController crafting = CraftingPanel(canvas);
            // The PanelManager collects the panels built above. BonusButtons and StarterPackButton
            // are created inside its setup, and their results go straight into its fields.
            PanelManager panels = Blank.Make<PanelManager>("PanelManager", canvas, p =>
            {
                p.ActionPanel = actionPanel;
                p.EventPanel = eventPanel;
                p.CashPanel = player.CashPanel;
                p.CashSoftPanel = player.CashSoftPanel;
                p.CraftingPanel = crafting;
                p.ParcelButton = BonusButtons(canvas);
                p.StarterPackButton = StarterPackButton(top);
            });
            // The crafting button is read back from the PanelManager after Make, because the setup
            // above does not assign it, and its click calls CallCraftingPanel.
            Blank.OnClick(panels.CraftingButton, panels, "CallCraftingPanel");
            ScreenManager screens = Blank.Make<ScreenManager>("Screens", canvas);
            // A tap on the time label's parent button asks the ScreenManager to create
            // TimeTablePanel, the same screen the timetable action opens.
            Blank.OnClick(actionPanel.displayTime.transform.parent.GetComponent<Button>(), screens, "CreateScreen", "TimeTablePanel");

            // Day receives the workout counter, so the gym action and the sleep outcome work on
            // one shared counter object.
            Day(workouts);
            // InventoryStrip looks up EventManager/Actions and the day slot, so it must run after
            // Day.
            InventoryStrip(canvas, panels);
            Services();
            Social();
            // The login controller sits on the top bar, and the Button added to its own object
            // calls its OnButtonClick.
            Blank.Make<FacebookLoginController>("FacebookLogin", top, f => Blank.OnClick(f.gameObject.AddComponent<Button>(), f, "OnButtonClick"));
            // Tutorials looks up outcomes and the fight offer by path, and it looks up the
            // Indicator badge that InventoryStrip puts on the crafting button, so it must come
            // after both Day and InventoryStrip.
            Tutorials(panels);
            Fight();
        }

        /// <summary>The evening's fight in the yard: its outcome opens the battle.</summary>
        static void Fight()
        {
            // GameObject.Find returns null when no active object matches the path, so this throws
            // unless Day has already built EventManager/Actions. The fight takes 30, the same as
            // the fight offer's accept action.
            Action fight = Act(GameObject.Find("EventManager/Actions").transform, "fight", 30);
            // The outcome is named "fight" like its action, and its OutcomeScreenOpener names
            // BattlePanel, the screen that RegisterBattle builds.
            Blank.Set(Out(fight, "fight").gameObject.AddComponent<OutcomeScreenOpener>(), "screenName", "BattlePanel");
            // The evening list already holds talk, bribe, skip, timetable and the shell game, so
            // fight is added last.
            GameObject.Find("EventManager/" + Evening).GetComponent<ActionListController>().actions.Add(fight);
        }

        /// <summary>The currency bar (TopPanel: cigarettes and matches, each "+" opening its shop) and the player who holds them.</summary>
        static PlayerInfo TopPanel(Transform canvas)
        {
            // Both currency panels are placed under TopPanel. The second CashPanel call gives an
            // explicit object name, while the first uses the helper's default name.
            Transform top = Blank.Object("TopPanel", canvas).transform;
            CashDisplayPanelController cash = CashPanel(top).AddComponent<CashDisplayPanelController>();
            CashSoftDisplayPanelController cashSoft = CashPanel(top, "CashSoftPanel").AddComponent<CashSoftDisplayPanelController>();
            // ConfigureCash accepts the soft panel only because CashSoftDisplayPanelController
            // derives from CashDisplayPanelController. Each panel gets the name of the shop prefab
            // that its plus opens, and RegisterShop registers both of those names.
            ConfigureCash(cash, "PurchasePanel");
            ConfigureCash(cashSoft, "PurchaseMatchPanel");
            // The Player is a root object, not a child of the canvas.
            return Blank.Make<PlayerInfo>("Player", null, p =>
            {
                p.CashPanel = cash;
                p.CashSoftPanel = cashSoft;
            });
        }

        static void ConfigureCash(CashDisplayPanelController panel, string purchasePanel)
        {
            // purchasePanel stores a prefab name as a string, not an object.
            Blank.Set(panel, "purchasePanel", purchasePanel);
            // The plus is a "+" label placed as a child of the panel, and only its GameObject is
            // stored.
            Blank.Set(panel, "plus", Blank.Label("Plus", panel.transform, "+").gameObject);
        }

        /// <summary>The starter-pack offer's button with its countdown, out of sight until it slides in.</summary>
        static StarterPackController StarterPackButton(Transform parent)
        {
            StarterPackController button = Blank.Make<StarterPackController>("StarterPackButton", parent);
            // The button sits 152 units along x from the top bar's origin.
            button.transform.localPosition = new Vector3(152, 0, 0);
            button.gameObject.AddComponent<Image>();
            // The Image and the Button are added here, and the click goes to the controller's
            // OnButtonClick.
            Blank.OnClick(button.gameObject.AddComponent<Button>(), button, "OnButtonClick");
            return button;
        }

        static Image Icon(string name, Transform parent)
        {
            // The icon is created inactive through Prefabs.Hidden, and its Image component is
            // returned.
            return Prefabs.Hidden(name, parent, typeof(Image)).GetComponent<Image>();
        }

        /// <summary>An action button: its text and its cost icons, hidden until drawn.</summary>
        static BaseActionController ActionButton(string name, Transform parent)
        {
            // HealthIcon is created in the setup as an object with an Image.
            BaseActionController button = Blank.Make<BaseActionController>(name, parent, b => b.HealthIcon = Blank.Object("HealthIcon", b.transform, typeof(Image)));
            // Iterating a Transform visits only its direct children. Every direct child except
            // ActionText starts inactive, and that includes the HealthIcon just made.
            foreach (Transform child in button.transform)
                if (child.name != "ActionText") child.gameObject.SetActive(false);
            return button;
        }

        /// <summary>The number of workouts since the last sleep, counted by the gym action.</summary>
        static ActionCounter WorkoutCounter(Transform parent)
        {
            // Text, display and counter share one object, and the display is pointed at the Text
            // on that same object.
            GameObject counter = Blank.Object("WorkoutCounter", parent, typeof(Text), typeof(TextCounterDisplay), typeof(ActionCounter));
            Blank.Set(counter.GetComponent<TextCounterDisplay>(), "textCounter", counter.GetComponent<Text>());
            // WORKOUTS is the counter's save key.
            Blank.Set(counter.GetComponent<ActionCounter>(), "saveKey", "WORKOUTS");
            return counter.GetComponent<ActionCounter>();
        }

        static CraftingPanelController CraftingPanel(Transform canvas)
        {
            return Blank.Make<CraftingPanelController>("CraftingPanel", canvas, c =>
            {
                // The panel gets two recipe slots. Each slot gets two ingredient rows, and every
                // row is a Toggle with an IngridientController.
                RecipeController[] recipes = new RecipeController[2];
                for (int i = 0; i < recipes.Length; i++)
                    recipes[i] = Blank.Make<RecipeController>("Recipe" + i, c.transform, r =>
                    {
                        IngridientController[] rows = new IngridientController[2];
                        for (int j = 0; j < rows.Length; j++)
                        {
                            GameObject row = Blank.Object("Ingridient" + j, r.transform, typeof(Toggle), typeof(IngridientController));
                            // Each row's controller goes through Blank.Fill before it is stored in
                            // the array.
                            Blank.Fill(row.GetComponent<IngridientController>(), 0);
                            rows[j] = row.GetComponent<IngridientController>();
                        }
                        Blank.Set(r, "ingridientControllers", rows);
                    });
                Blank.Set(c, "recipeControllers", recipes);
                // The collection initializer ingridients = { ... } calls Add on the list the
                // Recipe already holds, so that list must be non-null after construction. The
                // single recipe is a knife made from the spoon and the rope, the spoon being the
                // item the story line asks for.
                Blank.Get<List<Recipe>>(c, "recipeList").Add(new Recipe { name = "knife", ingridients = { "spoon", "rope" } });
                // ArrowButtonF passes "1" and ArrowButtonB passes "-1" to the same onArrowButton
                // handler.
                Blank.Set(c, "ArrowButtonF", Blank.Button("ArrowButtonF", c.transform, c, "onArrowButton", "1").gameObject);
                Blank.Set(c, "ArrowButtonB", Blank.Button("ArrowButtonB", c.transform, c, "onArrowButton", "-1").gameObject);
            });
        }

        // ---- the day ----

        static Parameter P(string stat, float value, string eventName = "")
        {
            // P puts the optional event name last, while Parameter's constructor takes it second.
            // For example, P("stat_bonus", 10, "inmate_rep") becomes new Parameter("stat_bonus",
            // "inmate_rep", 10), and leaving the name out passes an empty string.
            return new Parameter(stat, eventName, value);
        }

        /// <summary>An action under parent: its text key, the minutes it takes, and what it costs or gives.</summary>
        static Action Act(Transform parent, string name, float time, params statReq[] require)
        {
            // Each action is its own child object under parent and is tagged Action. Its text key
            // comes from its name, so "talk_inmates" gets ACTION_TALK_INMATES.
            Action action = Blank.Object(name, parent, typeof(Action)).GetComponent<Action>();
            action.gameObject.tag = "Action";
            action.text_id = "ACTION_" + name.ToUpper();
            // Requirements are added in the order given; an action built with none, such as the
            // library, has an empty requireStat here.
            action.requireStat.AddRange(require);
            // time is set by name through Blank.Set, unlike text_id, which is assigned directly.
            Blank.Set(action, "time", time);
            return action;
        }

        static statReq Req(string name, int value)
        {
            return new statReq { name = name, value = value };
        }

        static Outcome Out(Action action, string name, params Parameter[] changes)
        {
            // The outcome is a child of its action, so its path is the action's path plus its own
            // name, for example EventManager/Actions/gym/gym, which Tutorials relies on. Its key
            // follows the same pattern, for example OUTCOME_GYM.
            Outcome outcome = Blank.Object(name, action.transform, typeof(Outcome)).GetComponent<Outcome>();
            outcome.description_id = "OUTCOME_" + name.ToUpper();
            outcome.statChange.AddRange(changes);
            return outcome;
        }

        static GeneralEvent Slot(Transform parent, string name, float start, float end, params Action[] actions)
        {
            // A slot is one object holding both a GeneralEvent and an ActionListController. The
            // list stores references, so an action listed by two slots, such as talk or skip, is
            // one shared object.
            GeneralEvent slot = Blank.Object(name, parent, typeof(GeneralEvent), typeof(ActionListController)).GetComponent<GeneralEvent>();
            // Each slot in Day ends where the next one begins: 300 to 720, 720 to 1080, 1080 to
            // 1380, then 1380 to WorldTime.DayEnd.
            slot.eventTime = new GeneralEvent.EventTime { start = start, end = end };
            slot.GetComponent<ActionListController>().actions.AddRange(actions);
            return slot;
        }

        static void Day(ActionCounter workouts)
        {
            // EventManager is a root object with this exact name, and GameObject.Find paths
            // elsewhere begin with it.
            EventManager events = Blank.Make<EventManager>("EventManager");
            // Every action exists once under Actions, whichever slots list it.
            Transform all = Blank.Object("Actions", events.transform).transform;

            // Each cost matches its requirement: talk needs 10 energy and its outcome spends 10.
            // The gym needs 20, spends 20, adds 3 body and takes 5 health.
            Action talk = Act(all, "talk_inmates", 60, Req("energy", 10));
            Out(talk, "talk_inmates", P("energy", -10), P("inmate_rep", 5));
            Action gym = Act(all, "gym", 60, Req("energy", 20));
            Out(gym, "gym", P("energy", -20), P("body", 3), P("health", -5));
            // Each gym click adds to the shared workout counter, and the sleep outcome resets that
            // same counter.
            Blank.Set(gym.gameObject.AddComponent<AddCounterOnClick>(), "counter", workouts);
            // Arm wrestling needs 20 body and carries a LimitAction on body. Its outcome grants an
            // inmate_rep stat bonus and the tough trait the player starts with.
            Action wrestle = Act(all, "arm_wrestle", 30, Req("body", 20));
            LimitAction limit = wrestle.gameObject.AddComponent<LimitAction>();
            limit.stat = "body";
            limit.locale = 901;
            Out(wrestle, "arm_wrestle", P("stat_bonus", 10, "inmate_rep"), P("trait", 1, "tough"));

            // Laundry takes 120, twice the 60 of talk or the gym. It spends 15 energy and pays 10
            // cash_soft.
            Action laundry = Act(all, "work_laundry", 120, Req("energy", 15));
            Out(laundry, "work_laundry", P("energy", -15), P("cash_soft", 10), P("hygiene", 1));
            Action library = Act(all, "library", 60);
            // The library outcome adds 3 to the BOOK_DUE state counter and activates the
            // find_spoon story. Its text component uses BOOK_DAYS_LEFT for that same state, and
            // the sleep outcome names BOOK_DUE in a no_state parameter.
            Outcome read = Out(library, "library", P("mind", 2), P("state_value_counter", 3, "BOOK_DUE"));
            Blank.Set(read.gameObject.AddComponent<OutcomeStoryActivator>(), "storyName", "find_spoon");
            OutcomeStateKeyChangeText due = read.gameObject.AddComponent<OutcomeStateKeyChangeText>();
            Blank.Set(due, "stateName", "BOOK_DUE");
            Blank.Set(due, "changeTextKey", "BOOK_DAYS_LEFT");
            // Rest is the only action that requires "energy+"; it gives 20 energy and 1 charisma.
            Action rest = Act(all, "rest", 60, Req("energy+", 20));
            Out(rest, "rest", P("energy", 20), P("charisma", 1));
            // Infirmary, timetable, match3, the shell game and the merchant are openers: actions
            // of zero time that open a screen by prefab name.
            Action infirmary = Opener(all, "infirmary", "InfirmaryPanel");

            // The bribe needs 10 cash and its outcome spends 10. Its ChangeCashRequireAction holds
            // the same 10 along with a percent of 5, and the outcome also fires the
            // friendly_guards_bonus trigger.
            Action bribe = Act(all, "bribe_guard", 30, Req("cash", 10));
            ChangeCashRequireAction price = bribe.gameObject.AddComponent<ChangeCashRequireAction>();
            price.value = 10;
            price.percent = 5;
            Out(bribe, "bribe_guard", P("cash", -10), P("guard_rep", 5), P("trigger", 1, "friendly_guards_bonus"));
            Action skip = Act(all, "skip", 60);
            // Skip's outcome lists no stat changes.
            Out(skip, "skip");
            Action timetable = Opener(all, "timetable", "TimeTablePanel");
            Action match3 = Opener(all, "match3", "Match3");

            // Sleep takes no time of its own. Its outcome sets the clock to WorldTime.DayStart and
            // gives 50 energy and 10 health.
            Action sleep = Act(all, "go_sleep", 0);
            Outcome slept = Out(sleep, "go_sleep", P("time_set", WorldTime.DayStart), P("energy", 50), P("health", 10), P("no_state", 0, "BOOK_DUE"));
            ActionCounterReseter reset = slept.gameObject.AddComponent<ActionCounterReseter>();
            Blank.Set(reset, "counter", workouts);

            // The fight offer's RandomEventController is attached to talk, the action that both
            // the morning and the evening slots list.
            RandomEvents(events.transform, talk);
            Transform slots = events.transform;
            // GeneralEventList receives the slot GameObjects in day order, morning first. The
            // shell-game opener is made inline because only the evening slot lists it.
            events.GeneralEventList.Add(Slot(slots, Morning, 300, 720, talk, gym, wrestle).gameObject);
            events.GeneralEventList.Add(Slot(slots, Daytime, 720, 1080, laundry, library, rest, infirmary, match3).gameObject);
            events.GeneralEventList.Add(Slot(slots, Evening, 1080, 1380, talk, bribe, skip, timetable, Opener(all, "shell_game", "ThimblerigPanel")).gameObject);
            // Phone is built under EventManager itself rather than under Actions.
            events.GeneralEventList.Add(Slot(slots, Night, 1380, WorldTime.DayEnd, sleep, skip, Phone(events.transform)).gameObject);

            // continue is made by Act directly under EventManager. Its Action tag and its derived
            // key are then replaced with Untagged and CONTINUE, so it is neither tagged nor keyed
            // like the slot actions.
            Action continueAction = Act(events.transform, "continue", 0);
            continueAction.gameObject.tag = "Untagged";
            continueAction.text_id = "CONTINUE";
            continueAction.color = Action.ActionColor.Accept;
            events.continue_action = continueAction;

            // Stories builds the StoryManager, whose story names match the storyName strings set
            // on the library and find_spoon outcomes.
            Stories();
        }

        /// <summary>An action that opens a screen.</summary>
        static Action Opener(Transform parent, string name, string screen, string type = "screen")
        {
            // Openers always take 0 time. The type defaults to "screen", and the merchant passes
            // "merchant".
            Action action = Act(parent, name, 0);
            action.type = type;
            Blank.Set(action.gameObject.AddComponent<ActionScreenOpener>(), "screenName", screen);
            return action;
        }

        /// <summary>Random events: talking to the inmates may lead to a fight offer.</summary>
        static void RandomEvents(Transform events, Action talk)
        {
            // The event's path is EventManager/Random_Events/character0/fight_offer, which
            // Tutorials finds so it can attach the chance tutorial.
            Transform random = Blank.Object("Random_Events", events).transform;
            Transform character = Blank.Object("character0", random).transform;
            GeneralEvent fight = Blank.Object("fight_offer", character, typeof(GeneralEvent), typeof(ActionListController)).GetComponent<GeneralEvent>();
            fight.description_id = "EVENT_FIGHT_OFFER";
            // baseChance is set as a float, 30f. The answers are children of the event object
            // itself.
            Blank.Set(fight, "baseChance", 30f);
            Transform answers = fight.transform;
            Action accept = Act(answers, "fight_accept", 30);
            accept.color = Action.ActionColor.Accept;
            // Accept has two outcomes, fight_won, which carries an illustration, and fight_lost.
            // Refuse has a single outcome that costs 3 inmate_rep.
            Illustrated(Out(accept, "fight_won", P("body", 1), P("inmate_rep", 10)), "Illustrations/fight_won");
            Out(accept, "fight_lost", P("health", -20), P("guard_rep", -5));
            Action refuse = Act(answers, "fight_refuse", 0);
            refuse.color = Action.ActionColor.Refuse;
            Out(refuse, "fight_refuse", P("inmate_rep", -3));
            // accept is added before refuse, so it is the event's first answer.
            fight.GetComponent<ActionListController>().actions.AddRange(new[] { accept, refuse });
            RandomEventController controller = talk.gameObject.AddComponent<RandomEventController>();
            controller.randomEventList.Add(fight);
        }

        /// <summary>A story line: after the library, find a spoon; with a spoon, dig.</summary>
        static void Stories()
        {
            // StoryManager is a root object. Its storyActions transform must exist as soon as Make
            // returns, because the story actions are parented to it.
            StoryManager stories = Blank.Make<StoryManager>("StoryManager");
            Transform parent = stories.storyActions.transform;
            Action find = Act(parent, "find_spoon", 30);
            // Story actions get the StoryAction tag in place of Act's Action tag.
            find.gameObject.tag = "StoryAction";
            Outcome found = Out(find, "find_spoon", P("tunnel", 1));
            Illustrated(found, "Illustrations/find_spoon");
            // Finding the spoon activates dig_tunnel. The OutcomeNotItemChangeText on the same
            // outcome gets the YOU_NEED header and the spoon item.
            Blank.Set(found.gameObject.AddComponent<OutcomeStoryActivator>(), "storyName", "dig_tunnel");
            OutcomeNotItemChangeText needs = found.gameObject.AddComponent<OutcomeNotItemChangeText>();
            Blank.Set(needs, "headerTextKey", "YOU_NEED");
            Blank.Set(needs, "items", new[] { "spoon" });
            Action dig = Act(parent, "dig_tunnel", 120);
            dig.gameObject.tag = "StoryAction";
            // Digging also requires item_oneof spoon through a RequireStatAction. Its outcome adds
            // 10 tunnel and names spoon in a no_item parameter.
            dig.gameObject.AddComponent<RequireStatAction>().requirements.Add(P("item_oneof", 0, "spoon"));
            Out(dig, "dig_tunnel", P("tunnel", 10), P("no_item", 1, "spoon"));
            // The Story names must equal the storyName strings on the outcomes: find_spoon comes
            // from the library and dig_tunnel from find_spoon.
            List<Story> list = Blank.Get<List<Story>>(stories, "stories");
            list.Add(new Story { name = "find_spoon", action = find });
            list.Add(new Story { name = "dig_tunnel", action = dig });
        }

        /// <summary>An outcome that shows an illustration when it happens.</summary>
        static void Illustrated(Outcome outcome, string illustration)
        {
            // The illustration path, for example Illustrations/fight_won, is stored on an
            // IllustrationLoader added to the outcome's own object.
            Blank.Set(outcome.gameObject.AddComponent<IllustrationLoader>(), "illustration", illustration);
        }

        // ---- the daily bonus and the parcel ----

        /// <summary>The HUD's daily-bonus button and parcel button (returned for the PanelManager); the time server setting.</summary>
        static ParcelController BonusButtons(Transform canvas)
        {
            // The time server comes from the GAME_NTP_SERVER environment variable, read once when
            // the scene is built. If the variable is unset, GetEnvironmentVariable returns null
            // and that null is what CheckTime.server holds.
            CheckTime.server = System.Environment.GetEnvironmentVariable("GAME_NTP_SERVER");
            // The daily button is one object with an image, an animator, a button and its
            // controller, and the click goes to the controller's OnButtonClick.
            GameObject daily = Blank.Object("DailyBonusButton", canvas, typeof(Image), typeof(Animator), typeof(Button), typeof(DailyDayBonusController));
            Blank.OnClick(daily.GetComponent<Button>(), daily.GetComponent<DailyDayBonusController>(), "OnButtonClick");
            return Blank.Make<ParcelController>("ParcelButton", canvas, p =>
            {
                p.gameObject.AddComponent<Image>();
                Blank.OnClick(p.gameObject.AddComponent<Button>(), p, "OnButtonClick");
                // The parcel button has an idle label and an active label, and both are stored on
                // the controller.
                Blank.Set(p, "ParcelButtonText", Blank.Label("ParcelButtonText", p.transform, "Parcel").gameObject);
                Blank.Set(p, "ParcelButtonTextActive", Blank.Label("ParcelButtonTextActive", p.transform, "Parcel is here!").gameObject);
            });
        }

        // ---- the inventory strip, the badges and the merchant ----

        /// <summary>
        /// The strip of tools, which InventoryButton slides between its hidden and shown anchors
        /// (a blocker behind it closes it), its scroll buttons, and the badges of new tools and new
        /// recipes; the merchant on the daytime slot.
        /// </summary>
        static void InventoryStrip(Transform canvas, PanelManager panels)
        {
            // The two anchors are 300 units apart on y. The strip starts at the hidden one, -600,
            // and PanelElementMover moves it between -600 and the shown one at -300.
            Transform shown = Blank.Object("InventoryShown", canvas).transform;
            shown.localPosition = new Vector3(0, -300, 0);
            Transform hidden = Blank.Object("InventoryHidden", canvas).transform;
            hidden.localPosition = new Vector3(0, -600, 0);
            // The blocker starts inactive. Clicking it calls the same ChangeShow as the inventory
            // button, so either one closes the strip.
            GameObject blocker = Prefabs.Hidden("PanelBlocker", canvas, typeof(Button));
            Blank.Make<Inventory>("Inventory", canvas, i =>
            {
                i.transform.localPosition = hidden.localPosition;
                ScrollRect scroll = Blank.Object("ScrollView", i.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
                // organizer is both the scroll view's content and a DragObject.
                i.organizer = Blank.Object("organizer", scroll.transform).GetComponent<RectTransform>();
                i.organizer.gameObject.AddComponent<DragObject>();
                scroll.content = i.organizer;
                Blank.Set(i, "holderPrefab", Player.GetPrefab("ToolHolder").GetComponent<ToolHolder>());
                foreach (string side in new[] { "ScrollLeft", "ScrollRight" })
                {
                    InventoryScrollButtonResponder scroller = Blank.Object(side, i.transform, typeof(Button), typeof(InventoryScrollButtonResponder)).GetComponent<InventoryScrollButtonResponder>();
                    Blank.Set(scroller, "scrollRect", scroll);
                    // fillSpeed is -1 for ScrollLeft and 1 for ScrollRight, and both buttons call
                    // OnPress.
                    Blank.Set(scroller, "fillSpeed", side == "ScrollLeft" ? -1f : 1f);
                    Blank.OnClick(scroller.GetComponent<Button>(), scroller, "OnPress");
                }
                PanelElementMover mover = i.gameObject.AddComponent<PanelElementMover>();
                Blank.Set(mover, "availableAnchor", shown);
                Blank.Set(mover, "unavailableAnchor", hidden);
                // ButtonBlocked is the inventory button itself. The remaining mover fields go
                // through Blank.Fill after these explicit sets.
                Blank.Set(mover, "ButtonBlocked", panels.InventoryButton);
                mover.PanelBlocker = blocker;
                Blank.Fill(mover, 0);
                Blank.OnClick(blocker.GetComponent<Button>(), mover, "ChangeShow");
                Blank.OnClick(panels.InventoryButton, mover, "ChangeShow");
            });
            // The inventory button gets a second listener after ChangeShow, which resets the
            // new-items badge's counter. Badge adds that IndicatorShowNewItems to the button's own
            // object.
            Blank.OnClick(panels.InventoryButton, Badge<IndicatorShowNewItems>(panels.InventoryButton), "ResetCounter");
            // This badge creates the Indicator child under the crafting button, which Tutorials
            // finds later.
            Badge<IndicatorShowNewTools>(panels.CraftingButton);

            // The merchant opener has type "merchant" and is added to the day slot after Day's
            // five actions.
            Action merchant = Opener(GameObject.Find("EventManager/Actions").transform, "merchant", "MerchantPanel", "merchant");
            GameObject.Find("EventManager/" + Daytime).GetComponent<ActionListController>().actions.Add(merchant);
        }

        /// <summary>A badge on the button: hidden, with the number it counts.</summary>
        static T Badge<T>(Button button) where T : IndicatorShowNewTools
        {
            // The constraint lets one helper build IndicatorShowNewTools or any type derived from
            // it, such as IndicatorShowNewItems. The badge is an inactive child named Indicator
            // with a Number label, stored in the CraftingIndicator and CraftingNumber fields.
            GameObject badge = Prefabs.Hidden("Indicator", button.transform);
            T indicator = button.gameObject.AddComponent<T>();
            Blank.Set(indicator, "CraftingIndicator", badge);
            Blank.Set(indicator, "CraftingNumber", Blank.Label("Number", badge.transform, ""));
            return indicator;
        }

        // ---- the tutorials ----

        /// <summary>
        /// Where the first run's tutorials open: the fight offer (its first answer), outcomes of
        /// the day's actions, the event panel's closing (the story action, once a story is on),
        /// and a tap on the crafting button's badge.
        /// </summary>
        static void Tutorials(PanelManager panels)
        {
            // GameObject.Find matches only active objects by the names that Act, Out and
            // RandomEvents gave. If any path is missing, Find returns null and AddComponent
            // throws.
            GameObject.Find("EventManager/Random_Events/character0/fight_offer").AddComponent<GeneralEventTutorialOpener>().screenName = "TutorialScreenChance";
            // The array holds pairs: an outcome path followed by the tutorial screen it opens. The
            // loop steps by two, so the array must have an even length.
            string[] outcomes =
            {
                "EventManager/Actions/arm_wrestle/arm_wrestle", "TutorialScreenStateUp",
                "EventManager/Actions/work_laundry/work_laundry", "TutorialScreenEnergy",
                "StoryManager/storyActions/find_spoon/find_spoon", "TutorialScreenCraft",
                "EventManager/Actions/rest/rest", "TutorialScreenTime",
                "EventManager/Actions/bribe_guard/bribe_guard", "TutorialScreenSkip",
                "EventManager/Actions/skip/skip", "TutorialScreenTimeHelp",
            };
            for (int i = 0; i < outcomes.Length; i += 2)
                Blank.Set(GameObject.Find(outcomes[i]).AddComponent<OutcomeTutorialScreenOpener>(), "screenName", outcomes[i + 1]);
            // The crafting help, which the crafting tutorial shows when it closes.
            Prefabs.Help(panels.CraftingPanel, "Pick a recipe; with all its parts, craft it.", null);
            // The story tutorial opens through an opener on the event panel's object that is tied
            // to its disabling, with isNotBlock set to true.
            OnDisableTutorialScreenOpener story = panels.EventPanel.gameObject.AddComponent<OnDisableTutorialScreenOpener>();
            Blank.Set(story, "screenName", "TutorialScreenStory");
            Blank.Set(story, "isNotBlock", true);
            // transform.Find looks only at direct children, so the badge must be a child named
            // Indicator directly under the crafting button, which is how Badge makes it.
            GameObject badge = panels.CraftingButton.transform.Find("Indicator").gameObject;
            Blank.Set(badge.AddComponent<OnClickTutorialOpener>(), "screenName", "TutorialCraftScreen");
        }
    }
}
