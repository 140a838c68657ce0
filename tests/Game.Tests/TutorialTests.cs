/*
 * Tests for tutorial screens, each of which lifts one game element under "anchorClickObject" and
 * later puts it back. The helpers check where an element hangs: Lifted checks it is under the
 * anchor, and Back checks its normal parent and its index among its siblings. Flag checks whether
 * the saved game data has the key that marks a tutorial as shown, which also tells whether a
 * tutorial can come again. Each test starts a default in-game Run and ends by asserting that no
 * errors were logged.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Finds the object by path and returns its parent's name; if nothing matches, the null
        /// result throws and fails the test.
        /// </summary>
        static string Parent(string path) { return GameObject.Find(path).transform.parent.name; }

        /// <summary>
        /// Lifted means reparented under the object named anchorClickObject.
        /// </summary>
        static void Lifted(string element) { Assert.Equal("anchorClickObject", Parent(element)); }

        /// <summary>The element is back under its parent, at its place among its siblings.</summary>
        static void Back(string element, string parent, int index)
        {
            Assert.Equal(parent, Parent(element));
            Assert.Equal(index, GameObject.Find(element).transform.GetSiblingIndex());
        }

        /// <summary>
        /// The key is "SHOW_" plus the upper-cased name, so "TutorialScreenChance" gives
        /// "SHOW_TUTORIALSCREENCHANCE".
        /// </summary>
        internal static bool Flag(string name) { return SaveLoadXML.GetGameData().HasKey("SHOW_" + name.ToUpper()); }

        [Fact]
        public void TheFightOfferLiftsItsFirstAnswerOnceAndPutsItBack()
        {
            using (Run run = GameTests.InGame())
            {
                // The fight offer is launched directly on its GeneralEvent component, and the 0.1
                // s wait lets the tutorial open.
                GeneralEvent fight = GameObject.Find("fight_offer").GetComponent<GeneralEvent>();
                fight.Launch();
                run.Do("wait 0.1");
                Lifted("Answer0");
                Assert.True(PlayerInfo.Instance.isTutorial);
                Assert.True(Flag("TutorialScreenChance"));

                // Closing the tutorial and then clicking the answer puts it back at index 0 under
                // EventActionPanel and ends tutorial mode.
                run.Do("click Canvas/TutorialScreenChance\nclick Answer0");
                Back("Answer0", "EventActionPanel", 0);
                Assert.False(PlayerInfo.Instance.isTutorial);
                run.Do("wait 0.1");
                Assert.False(Shown("TutorialScreenChance"));

                // With its flag saved, a second launch shows no tutorial and leaves Answer0 in
                // place.
                fight.Launch();
                run.Do("wait 0.1");
                Assert.False(Shown("TutorialScreenChance"));
                Assert.Equal("EventActionPanel", Parent("Answer0"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void AnOutcomeOpensTheStateTutorialWhichChainsToTheStatPanel()
        {
            using (Run run = GameTests.InGame())
            {
                PlayerInfo.Instance.body = 20;
                // A reference to the talk action is kept so its parent can be read wherever it is
                // moved.
                Transform talk = GameObject.Find("Action0").transform;
                run.Do("click Action2\nwait 0.1");
                Assert.Equal("anchorClickObject", talk.parent.name);
                // After the outcome, the state tutorial chains on: the talk action goes back to
                // ActionButtons at index 0, and StatPanel is lifted next.
                run.Do("click Answer0\nwait 1\nclick Canvas/TutorialScreenStateUp\nclick Action0\nwait 0.1");
                Assert.Equal("ActionButtons", talk.parent.name);
                Assert.Equal(0, talk.GetSiblingIndex());
                Assert.False(Shown("TutorialScreenStateUp"));
                Lifted("StatPanel");
                Assert.True(PlayerInfo.Instance.isTutorial);

                // Tapping StatPanel puts it back under ActionPanel at index 0 and ends tutorial
                // mode.
                run.Do("click StatPanel\nwait 0.1");
                Back("StatPanel", "ActionPanel", 0);
                Assert.False(Shown("TutorialScreenStat"));
                Assert.False(PlayerInfo.Instance.isTutorial);
                Assert.Empty(run.Errors);
            }
        }

        /// <summary>
        /// Closing the timetable opens the action tutorial: by day it points at rest and may come
        /// again; in the morning at talking, and then it is done.
        /// </summary>
        [Fact]
        public void TheActionTutorialPicksTheActionOfTheTimeOfDay()
        {
            using (Run run = GameTests.InGame())
            {
                // In daytime the tutorial opened by closing the timetable points at rest, lifting
                // Action2.
                GameTests.SetTime(800);
                run.Do("click TimePanel\nclick TimeTablePanel\nwait 0.1");
                Assert.Equal(Localization.Instance.GetLocale("TUTORIAL_SCREEN_ACTION_LOW_ENERGY"), GameTests.Text("TutorialScreenTalkInmates/textBubble"));
                Assert.Equal(Localization.Instance.GetLocale("ACTION_REST"), GameTests.Text("anchorClickObject/Action2/ActionText").Trim());
                // The day version sets no flag, so it can come again.
                Assert.False(Flag("TutorialScreenTalkInmates"));
                // Resting opens the clock's tutorial.
                run.Do("click Action2\nwait 0.1");
                Lifted("TimePanel");

                run.Do("click Answer0\nwait 2");
                // The morning version points at talking and sets its flag, so after one more talk
                // the timetable no longer opens it.
                GameTests.SetTime(400);
                run.Do("click TimePanel\nclick TimeTablePanel\nwait 0.1");
                Assert.Equal("ActionPanel", Parent("TimePanel"));
                Assert.Equal(Localization.Instance.GetLocale("TUTORIAL_SCREEN_ACTION"), GameTests.Text("TutorialScreenTalkInmates/textBubble"));
                Assert.True(Flag("TutorialScreenTalkInmates"));
                run.Do("click Action0\nclick Answer0\nwait 2\nclick TimePanel\nclick TimeTablePanel\nwait 0.1");
                Assert.False(Shown("TutorialScreenTalkInmates"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheCraftingBadgeOpensTheCraftingTutorialWhichOpensTheRecipesAndTheirHint()
        {
            using (Run run = GameTests.InGame())
            {
                // With the parts of a recipe, the badge shows.
                foreach (string part in new[] { "spoon", "rope" }) Inventory.Instance.AddTool(part, 1);
                // The 2.1 s wait lets the badge show before it is clicked.
                run.Do("wait 2.1\nclick CraftingButton/Indicator\nwait 0.1");
                // The tutorial's button is placed exactly over the crafting button. The crafting
                // panel itself stays closed until that button is clicked.
                Assert.Equal(GameObject.Find("CraftingButton").transform.position, GameObject.Find("TutorialCraftScreen/bttn").transform.position);
                Assert.False(Shown("CraftingPanel"));

                run.Do("click TutorialCraftScreen/bttn\nwait 0.1");
                Assert.False(Shown("TutorialCraftScreen"));
                Assert.True(Shown("CraftingPanel"));
                // The crafting panel then opens with the hint text 706.
                Assert.Equal(Localization.Instance.GetLocale(706), GameTests.Text("HintPanel/messageText"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheCraftTutorialEndsWithTheCraftingHelp()
        {
            using (Run run = GameTests.InGame())
            {
                // Setting the find_spoon story and refreshing the panel makes the StoryAction
                // button available.
                StoryManager.Instance.SetActiveStory("find_spoon");
                PanelManager.Instance.RefreshCurrentPanel();
                run.Do("click StoryAction\nwait 0.1");
                Lifted("CraftingButton");
                // Clicking the lifted crafting button returns it under PanelManager and shows the
                // crafting help.
                run.Do("click CraftingButton\nwait 1");
                Assert.Equal("PanelManager", Parent("CraftingButton"));
                Assert.True(Shown("CraftingPanel/helpPanel"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheEnergyTutorialChangesItsTextOnTheFirstTapAndClosesOnTheSecond()
        {
            using (Run run = GameTests.InGame())
            {
                GameTests.SetTime(800);
                // The first tap on the energy tutorial switches its text to TUTORIAL_SCREEN_2a and
                // lifts EnergyHealthPanel.
                run.Do("click Action0\nwait 0.1\nclick TutorialScreenEnergy");
                Assert.Equal(Localization.Instance.GetLocale("TUTORIAL_SCREEN_2a"), GameTests.Text("TutorialScreenEnergy/text"));
                Lifted("EnergyHealthPanel");
                // The second tap closes it and puts the panel back under ActionPanel at index 1.
                run.Do("click TutorialScreenEnergy\nwait 0.1");
                Assert.False(Shown("TutorialScreenEnergy"));
                Back("EnergyHealthPanel", "ActionPanel", 1);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheBattleTutorialLiftsACopyOfTheSandWhoseTapEquipsTheRealOne()
        {
            using (Run run = GameTests.InGame())
            {
                Inventory.Instance.AddTool("sand", 1);
                // Opening the battle leaves the real sand under "organizer" and lifts a copy named
                // "sand(Clone)".
                BattleTests.Open(run);
                Assert.Equal("organizer", Parent("sand"));
                Assert.Equal("anchorClickObject", Parent("sand(Clone)"));
                Assert.True(PlayerInfo.Instance.isTutorial);

                // Tapping the copy's toolAncher closes the tutorial, ends tutorial mode, saves the
                // flag and opens the tool selection for the real sand.
                run.Do("click sand(Clone)/toolAncher\nwait 0.1");
                Assert.False(Shown("TutorialScreenBattleSelectTool"));
                Assert.True(Shown("BattleSelectToolPanel/selectBttn"));
                Assert.False(PlayerInfo.Instance.isTutorial);
                Assert.True(Flag("TutorialScreenBattleSelectTool"));
                run.Do("click BattleSelectToolPanel/selectBttn");
                Assert.True(Shown("BattlePanel/SelectToolWeapon"));
                Assert.Empty(run.Errors);
            }
        }
    }
}
