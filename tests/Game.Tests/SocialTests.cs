/*
 * Tests for social login, posting and cloud saves, from the menu and from in-game events. Play
 * runs each test in a menu or in-game Run and checks afterwards that no errors were logged. Result
 * writes the GAME_SOCIAL environment variable that decides how the next logins and posts end. Play
 * clears that variable in a finally block, so a failed assertion never leaves "cancel" or "fail"
 * set for the next test. Most tests loop over "cancel" and "fail" to show that both end the same
 * way, then succeed once with null.
 */
using System;
using BRILATIA.Social;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class SocialTests
    {
        /// <summary>An online run, in the game scene at night when asked; the stand-in's result is reset afterwards.</summary>
        static void Play(bool atNight, Action<Run> test)
        {
            // When atNight is true the run starts in the game scene online; otherwise it starts in
            // the menu.
            using (Run run = atNight ? GameTests.InGame(offline: false) : new Run())
            {
                try
                {
                    // The time is set before the test body runs, because the in-game events
                    // checked here depend on it.
                    if (atNight) GameTests.SetTime(1400);
                    test(run);
                    // The error check sits inside the try block, so the variable is reset even
                    // when this assertion fails.
                    Assert.Empty(run.Errors);
                }
                finally { Result(null); }
            }
        }

        /// <summary>What the sign-in stand-in makes of the next logins and posts: null (they succeed), "cancel" or "fail".</summary>
        static void Result(string result) { Environment.SetEnvironmentVariable("GAME_SOCIAL", result); }

        /// <summary>
        /// Reads the description text of the current event panel, which these tests compare with
        /// localized strings.
        /// </summary>
        static string EventText() { return GameTests.Text("EventPanel/descriptionText"); }

        [Fact]
        public void MenuLoginGoesThroughThePromptAndOnlyASuccessSwapsTheButtons()
        {
            Play(false, run =>
            {
                // A cancelled or failed login through the prompt closes it and leaves the Login
                // button, and nothing is authenticated.
                foreach (string result in new[] { "cancel", "fail" })
                {
                    Result(result);
                    run.Do("click StartPanel/Login\nclick AttentionLoginMMPanel/window/Ok");
                    Assert.False(Shown("AttentionLoginMMPanel"));
                    Assert.True(Shown("StartPanel/Login"));
                    Assert.False(SocialHolder.Instance.IsAuthenticated);
                }
                // Clicking the prompt outside its window dismisses it without any login.
                run.Do("click StartPanel/Login\nclick AttentionLoginMMPanel\nwait 1");
                Assert.False(Shown("AttentionLoginMMPanel"));
                Assert.True(Shown("StartPanel/Login"));

                Result(null);
                // Only a successful login swaps Login for Logout and selects Facebook as the
                // provider.
                run.Do("click StartPanel/Login\nclick AttentionLoginMMPanel/window/Ok");
                Assert.Equal(Provider.FACEBOOK, SocialHolder.Instance.AuthenticatedProvider);
                Assert.True(Shown("StartPanel/Logout"));
                Assert.False(Shown("StartPanel/Login"));
                run.Do("click StartPanel/Logout");
                Assert.True(Shown("StartPanel/Login"));
                Assert.False(Shown("StartPanel/Logout"));
            });
        }

        [Fact]
        public void SocialScreenLogsInWithEachProviderAndClosesOnlyOnItsSuccess()
        {
            Play(false, run =>
            {
                // On the social screen a cancelled or failed login keeps the provider's button
                // usable for a retry.
                run.Do("click StartPanel/Social");
                foreach (string result in new[] { "cancel", "fail" })
                {
                    Result(result);
                    run.Do("click SocialPanel/Google");
                    Assert.True(GameObject.Find("SocialPanel/Google").GetComponent<Button>().interactable);
                }
                Result(null);
                // A successful Twitter login closes the screen.
                run.Do("click SocialPanel/Twitter");
                Assert.False(Shown("SocialPanel"));
                Assert.Equal(Provider.TWITTER, SocialHolder.Instance.AuthenticatedProvider);

                // A login from elsewhere leaves the screen open.
                run.Do("click StartPanel/Social");
                // This login comes through SocialHolder directly, not through the screen.
                // Player.Frame runs one frame so the screen can react, and it stays open with
                // every provider button disabled.
                SocialHolder.Instance.SocialLogin(Provider.GOOGLE, "test");
                Player.Frame();
                Assert.True(Shown("SocialPanel"));
                foreach (string provider in new[] { "Facebook", "Twitter", "Google" })
                    Assert.False(GameObject.Find("SocialPanel/" + provider).GetComponent<Button>().interactable);
                // Play closes the screen and shows the new game panel.
                run.Do("click SocialPanel/Play");
                Assert.False(Shown("SocialPanel"));
                Assert.True(Shown("Canvas/NewGamePanel"));
            });
        }

        [Fact]
        public void InGameLoginLaunchesItsEventsAndTheFirstDeclinedPromptGivesTheQuest()
        {
            Play(true, run =>
            {
                // Action2 brings up the EVENT_PHONE event together with the login prompt.
                run.Do("click Action2");
                Assert.Equal(Locale("EVENT_PHONE"), EventText());
                // Declining the first prompt gives the FB_QUEST quest.
                run.Do("click AttentionLoginPanel\nwait 1");
                Assert.False(Shown("AttentionLoginPanel"));
                Assert.Equal("FB_QUEST", Assert.Single(QuestManager.Instance.quests).name);

                foreach (string result in new[] { "cancel", "fail" })
                {
                    Result(result);
                    // A cancelled or failed login from the event shows EVENT_SOCIAL_FAILED. The
                    // rest of the script closes that event and opens the phone event and its
                    // prompt again for the next round.
                    run.Do("click Answer0");
                    Assert.Equal(Locale("EVENT_SOCIAL_FAILED"), EventText());
                    run.Do("click Answer0\nwait 1\nclick Action2\nclick AttentionLoginPanel\nwait 1");
                }
                // The quest is given only once, however many prompts are declined.
                Assert.Single(QuestManager.Instance.quests);
                Assert.False(SocialHolder.Instance.IsAuthenticated);

                Result(null);
                // A successful login from the event shows EVENT_LOGGED_IN.
                run.Do("click Answer0");
                Assert.Equal(Locale("EVENT_LOGGED_IN"), EventText());
                Assert.True(SocialHolder.Instance.IsAuthenticated);
            });
        }

        [Fact]
        public void PostLogsInFirstThenPostsOrFallsToTheDefeatEvent()
        {
            Play(true, run =>
            {
                // Answer1 logs in first when needed and then posts. The post is checked in the log
                // by its "Story posted to facebook" prefix and a "/fb/boyd_" path.
                run.Do("click Action2\nclick AttentionLoginPanel\nwait 1\nclick Answer1");
                Assert.True(SocialHolder.Instance.IsAuthenticated);
                Assert.Equal(Locale("EVENT_POSTED"), EventText());
                Assert.Contains(run.Logs, l => l.StartsWith("Story posted to facebook") && l.Contains("/fb/boyd_"));

                foreach (string result in new[] { "cancel", "fail" })
                {
                    Result(result);
                    // Each cancelled or failed attempt ends in EVENT_SOCIAL_FAILED.
                    run.Do("click Answer0\nwait 1\nclick Action2\nclick AttentionLoginPanel\nwait 1\nclick Answer1");
                    Assert.Equal(Locale("EVENT_SOCIAL_FAILED"), EventText());
                }

                // A post needs a login with Facebook.
                Result(null);
                // Logged in with Twitter instead, Answer1 leaves the event at EVENT_PHONE.
                SocialHolder.Instance.SocialLogout();
                SocialHolder.Instance.SocialLogin(Provider.TWITTER, "test");
                run.Do("click Answer0\nwait 1\nclick Action2\nclick AttentionLoginPanel\nwait 1\nclick Answer1");
                Assert.Equal(Locale("EVENT_PHONE"), EventText());
            });
        }

        [Fact]
        public void TheEndingCompletesTheCharacterPostsItsStoryAndReturnsToTheMenu()
        {
            Play(true, run =>
            {
                // BuildPanel's Endgame button marks character 0 as completed and shows its ending
                // text.
                run.Do("send Screens CreateScreen BuildPanel\nclick BuildPanel/Endgame");
                Assert.True(GameData.current.HasCharacterCompleted(0));
                Assert.Equal(Localization.Instance.GetLocale(3213), GameTests.Text("EndGameCharacter/CharacterText"));

                // Share logs in and posts the ending, whose logged path contains
                // "/fb/boyd_end/png/".
                run.Do("click EndGameCharacter/Share");
                Assert.True(SocialHolder.Instance.IsAuthenticated);
                Assert.Contains(run.Logs, l => l.StartsWith("Story posted to facebook") && l.Contains("/fb/boyd_end/png/"));

                // MainMenu returns to the menu, and the completion is kept.
                run.Do("click EndGameCharacter/MainMenu");
                Assert.NotNull(MainMenu.Instance);
                Assert.True(GameData.current.HasCharacterCompleted(0));
            });
        }

        [Fact]
        public void ACloudSaveIsOfferedAfterALoginAndRestoredOnTheSecondOk()
        {
            Play(true, run =>
            {
                // The first login puts this device's saves in the cloud: nothing to offer yet.
                run.Do("click TopPanel/FacebookLogin");
                Assert.False(Shown("CloudLoaderPanel"));
                // Raising body by 40 and saving makes the local save differ from what the first
                // login stored in the cloud.
                float body = PlayerInfo.Instance.body;
                PlayerInfo.Instance.body = body + 40;
                SaveLoadXML.FullSave();

                // A cancelled or failed login takes the blocker away without an offer.
                SocialHolder.Instance.SocialLogout();
                foreach (string result in new[] { "cancel", "fail" })
                {
                    Result(result);
                    // Each attempt opens the blocker panel before logging in. A cancelled or
                    // failed login removes it within 0.1 s and shows no offer.
                    CloudLoader.Instance.CreateBlockerLoginPanel();
                    SocialHolder.Instance.SocialLogin(Provider.FACEBOOK, "test");
                    run.Do("wait 0.1");
                    Assert.False(Shown("CloudLoaderPanel"));
                }

                Result(null);
                SocialHolder.Instance.SocialLogin(Provider.FACEBOOK, "test");
                // The first Ok only turns the text to CLOUD_LOADER_RECORDS2 and leaves body as it
                // is; the second Ok loads the cloud save and puts body back.
                run.Do("click CloudLoaderPanel/window/Ok");
                Assert.Equal(Locale("CLOUD_LOADER_RECORDS2"), GameTests.Text("CloudLoaderPanel/window/descriptionText"));
                Assert.Equal(body + 40, PlayerInfo.Instance.body);
                run.Do("click CloudLoaderPanel/window/Ok\nwait 0.1");
                Assert.False(Shown("CloudLoaderPanel"));
                Assert.Equal(body, PlayerInfo.Instance.body);

                // Closed without loading while logged in, the window pays its reward.
                float cash = GameData.current.cash;
                SocialHolder.Instance.SocialLogout();
                SocialHolder.Instance.SocialLogin(Provider.FACEBOOK, "test");
                run.Do("click CloudLoaderPanel/window/Close\nwait 2");
                Assert.Equal(cash + 25, GameData.current.cash);
                Assert.Equal((cash + 25).ToString(), GameTests.Text("TopPanel/CashPanel"));
                Assert.Equal(body, PlayerInfo.Instance.body);
            });
        }

        [Fact]
        public void InTheMenuTheRestoredSaveStartsANewGame()
        {
            Play(false, run =>
            {
                // 70 cigarettes are saved and uploaded by the first login, and logout follows. The
                // local save is then lowered to 5.
                GameData.current.cash = 70;
                SaveLoadXML.FullSave();
                run.Do("click StartPanel/Login\nclick AttentionLoginMMPanel/window/Ok\nclick StartPanel/Logout");
                GameData.current.cash = 5;
                SaveLoadXML.FullSave();
                // The second login offers the cloud save. Two Oks restore 70 and, because this
                // happens in the menu, open the new game panel.
                run.Do("click StartPanel/Login\nclick AttentionLoginMMPanel/window/Ok\nclick CloudLoaderPanel/window/Ok\nclick CloudLoaderPanel/window/Ok");
                Assert.Equal(70, GameData.current.cash);
                Assert.True(Shown("Canvas/NewGamePanel"));
            });
        }
    }
}
