/*
 * Drives the fight screen end to end through scripted clicks and waits in a Run, then checks
 * on-screen texts, component state and the Battle's private enemy health. Open sets the player's
 * body and health, moves the clock, starts the fight action and dismisses its help panel. Arm then
 * equips tools and picks the targets, and FightToTheEnd presses attack until the battle completes.
 * Tests that need a particular enemy or outcome pass a fixed seed to InGame, because both the
 * enemy and the rounds come from the game's random numbers. Most tests end by asserting that the
 * run logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>The evening's fight opened and its help screen closed, the player with that body and health.</summary>
        internal static Battle Open(Run run, float body = 20, float health = 100)
        {
            // The stats are written before the fight opens, so both health counters start from
            // these values when the panel appears.
            PlayerInfo.Instance.body = body;
            PlayerInfo.Instance.health = health;
            // With the clock at 1100, clicking Action5 opens the battle together with its help
            // panel, as the first test below checks step by step.
            GameTests.SetTime(1100);
            // The one-second wait after OK lets the help close and the inventory move into place
            // before the caller inspects the screen.
            run.Do("click Action5\nclick BattleHelpPanel/OkButton\nwait 1");
            // The Battle is looked up on the live panel, so callers read the same instance that
            // later clicks drive.
            return GameObject.Find("Screens/BattlePanel").GetComponent<Battle>();
        }

        /// <summary>Hits the head and guards head and torso, with the given tools equipped.</summary>
        static void Arm(Run run, params string[] tools)
        {
            // Each tool must already be in the inventory; it is picked in the organizer and
            // confirmed with the selection panel's button.
            foreach (string tool in tools)
                run.Do("click organizer/" + tool + "/toolAncher/Tool\nclick BattleSelectToolPanel/selectBttn");
            // One attack and two guards are chosen, which is the most a round accepts; a third
            // guard is refused, as the round test shows.
            run.Do("click groupAttack/Head\nclick groupShield/Head\nclick groupShield/Torso");
        }

        static void FightToTheEnd(Run run, Battle battle)
        {
            // Each press is followed by a 12-second wait so a round can play out; the cap of 30
            // presses stops a stalled fight from looping, and the assert then fails.
            for (int round = 0; round < 30 && !battle.IsComplete; round++)
                run.Do("click bttnAtack\nwait 12");
            Assert.True(battle.IsComplete);
        }

        static float EnemyHealth(Battle battle)
        {
            // enemyHealth is a private instance field, so it is read by reflection; if the field
            // is renamed, GetField returns null and this line throws instead of returning a wrong
            // number.
            return (float)typeof(Battle).GetField("enemyHealth", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(battle);
        }

        [Fact]
        public void TheFightActionOpensTheBattleWithItsEnemyAndClosingTheHelpOpensTheInventory()
        {
            // Seed 3 makes the roll pick the brute, so his name, description, a match reward of 50
            // and starting health of 60 can be expected below.
            using (Run run = GameTests.InGame(seed: 3))
            {
                GameTests.SetTime(1100);
                run.Do("click Action5");
                Assert.Equal(Locale("ENEMY_BRUTE"), GameTests.Text("BattleHelpPanel/EnemyText"));
                Assert.Equal(Locale("ENEMY_BRUTE_DESC"), GameTests.Text("BattleHelpPanel/HelpText"));
                Assert.Equal("50", GameTests.Text("BattleHelpPanel/MatchNumberText"));
                Assert.Equal(Locale("ENEMY_BRUTE"), GameTests.Text("BattlePanel/EnemyNameText"));

                // Closing the help moves the inventory to the InventoryShown marker's position and
                // fills both counters: the player's 100 and the brute's 60.
                run.Do("click BattleHelpPanel/OkButton\nwait 1");
                Assert.False(Shown("BattleHelpPanel"));
                Assert.Equal(GameObject.Find("InventoryShown").transform.localPosition, Inventory.Instance.transform.localPosition);
                Assert.Equal("100", GameTests.Text("HealthTextChar/textCounter"));
                Assert.Equal("60", GameTests.Text("HealthTextEnemy/textCounter"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheToolScreenEquipsAndTakesOffAWeaponAShieldAndAnAnabolic()
        {
            using (Run run = GameTests.InGame())
            {
                // The tools are added before Open so the organizer already lists them when the
                // fight starts.
                foreach (string tool in new[] { "knife", "tray", "bandage" }) Inventory.Instance.AddTool(tool, 1);
                Open(run, body: 20, health: 50);
                // Each row holds the tool, the battle-panel slot that shows its sprite, the
                // counter it changes, that counter once equipped and after taking it off; with
                // body 20 and health 50 the knife lifts body to 30, the tray's shield counter
                // reads 55 then 50, the bandage lifts health to 70.
                string[,] cases = { { "knife", "SelectToolWeapon", "BodyTextChar", "30", "20" }, { "tray", "SelectToolShild", "ShieldTextChar", "55", "50" }, { "bandage", "SelectToolAnabolic", "HealthTextChar", "70", "50" } };
                for (int i = 0; i < cases.GetLength(0); i++)
                {
                    string tool = "organizer/" + cases[i, 0] + "/toolAncher/Tool";
                    run.Do("click " + tool);
                    // A tool not yet equipped offers only the select button.
                    Assert.True(Shown("BattleSelectToolPanel/selectBttn"));
                    Assert.False(Shown("BattleSelectToolPanel/unSelectBttn"));
                    // The 1.5-second wait lets the counter reach its new value before it is read.
                    run.Do("click BattleSelectToolPanel/selectBttn\nwait 1.5");
                    Assert.Equal(GameObject.Find(tool).GetComponent<DefaultTool>().invSprite, GameObject.Find("BattlePanel/" + cases[i, 1]).GetComponent<Image>().sprite);
                    Assert.Equal(cases[i, 3], GameTests.Text(cases[i, 2] + "/textCounter"));

                    // Clicking an equipped tool again offers only the unselect button, and taking
                    // it off hides its slot and restores the counter.
                    run.Do("click " + tool);
                    Assert.False(Shown("BattleSelectToolPanel/selectBttn"));
                    run.Do("click BattleSelectToolPanel/unSelectBttn\nwait 1.5");
                    Assert.False(Shown("BattlePanel/" + cases[i, 1]));
                    Assert.Equal(cases[i, 4], GameTests.Text(cases[i, 2] + "/textCounter"));
                }
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ARoundNeedsAnAttackAndTwoGuardsAndTheRoundsEndWithAWinner()
        {
            using (Run run = GameTests.InGame(seed: 3))
            {
                // Default stats, body 20 and health 100, against the brute chosen by seed 3.
                Battle battle = Open(run);
                // Attacking with no target chosen starts no round and shows a hint instead.
                run.Do("click bttnAtack");
                Assert.Equal(Locale("BATTLE_TOGGLE_NOT_SELECT"), GameTests.Text("Canvas/HintPanel/messageText"));
                run.Do("click HintPanel");
                Arm(run);
                // Arm already set two guards, so a third is refused: a hint appears and the Legs
                // toggle stays off.
                run.Do("click groupShield/Legs");
                Assert.Equal(Locale("BATTLE_TOGGLE_MAX_HELP"), GameTests.Text("Screens/HintPanel/messageText"));
                Assert.False(GameObject.Find("groupShield/Legs").GetComponent<Toggle>().isOn);
                run.Do("click HintPanel\nclick bttnAtack\nwait 12");
                // A finished round writes four feed lines; the first ends with the head target,
                // the one Arm attacks.
                string[] feed = GameTests.Text("BattlePanel/FeedbeackText").Split('\n');
                Assert.Equal(4, feed.Length);
                Assert.EndsWith(Locale("BATTLE_TARGET_HEAD"), feed[0]);
                // The numbers drain to the new health.
                Assert.Equal(EnemyHealth(battle).ToString(), GameTests.Text("HealthTextEnemy/textCounter"));
                // After the 12-second wait both counters have caught up with the real values, and
                // both sides have lost health.
                Assert.Equal(PlayerInfo.Instance.health.ToString(), GameTests.Text("HealthTextChar/textCounter"));
                Assert.True(EnemyHealth(battle) < 60 && PlayerInfo.Instance.health < 100);

                FightToTheEnd(run, battle);
                // The three-second wait lets the end-of-fight poses and the victory text appear.
                run.Do("wait 3");
                Assert.True(battle.IsVictory);
                Assert.Equal(Locale("BATTLE_ENEMY_VICTORY"), GameTests.Text("BattlePanel/VictoryText"));
                Assert.True(Shown("battleCharacterController/victory"));
                Assert.True(Shown("battleEnemyController/defeat"));
                // Once the battle is over the attack button is hidden.
                Assert.False(Shown("BattlePanel/bttnAtack"));
                Assert.Empty(run.Errors);
            }
        }
            [Fact]
        public void AWinsSearchFindsCigarettesAndClosingAppliesTheWinUsesUpTheItemsAndSaves()
        {
            using (Run run = GameTests.InGame(seed: 3))
            {
                // All three tools are given and equipped so the win can be seen to use them up.
                foreach (string tool in new[] { "knife", "tray", "bandage" }) Inventory.Instance.AddTool(tool, 1);
                // Cash and cash_soft are kept so the rewards can be checked as differences after
                // closing.
                float cash = GameData.current.cash, matches = GameData.current.cash_soft;
                Battle battle = Open(run, body: 20, health: 60);
                Arm(run, "knife", "tray", "bandage");
                FightToTheEnd(run, battle);
                Assert.True(battle.IsVictory);
                Assert.Equal(Locale("BATTLE_SEARCH"), GameTests.Text("bttnContinue/Text"));
                // The result text already shows the 50-match reward before the search.
                Assert.Contains(Locale("BATTLE_CASH_SOFT") + " <color=#147832>+50", GameTests.Text("BattlePanel/ResultText"));

                // The first Continue press searches the enemy; the number found is read from the
                // feed between "> " and the next "<".
                run.Do("click bttnContinue");
                // The brute's level hides 10 to 19 cigarettes.
                int found = int.Parse(System.Text.RegularExpressions.Regex.Match(GameTests.Text("BattlePanel/FeedbeackText"), @"> (\d+)<").Groups[1].Value);
                Assert.InRange(found, 10, 19);
                // After the search the button text changes, and the next press closes the fight.
                Assert.Equal(Localization.Instance.GetLocale(32), GameTests.Text("bttnContinue/Text"));
                // Health is read before closing because the infirmary check below depends on how
                // much the fight left.
                float health = PlayerInfo.Instance.health;
                run.Do("click bttnContinue\nwait 1");
                Assert.False(Shown("BattlePanel"));
                // Only closing the panel applies the win: found cigarettes go to cash, 50 to
                // cash_soft, respect becomes 10, energy 90, all three tools are used up and the
                // victory flag is saved.
                Assert.Equal(cash + found, GameData.current.cash);
                Assert.Equal(matches + 50, GameData.current.cash_soft);
                Assert.Equal(10, PlayerInfo.Instance.inmate_rep);
                Assert.Equal(90, PlayerInfo.Instance.energy);
                Assert.False(Inventory.Instance.HasTool("knife") || Inventory.Instance.HasTool("tray") || Inventory.Instance.HasTool("bandage"));
                Assert.True(SaveLoadXML.GetValue<bool>("BATTLE_VICTORY"));
                // The infirmary trigger is expected only when health is below 80, so the expected
                // value follows whatever the fight left.
                Assert.Equal(health < 80 ? 1f : 0f, PlayerInfo.Instance.CheckTrigger("infirmary", true));
                Assert.False(Shown("PanelBlocker"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheExitDialogAsksFirstAndLeavingCostsHealthAndBringsTheDefeat()
        {
            using (Run run = GameTests.InGame(seed: 3))
            {
                // The knife is given and equipped so the defeat can be seen to keep it.
                Inventory.Instance.AddTool("knife", 1);
                Open(run);
                Arm(run, "knife");
                run.Do("click BattlePanel/Exit");
                Assert.Equal(Locale("BATTLE_EXIT"), GameTests.Text("HintPanel/titleText"));
                // Answering No leaves the fight open and costs no health.
                run.Do("click HintPanel/answerButtons/No");
                Assert.True(Shown("Screens/BattlePanel"));
                Assert.Equal(100, PlayerInfo.Instance.health);

                // Yes closes the fight; the one-second wait lets the defeat be applied.
                run.Do("click BattlePanel/Exit\nclick HintPanel/answerButtons/Yes\nwait 1");
                Assert.False(Shown("BattlePanel"));
                // The brute's defeat: 20 more health (none left), 10 respect; the knife is kept.
                Assert.Equal(0, PlayerInfo.Instance.health);
                Assert.Equal(-10, PlayerInfo.Instance.inmate_rep);
                Assert.Equal(90, PlayerInfo.Instance.energy);
                Assert.True(Inventory.Instance.HasTool("knife"));
                // The default passed is true, so a false result shows the flag was written as
                // false and not merely absent.
                Assert.False(SaveLoadXML.GetValue<bool>("BATTLE_VICTORY", true));
                // With no health left the infirmary trigger is set.
                Assert.Equal(1f, PlayerInfo.Instance.CheckTrigger("infirmary", true));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheHelpPopUpShowsOnceUntilTheTutorialIsDoneAndOnItsButton()
        {
            using (Run run = GameTests.InGame())
            {
                // With the tutorial done, the help pop-up does not appear on opening.
                GameData.current.isTutorialCompleted = true;
                Open(run);
                Assert.False(Shown("BattlePanel/helpPanel"));
                // Leaving with Yes closes this battle so Open can start another in the same run.
                run.Do("click BattlePanel/Exit\nclick HintPanel/answerButtons/Yes\nwait 1");

                GameData.current.isTutorialCompleted = false;
                Open(run);
                // With the tutorial not done, the pop-up appears on the first opening and a click
                // hides it.
                Assert.True(Shown("BattlePanel/helpPanel"));
                run.Do("wait 1\nclick BattlePanel/helpPanel");
                Assert.False(Shown("BattlePanel/helpPanel"));
                run.Do("click BattlePanel/Exit\nclick HintPanel/answerButtons/Yes\nwait 1");

                // A later opening in the same run, tutorial still not done, does not show it
                // again; only the help button brings it back.
                Open(run);
                Assert.False(Shown("BattlePanel/helpPanel"));
                run.Do("click BattlePanel/helpBttn");
                Assert.True(Shown("BattlePanel/helpPanel"));
                Assert.Empty(run.Errors);
            }
        }
            /// <summary>
            /// True when the line equals any of the four localized variants prefix1 to prefix4,
            /// which tells a guard message apart from a hit.
            /// </summary>
            static bool Phrase(string line, string prefix) { return Enumerable.Range(1, 4).Any(i => line == Locale(prefix + i)); }

        [Fact]
        public void DamageFollowsBodyWeaponShieldAndGuard()
        {
            using (Run run = GameTests.InGame(seed: 3))
            {
                Inventory.Instance.AddTool("knife", 1);
                Inventory.Instance.AddTool("tray", 1);
                // Body 0 makes the player's blow the knife's damage alone, so the expected losses
                // below are fixed numbers.
                Battle battle = Open(run, body: 0);
                Assert.Equal(Locale("ENEMY_BRUTE"), GameTests.Text("BattlePanel/EnemyNameText"));
                Arm(run, "knife", "tray");
                HashSet<string> seen = new HashSet<string>();
                for (int round = 0; round < 30; round++)
                {
                    // Both healths are taken before each round so every round's loss is checked on
                    // its own.
                    float enemy = EnemyHealth(battle), health = PlayerInfo.Instance.health;
                    run.Do("click bttnAtack\nwait 12");
                    // The round that ends the fight is left unchecked.
                    if (battle.IsComplete) break;
                    string[] feed = GameTests.Text("BattlePanel/FeedbeackText").Split('\n');
                    bool enemyGuards = Phrase(feed[1], "BATTLE_ENEMY_BLOCK_"), playerGuards = Phrase(feed[3], "BATTLE_CHARACTER_BLOCK_");
                    // Body 0 and the knife's 10, halved against a guard; the brute's 15, halved (rounded up) and less the tray's 5.
                    Assert.Equal(enemy - (enemyGuards ? 5 : 10), EnemyHealth(battle));
                    // Worked: a guarded blow costs 8 - 5 = 3; an unguarded one costs the full 15.
                    Assert.Equal(health - (playerGuards ? 8 - 5 : 15), PlayerInfo.Instance.health);
                    seen.Add("enemy " + enemyGuards);
                    seen.Add("player " + playerGuards);
                }
                // Four entries mean guarded and unguarded rounds occurred for both sides, so every
                // branch of both sums was exercised.
                Assert.Equal(4, seen.Count);
            }
        }

        [Fact]
        public void TheEnemyIsTheFirstWhosePercentIsAboveTheRoll()
        {
            using (Run run = GameTests.InGame())
            {
                HashSet<string> met = new HashSet<string>();
                // Each seed is set twice: once to compute the expected roll here, then again so
                // the screen draws the same number.
                for (int seed = 0; seed < 8; seed++)
                {
                    Random.InitState(seed);
                    // An integer roll from 0 to 119 below 80 picks the punk, otherwise the brute.
                    string expected = Locale(Random.Range(0, 120) < 80 ? "ENEMY_PUNK" : "ENEMY_BRUTE");
                    Random.InitState(seed);
                    // The screen is created directly, without Open, so no clock or action is
                    // involved; the name is read after Player.Frame.
                    GameObject panel = ScreenManager.Instance.CreateScreen("BattlePanel");
                    Player.Frame();
                    Assert.Equal(expected, GameTests.Text("BattlePanel/EnemyNameText"));
                    met.Add(expected);
                    // Both panels are destroyed at once so the next seed's Find calls reach only
                    // the new screen.
                    Object.DestroyImmediate(GameObject.Find("BattleHelpPanel"));
                    Object.DestroyImmediate(panel);
                }
                // Eight seeds are enough to meet both enemies, covering both branches of the roll.
                Assert.Equal(2, met.Count);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void AFighterPlaysWithNothingQueuedAndAfterTheEndLeavesTheOldPose()
        {
            using (Run run = GameTests.InGame(seed: 1))
            {
                // Seed 1 gives the punk, and body 200 ends the fight in a single blow.
                Battle battle = Open(run, body: 200);
                // A Play message with nothing queued leaves the idle image showing.
                run.Do("send battleEnemyController Play");
                Assert.True(Shown("battleEnemyController/idleImage"));
                Arm(run);
                FightToTheEnd(run, battle);
                // After the end, Play on the player's fighter must not bring back the victory
                // pose, checked at once and again three seconds later.
                run.Do("wait 3\nsend battleCharacterController Play");
                Assert.False(Shown("battleCharacterController/victory"));
                run.Do("wait 3");
                Assert.False(Shown("battleCharacterController/victory"));
            }
        }

        [Fact]
        public void AGuardedBlowNeverHeals()
        {
            using (Run run = GameTests.InGame(seed: 1))
            {
                // Against the punk with body 0, the tray's reduction can be larger than a guarded
                // blow, yet health must never go up.
                Inventory.Instance.AddTool("tray", 1);
                Open(run, body: 0);
                Assert.Equal(Locale("ENEMY_PUNK"), GameTests.Text("BattlePanel/EnemyNameText"));
                Arm(run, "tray");
                for (int round = 0; round < 8; round++)
                {
                    float health = PlayerInfo.Instance.health;
                    run.Do("click bttnAtack\nwait 12");
                    Assert.True(PlayerInfo.Instance.health <= health);
                }
            }
        }

        [Fact]
        public void ARoundWhereOneSideOrNeitherSideLosesAnythingStillEndsTheBattle()
        {
            using (Run run = GameTests.InGame(seed: 3))
            {
                // No body to hit with and no health to lose: neither bar moves, and the player loses.
                Battle battle = Open(run, body: 0, health: 0);
                Arm(run);
                run.Do("click bttnAtack\nwait 12");
                // One round is enough to complete the battle, and it is a loss.
                Assert.True(battle.IsComplete);
                Assert.False(battle.IsVictory);
            }
            // Seed 1 gives the punk again.
            using (Run run = GameTests.InGame(seed: 1))
            {
                // One blow takes all the enemy's health; his, guarded and on the tray, takes nothing.
                Inventory.Instance.AddTool("tray", 1);
                Battle battle = Open(run, body: 200);
                Arm(run, "tray");
                run.Do("click bttnAtack\nwait 12");
                // Health of at least 100 shows the blow, guarded and taken on the tray, cost
                // nothing and healed nothing.
                Assert.True(PlayerInfo.Instance.health >= 100);
                Assert.True(battle.IsComplete);
                Assert.True(battle.IsVictory);
                // The enemy counter stops at 0 rather than going below it.
                Assert.Equal("0", GameTests.Text("HealthTextEnemy/textCounter"));
            }
        }
    }
}
