/*
 * Tests the debug build panel, opened by sending CreateScreen to Screens, by clicking its buttons
 * and checking stats, cash, the illustration viewer, the completed-character flag and the quick
 * save and load pair.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BuildScreenTests
    {
        /// <summary>
        /// Opens the viewer, reads the shown sprite's name and closes it again; each call shows the
        /// next illustration.
        /// </summary>
        static string Illustration(Run run)
        {
            run.Do("click BuildPanel/StartIllustration");
            string name = GameObject.Find("IllustrationPanel/Illustration").GetComponent<Image>().sprite.name;
            run.Do("click IllustrationPanel");
            return name;
        }

        [Fact]
        public void EachButtonOfTheDebugPanelDoesWhatItSays()
        {
            using (Run run = GameTests.InGame())
            {
                PlayerInfo player = PlayerInfo.Instance;
                float cash = GameData.current.cash;
                run.Do("send Screens CreateScreen BuildPanel");
                foreach (string button in new[] { "AddCigs", "AddBody", "AddMind", "AddCharisma", "AddInmateRep", "AddGuardRep" })
                    run.Do("click BuildPanel/" + button);
                // AddCigs adds 10 to cash, and each stat button raises its stat from a fresh
                // game's 0 to 10.
                Assert.Equal(cash + 10, GameData.current.cash);
                Assert.Equal(new[] { 10f, 10f, 10f, 10f, 10f }, new[] { player.body, player.mind, player.charisma, player.inmate_rep, player.guard_rep });

                // Three calls in a row show the illustrations in turn, with the third back at the
                // first.
                Assert.Equal(new[] { "find_spoon", "fight_won", "find_spoon" }, new[] { Illustration(run), Illustration(run), Illustration(run) });

                Assert.False(GameData.current.HasCharacterCompleted(0));
                run.Do("click BuildPanel/Endgame");
                Assert.True(GameData.current.HasCharacterCompleted(0));
                run.Do("click BuildPanel/Close");
                Assert.Null(GameObject.Find("BuildPanel"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void QuickLoadPutsBackWhatQuickSaveSaved()
        {
            using (Run run = GameTests.InGame())
            {
                run.Do("send Screens CreateScreen BuildPanel\nclick BuildPanel/AddBody\nclick BuildPanel/AddCigs\nclick BuildPanel/Save");
                float cash = GameData.current.cash;
                // Everything changed after Save, the Endgame flag included, is undone by Load,
                // which also closes the panel and refreshes the stat display to body 10.
                run.Do("click BuildPanel/AddBody\nclick BuildPanel/AddGuardRep\nclick BuildPanel/AddCigs\nclick BuildPanel/Endgame\nclick BuildPanel/Load");
                Assert.Null(GameObject.Find("BuildPanel"));
                Assert.Equal(10f, PlayerInfo.Instance.body);
                Assert.Equal(0f, PlayerInfo.Instance.guard_rep);
                Assert.Equal(cash, GameData.current.cash);
                Assert.False(GameData.current.HasCharacterCompleted(0));
                Assert.Equal("10", GameTests.Text("StatPanel/BodyText"));
                Assert.Empty(run.Errors);
            }
        }
    }
}
