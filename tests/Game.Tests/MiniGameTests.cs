/*
 * Drives the shell game and the menu roulette through host commands in a Run, then reads the
 * results from GameData, scene objects and the logs. The helpers set the currency or completed
 * characters before clicking, because the screens read that state when they open. PlayRound steps
 * frames by hand and watches the rotator's anchors to count cup swaps. The ad tests call
 * MobileAdvertisement and AdMobManager directly and check which callbacks fire or which log words
 * appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class MiniGameTests
    {
        /// <summary>The shell game opened from the evening's action, with the given matches.</summary>
        static ThimblerigScreen OpenShellGame(Run run, float matches)
        {
            // The matches are set before the click so the stake check on Start sees this balance.
            GameData.current.cash_soft = matches;
            // The clock is set before clicking Action4; the summary ties this panel to the
            // evening's action.
            GameTests.SetTime(1100);
            run.Do("click Action4");
            return GameObject.Find("Screens/ThimblerigPanel").GetComponent<ThimblerigScreen>();
        }

        /// <summary>Starts a round and runs frames until the cups take taps; returns the swaps made.</summary>
        static int PlayRound(Run run, ThimblerigRotator rotator)
        {
            run.Do("click ThimblerigPanel/roundButton");
            // At the start of a round the chip must be visible under the cup that holds it.
            Assert.True(Shown("rotator/" + rotator.GetCupWithChip().name + "/chip"));
            Transform[] anchors = { GameObject.Find("rotator/Anchor0").transform, GameObject.Find("rotator/Anchor1").transform, GameObject.Find("rotator/Anchor2").transform };
            bool[] turning = new bool[3];
            int swaps = 0;
            // Frames run until the chip's cup becomes a raycast target, meaning the cups take taps
            // again; the 2000-frame cap ends a stuck round with a wrong count instead of a hang.
            for (int frame = 0; frame < 2000 && !rotator.GetCupWithChip().GetComponent<Image>().raycastTarget; frame++)
            {
                Player.Frame();
                for (int i = 0; i < anchors.Length; i++)
                {
                    // A swap is counted when an anchor's z-angle turns non-zero after being zero,
                    // so a turn lasting many frames counts once: angles 0, 5, 10, 0, 3 count two
                    // swaps.
                    bool now = anchors[i].localEulerAngles.z != 0f;
                    if (now && !turning[i]) swaps++;
                    turning[i] = now;
                }
            }
            return swaps;
        }

        [Fact]
        public void ShellGameTakesTheStakeAndRightPicksCompleteThreeRoundsOfGrowingSwaps()
        {
            // Seed 5 fixes the random layout, so the chip starts under Cup1 and each round's swap
            // count is the same on every run.
            using (Run run = GameTests.InGame(seed: 5))
            {
                ThimblerigScreen screen = OpenShellGame(run, 15);
                ThimblerigRotator rotator = GameObject.Find("ThimblerigPanel/rotator").GetComponent<ThimblerigRotator>();
                run.Do("click ThimblerigPanel/screenStart/Start\nwait 1.5");
                // Starting took 10 of the 15 matches, and the top panel text shows the new
                // balance.
                Assert.Equal(5, GameData.current.cash_soft);
                Assert.Equal("5", GameTests.Text("TopPanel/CashSoftPanel"));
                Assert.Equal(GameObject.Find("rotator/Cup1").GetComponent<CupController>(), rotator.GetCupWithChip());

                for (int round = 0; round < 3; round++)
                {
                    // Rounds 0, 1 and 2 must make 20, 30 and 40 swaps.
                    Assert.Equal(20 + 10 * round, PlayRound(run, rotator));
                    // Clicking the cup that holds the chip is the right pick.
                    run.Do("click " + rotator.GetCupWithChip().name);
                    Assert.True(Shown("ThimblerigPanel/roundComplete" + round));
                    // IsComplite becomes true only after the third right pick.
                    Assert.Equal(round == 2, screen.IsComplite);
                }
                // After the last round the chip stays revealed and no further round can be
                // started.
                Assert.True(Shown("rotator/" + rotator.GetCupWithChip().name + "/chip"));
                Assert.False(Shown("ThimblerigPanel/roundButton"));
                run.Do("wait 1.1");
                // The panel removes itself about a second after the game ends.
                Assert.Null(GameObject.Find("Screens/ThimblerigPanel"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ShellGameWithoutMatchesOpensTheShopAndStartsOnceBoughtAWrongPickEndsItAndLeavingAsksFirst()
        {
            using (Run run = GameTests.InGame())
            {
                // Nine matches is below the stake, so Start must open the shop without charging or
                // starting a round.
                OpenShellGame(run, 9);
                run.Do("click ThimblerigPanel/screenStart/Start");
                Assert.True(Shown("Screens/PurchaseMatchPanel"));
                Assert.Equal(9, GameData.current.cash_soft);
                Assert.False(Shown("ThimblerigPanel/roundButton"));
                run.Do("click PurchaseMatchPanel/Buy0\nclick PurchaseMatchPanel/Return\nclick ThimblerigPanel/screenStart/Start");
                // The asserted 99 is the balance after buying with Buy0 and starting again; a
                // round is now playable.
                Assert.Equal(99, GameData.current.cash_soft);
                Assert.True(Shown("ThimblerigPanel/roundButton"));

                // Exit asks for confirmation through the hint dialog: No keeps the game open, Yes
                // closes it.
                run.Do("click ThimblerigPanel/Exit\nclick HintPanel/answerButtons/No");
                Assert.True(Shown("Screens/ThimblerigPanel"));
                run.Do("click ThimblerigPanel/Exit\nclick HintPanel/answerButtons/Yes");
                Assert.False(Shown("Screens/ThimblerigPanel"));

                // Exactly 10 matches meets the stake.
                ThimblerigScreen screen = OpenShellGame(run, 10);
                ThimblerigRotator rotator = GameObject.Find("ThimblerigPanel/rotator").GetComponent<ThimblerigRotator>();
                run.Do("click ThimblerigPanel/screenStart/Start");
                // A tap on a cup before any round has been played must not complete round 0.
                run.Do("click rotator/Cup0");
                Assert.False(Shown("ThimblerigPanel/roundComplete0"));
                PlayRound(run, rotator);
                // Any cup other than the chip's counts as a wrong pick.
                CupController wrong = Array.Find(rotator.GetComponentsInChildren<CupController>(), c => c != rotator.GetCupWithChip());
                // After a wrong pick the round is over, so the following right pick must not
                // complete it.
                run.Do("click " + wrong.name + "\nclick " + rotator.GetCupWithChip().name);
                Assert.True(Shown("rotator/" + rotator.GetCupWithChip().name + "/chip"));
                Assert.False(Shown("ThimblerigPanel/roundComplete0"));
                Assert.False(screen.IsComplite);
                // A lost game also closes its panel after about a second.
                run.Do("wait 1.1");
                Assert.False(Shown("Screens/ThimblerigPanel"));
                Assert.Empty(run.Errors);
            }
        }

        /// <summary>The menu's roulette, opened as a player with a completed character opens it.</summary>
        static RouletteScreen OpenRoulette(Run run)
        {
            // Completed character 0 is added before the clicks so that the new-game panel offers
            // the roulette.
            GameData.current.completedCharacters.Add(0);
            run.Do("click StartPanel/NewGame\nclick NewGamePanel/RouletteButton");
            return GameObject.Find("Screens/BigRoulettePanel").GetComponent<RouletteScreen>();
        }

        [Fact]
        public void RouletteSpinsAfterTheAdAndPaysTheSectorWhereItStops()
        {
            using (Run run = new Run())
            {
                OpenRoulette(run);
                // While the roulette is open, the top panel hides its plus buttons.
                Assert.False(Shown("TopPanel/CashPanel/Plus"));
                Assert.False(Shown("TopPanel/CashSoftPanel/Plus"));
                // The wait gives the ad time to load; Start then shows the rewarded video and
                // stays visible while it plays.
                run.Do("wait 1.1\nclick BigRoulettePanel/bttnStart");
                Assert.True(Shown("Chartboost/RewardedVideo"));
                Assert.True(Shown("BigRoulettePanel/bttnStart"));

                // Once the video finishes, Start is hidden and the wheel turns, which the angle
                // change over 2.1 seconds shows.
                run.Do("wait 3");
                Assert.False(Shown("BigRoulettePanel/bttnStart"));
                Transform wheel = GameObject.Find("BigRoulettePanel/Wheel").transform;
                float spinning = wheel.localEulerAngles.z;
                run.Do("wait 2.1");
                Assert.NotEqual(spinning, wheel.localEulerAngles.z);
                float cash = GameData.current.cash, matches = GameData.current.cash_soft;
                run.Do("click BigRoulettePanel/bttnStop\nwait 2.1");
                Assert.True(Shown("BigRoulettePanel/bttnStart"));
                float angle = wheel.localEulerAngles.z;
                // The wheel has eight 45-degree sectors: a stop at 100 degrees is sector 2, which
                // pays 5 cigarettes into cash and no matches.
                int sector = (int)(angle / 45f);
                float[] cigs = { 10, 0, 5, 0, 20, 0, 0, 0 }, won = { 0, 50, 0, 0, 0, 30, 0, 0 };
                // cigs holds each sector's gain in cash and won its gain in cash_soft.
                Assert.Equal(cash + cigs[sector], GameData.current.cash);
                Assert.Equal(matches + won[sector], GameData.current.cash_soft);

                run.Do("click BigRoulettePanel/Return");
                Assert.False(Shown("Screens/BigRoulettePanel"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void RouletteWithoutAnAdHintsOnlineAndShowsNotConnectedOffline()
        {
            try
            {
                // The same flow runs online and then offline.
                foreach (bool offline in new[] { false, true })
                {
                    // Online it takes --no-ads; offline no ad loads anyway.
                    Environment.SetEnvironmentVariable("GAME_NO_ADS", offline ? null : "1");
                    using (Run run = new Run(offline))
                    {
                        OpenRoulette(run);
                        run.Do("wait 2.5\nclick BigRoulettePanel/bttnStart");
                        // Online the expected text is locale 307; offline it is NOT_CONNECTED.
                        string expected = offline ? Localization.Instance.GetLocale("NOT_CONNECTED") : Localization.Instance.GetLocale(307);
                        Assert.Equal(expected, GameTests.Text("HintPanel/messageText"));
                        // After the hint is dismissed, pressing Start again shows the hint again,
                        // and Start stays available.
                        run.Do("click HintPanel\nclick BigRoulettePanel/bttnStart");
                        Assert.True(Shown("Screens/HintPanel"));
                        Assert.True(Shown("BigRoulettePanel/bttnStart"));
                    }
                }
            }
            finally
            {
                // The variable is cleared even when an assert fails, so later runs load ads again.
                Environment.SetEnvironmentVariable("GAME_NO_ADS", null);
            }
        }

        [Fact]
        public void RoulettePaysCigarettesOrMatchesByAngleAndNothingOnABound()
        {
            using (Run run = new Run())
            {
                RouletteScreen roulette = OpenRoulette(run);
                // Each tuple is a stop angle, the expected cash gain and the expected match gain;
                // 45 degrees lies on a sector bound and pays nothing.
                foreach (var c in new[] { (30f, 10f, 0f), (60f, 0f, 50f), (150f, 0f, 0f), (45f, 0f, 0f) })
                {
                    float cash = GameData.current.cash, matches = GameData.current.cash_soft;
                    // Lost spins are counted as AudioSources holding the "loose" clip, taken
                    // before and after each stop.
                    int lost = Array.FindAll(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip.name == "loose").Length;
                    roulette.OnStopRouletteRotator(c.Item1);
                    Assert.Equal(cash + c.Item2, GameData.current.cash);
                    Assert.Equal(matches + c.Item3, GameData.current.cash_soft);
                    int lostNow = Array.FindAll(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip.name == "loose").Length;
                    // A stop that pays nothing must add exactly one such source; a paying stop
                    // adds none.
                    Assert.Equal(c.Item2 + c.Item3 == 0 ? lost + 1 : lost, lostNow);
                }
            }
        }

        [Fact]
        public void RewardedVideoClosedEarlyOnlyCloses()
        {
            using (Run run = new Run())
            {
                // The wait lets the rewarded video load before it is shown.
                run.Do("wait 1.1");
                List<string> calls = new List<string>();
                MobileAdvertisement.Instance.Show(() => calls.Add("rewarded"), () => calls.Add("closed"));
                // Closing before the video ends and waiting past its length must fire only the
                // close callback, never the reward.
                run.Do("click Chartboost/RewardedVideo/Close\nwait 3.1");
                Assert.Equal(new[] { "closed" }, calls);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void InterstitialLoadsShowsAndLoadsAgainAfterClosing()
        {
            using (Run run = new Run())
            {
                AdMobManager.Initialize();
                Assert.True(AdMobManager.isLoaded());
                // Logs are cleared after initializing, so only the logs from showing the ad are
                // compared.
                run.Logs.Clear();
                AdMobManager.ShowAd();
                // The last word of each log line must read shown, closed, loaded in that order, so
                // closing loads the next ad.
                Assert.Equal(new[] { "shown", "closed", "loaded" }, run.Logs.ConvertAll(l => l.Substring(l.LastIndexOf(' ') + 1)));
                Assert.True(AdMobManager.isLoaded());
            }
        }
    }
}
