/*
 * Plays the game scene entered through the menu's character generation and checks the HUD, actions
 * and their outcomes, the clock and timetable, the story line and a restart from disk. The helpers
 * here are shared with the other test classes: InGame enters a fresh run, Restart reloads a run
 * from its saved files, SetTime moves the clock, and Text, Shown and Locale read the scene.
 * Expected texts come from Localization rather than literals, so the assertions follow the
 * locale's wording.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameTests
    {
        /// <summary>A run in the game scene, entered as the menu enters it.</summary>
        internal static Run InGame(int seed = 1, bool offline = true)
        {
            Run run = new Run(offline: offline, seed: seed);
            // With false the saved data is kept, which Restart relies on; the last test shows that
            // true starts over with body 0. One frame lets the scene start.
            MainMenu.Instance.CharacterGeneration(0, false);
            Player.Frame();
            return run;
        }

        /// <summary>Quits the run and enters the game again from a copy of its data folder that was never loaded, so all comes from disk.</summary>
        internal static Run Restart(Run run)
        {
            // Keep is set before Dispose so the data folder survives for copying; only files at
            // its top level are copied, not subfolders.
            run.Keep = true;
            run.Dispose();
            string copy = run.DataFolder + "-restart";
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(run.DataFolder))
                File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            // The original folder is deleted, so the new run can read nothing but the copy.
            Directory.Delete(run.DataFolder, true);
            Run again = new Run(offline: true, dataFolder: copy);
            MainMenu.Instance.CharacterGeneration(0, false);
            Player.Frame();
            return again;
        }

        internal static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

        internal static bool Shown(string path) { return GameObject.Find(path) != null; }

        internal static string Locale(string key) { return Localization.Instance.GetLocale(key); }

        /// <summary>Sets the clock as an outcome's time_set does, and lets a frame pass.</summary>
        internal static void SetTime(float minutes)
        {
            // Writes the clock's minute count directly; the frame lets the panels and actions
            // switch to the new time slot.
            WorldTime.Instance.current_time = minutes;
            Player.Frame();
        }

        [Fact]
        public void ChoosingACharacterEntersTheGameWithItsHud()
        {
            using (Run run = InGame())
            {
                // A fresh game shows 100 energy at 06:00, the talk action costing 10 energy first,
                // and no fourth action button.
                Assert.Equal("Game", Player.ActiveScene);
                Assert.Equal("100", Text("EnergyHealthPanel/EnergyText"));
                Assert.Equal("06:00", Text("TimePanel/displayTime"));
                Assert.Equal(" " + Localization.Instance.GetLocale("ACTION_TALK_INMATES"), Text("Action0/ActionText"));
                Assert.Equal(" -10", Text("Action0/EnergyIconText"));
                Assert.Null(GameObject.Find("ActionButtons/Action3"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void AnActionShowsItsOutcomeChangesStatsAndTakesItsTime()
        {
            using (Run run = InGame())
            {
                // The gym outcome replaces the action buttons, leaves 80 energy and raises body to
                // 3 with a "+3" effect, but the clock does not move while the outcome is shown.
                run.Do("click Action1");
                Assert.Equal(Localization.Instance.GetLocale("OUTCOME_GYM"), Text("EventPanel/descriptionText"));
                Assert.Null(GameObject.Find("ActionButtons"));
                Assert.Equal(80, PlayerInfo.Instance.energy);
                Assert.Equal("3", Text("StatPanel/BodyText"));
                Assert.Equal("+3", Text("StatPanel/BodyText/ParameterChangeEffect(Clone)"));
                run.Do("wait 1");
                Assert.Equal("06:00", Text("TimePanel/displayTime"));

                // Answering closes the outcome, advances the clock to 07:00 and brings the actions
                // back.
                run.Do("click Answer0\nwait 1");
                Assert.Null(GameObject.Find("EventPanel"));
                Assert.Equal("07:00", Text("TimePanel/displayTime"));
                Assert.NotNull(GameObject.Find("ActionButtons/Action1"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ARandomEventCanTakeThePlaceOfTheOutcome()
        {
            using (Run run = InGame(seed: 5))
            {
                // Because && binds tighter than ||, the loop goes on whenever a shown panel is not
                // the fight offer; the counter limits only the passes made with no panel shown.
                for (int i = 0; i < 10 && GameObject.Find("EventPanel") == null || Text("EventPanel/descriptionText") != Localization.Instance.GetLocale("EVENT_FIGHT_OFFER"); i++)
                {
                    if (GameObject.Find("EventPanel") != null) run.Do("click Answer0\nwait 1");
                    run.Do("click Action0");
                }
                Assert.Equal(" " + Localization.Instance.GetLocale("ACTION_FIGHT_REFUSE"), Text("Answer1/ActionText"));
                float rep = PlayerInfo.Instance.inmate_rep;
                run.Do("click Answer1");
                Assert.Equal(Localization.Instance.GetLocale("OUTCOME_FIGHT_REFUSE"), Text("EventPanel/descriptionText"));
                // Refusing the fight costs 3 inmate reputation.
                Assert.Equal(rep - 3, PlayerInfo.Instance.inmate_rep);
            }
        }

        [Fact]
        public void AnActionWhoseRequirementFailsIsRefused()
        {
            using (Run run = InGame())
            {
                run.Do("click Action2\nwait 1");
                // A failed requirement shows message 901 in the hint panel, opens no outcome and
                // leaves the clock at 06:00.
                Assert.Equal(Localization.Instance.GetLocale(901), Text("Screens/HintPanel/messageText"));
                Assert.Null(GameObject.Find("EventPanel"));
                Assert.Equal("06:00", Text("TimePanel/displayTime"));

                run.Do("click HintPanel");
                // With 5 energy the 10-energy talk action is refused and the energy stays
                // unchanged.
                PlayerInfo.Instance.energy = 5;
                run.Do("click Action0");
                Assert.Null(GameObject.Find("EventPanel"));
                Assert.Equal(5, PlayerInfo.Instance.energy);

                // VerifyRequireStat fails for body once the limit's stat has been set to energy.
                LimitAction limit = Object.FindObjectOfType<LimitAction>();
                limit.stat = "energy";
                Assert.False(limit.VerifyRequireStat("body"));
            }
        }

        [Fact]
        public void TimeRunsThroughTheSlotsAndTheTimetableListsThem()
        {
            using (Run run = InGame())
            {
                // At 800 the first action is laundry work, and Action3 opens the infirmary panel
                // showing 100.
                SetTime(800);
                Assert.Equal(" " + Localization.Instance.GetLocale("ACTION_WORK_LAUNDRY"), Text("Action0/ActionText"));
                run.Do("click Action3");
                Assert.Equal("100", Text("InfirmaryPanel/NumberText"));
                run.Do("click InfirmaryPanel");

                // At 1100 Action3 opens the timetable with 12 items; its forward arrow reaches the
                // night entry for going to sleep.
                SetTime(1100);
                run.Do("click Action3");
                string table = run.Show("TimeTablePanel");
                Assert.Equal(12, table.Split("TimeTableItem(Clone)").Length - 1);
                run.Do("click TimeTablePanel/forwardArrow");
                table = run.Show("TimeTablePanel");
                Assert.Contains("\"" + Localization.Instance.GetLocale("ACTION_GO_SLEEP") + "\"\n    night", table.Replace("\r", ""));

                run.Do("click TimeTablePanel");
                // Sleeping at 1790 moves the game to day 1 and brings back the morning talk
                // action.
                SetTime(1790);
                run.Do("click Action1\nclick Answer0\nwait 1");
                Assert.Equal(1, PlayerInfo.Instance.day);
                Assert.Equal(" " + Localization.Instance.GetLocale("ACTION_TALK_INMATES"), Text("Action0/ActionText"));
            }
        }

        [Fact]
        public void WorkoutsAreCountedSavedAndResetBySleep()
        {
            using (Run run = InGame())
            {
                // Each gym answer counts one workout, shown on the stat panel and saved as
                // WORKOUTS.
                run.Do("click Action1\nclick Answer0\nwait 1.5\nclick Action1\nclick Answer0\nwait 1.5");
                Assert.Equal("2", Text("StatPanel/WorkoutCounter"));
                Assert.Equal(2, SaveLoadXML.GetValue("WORKOUTS", 0));

                // Sleeping at 1400 resets the saved count to 0 before the answer; the default of
                // -1 tells a stored 0 apart from a missing key. Answering then starts day 1 at
                // 06:00.
                SetTime(1400);
                run.Do("click Action0\nwait 1.5");
                Assert.Equal(0, SaveLoadXML.GetValue("WORKOUTS", -1));
                Assert.Equal("0", Text("StatPanel/WorkoutCounter"));
                run.Do("click Answer0\nwait 1");
                Assert.Equal("06:00", Text("TimePanel/displayTime"));
                Assert.Equal(1, PlayerInfo.Instance.day);
            }
        }

        [Fact]
        public void TheStoryLineFollowsItsOutcomes()
        {
            using (Run run = InGame())
            {
                SetTime(800);
                run.Do("click Action1");
                // The library outcome appends the book's days-left line, starting at 3.
                Assert.StartsWith(Localization.Instance.GetLocale("OUTCOME_LIBRARY") + "\n\n" + Localization.Instance.GetLocale("BOOK_DAYS_LEFT") + " 3", Text("EventPanel/descriptionText"));
                run.Do("click Answer0\nwait 1");
                Assert.True(StoryManager.Instance.VerifyStory("find_spoon"));
                Assert.Equal(" " + Localization.Instance.GetLocale("ACTION_FIND_SPOON"), Text("StoryAction/ActionText"));

                // Finding the spoon ends find_spoon, starts dig_tunnel and hides the story action
                // while no spoon is held.
                run.Do("click StoryAction");
                Assert.Contains(Localization.Instance.GetLocale("ITEM_SPOON"), Text("EventPanel/descriptionText"));
                run.Do("click Answer0\nwait 1");
                Assert.False(StoryManager.Instance.VerifyStory("find_spoon"));
                Assert.True(StoryManager.Instance.VerifyStory("dig_tunnel"));
                Assert.Null(GameObject.Find("ActionButtons/StoryAction"));

                Inventory.Instance.AddTool("spoon", 1);
                // Adding the spoon directly does not redraw the panel, so the refresh is needed
                // for the story action to reappear; digging then uses up the spoon and sets tunnel
                // to 11.
                PanelManager.Instance.RefreshCurrentPanel();
                run.Do("click StoryAction\nclick Answer0\nwait 2");
                Assert.Equal(11, PlayerInfo.Instance.tunnel);
                Assert.False(Inventory.Instance.HasTool("spoon"));
            }
        }

        [Fact]
        public void AScreenThatHidesTheTopPanelShowsItAgainWhenItCloses()
        {
            using (Run run = InGame())
            {
                // Registers a prefab whose screen has isTopPanelHide set; creating it hides both
                // cash panels until a click closes it.
                Player.RegisterPrefab("Hider", () => Host.Blank.Make<ScreenBase>("Hider", null, b => Host.Blank.Set(b, "isTopPanelHide", true)).gameObject);
                ScreenManager.Instance.CreateScreen("Hider");
                Assert.Null(GameObject.Find("TopPanel/CashPanel"));
                Assert.Null(GameObject.Find("TopPanel/CashSoftPanel"));
                run.Do("click Hider");
                Assert.NotNull(GameObject.Find("TopPanel/CashPanel"));
                Assert.NotNull(GameObject.Find("TopPanel/CashSoftPanel"));
            }
        }

        [Fact]
        public void StatsAndTimeComeBackWhenTheRunContinues()
        {
            using (Run first = InGame())
            {
                // One gym answer before the restart yields body 3, energy 80 and 07:00 afterwards,
                // all read from disk.
                first.Do("click Action1\nclick Answer0\nwait 1");
                using (Run run = Restart(first))
                {
                    Assert.Equal(3, PlayerInfo.Instance.body);
                    Assert.Equal(80, PlayerInfo.Instance.energy);
                    Assert.Equal("07:00", Text("TimePanel/displayTime"));

                    // Returning to scene 0 and generating with true discards that progress,
                    // leaving body 0.
                    run.Do("scene 0");
                    MainMenu.Instance.CharacterGeneration(0, true);
                    Player.Frame();
                    Assert.Equal(0, PlayerInfo.Instance.body);
                }
            }
        }
    }
}
