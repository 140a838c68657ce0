/*
 * Checks the start menu and new-game flow: login state, the online version check, the two intros,
 * the character tier pages, fonts, the roulette, and the rule for comparing versions. Each test
 * builds its own Run, online unless offline is passed. WithVersions adds a temporary folder
 * holding a version file that is read through a file URL, so the check sees chosen numbers. Save
 * state such as the tutorial flag, the completed characters and the StartShowCriminalist key is
 * set before the clicks that read it. Tap paces the intro screens.
 */
using System;
using System.IO;
using BRILATIA.Social;
using ERS;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Result = ERS.VersionCheckerScript.CheckVersionResult;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>A run whose version file says latest and lowest.</summary>
        static Run WithVersions(string latest, string lowest, bool offline = false)
        {
            // A fresh folder per call, named with a GUID, keeps each run's version file and data
            // apart. The same folder is also passed as the data folder.
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "version.txt"), "latest=" + latest + "\nlowest=" + lowest + "\n");
            return new Run(offline, dataFolder: folder, versionUrl: "file://" + Path.Combine(folder, "version.txt"));
        }

        /// <summary>Taps, then waits out the typing or the journal's block, as many times as asked.</summary>
        static void Tap(Run run, string screen, int taps)
        {
            // Each click is followed by 3.2 seconds of waiting before the next. A taps value of 0
            // does nothing.
            for (int i = 0; i < taps; i++) run.Do("click " + screen + "\nwait 3.2");
        }

        static Text Label(string path) { return GameObject.Find(path).GetComponent<Text>(); }

        [Fact]
        public void StartShowsNewGameSettingsAndLoginOrLogout()
        {
            using (Run run = new Run())
            {
                // Before login, the start panel lists New game, Settings and Login but no Logout.
                string shown = run.Show("StartPanel");
                Assert.Contains("NewGame [button]", shown);
                Assert.Contains("\"New game\"", shown);
                Assert.Contains("Settings [button]", shown);
                Assert.Contains("Login [button]", shown);
                Assert.DoesNotContain("Logout", shown);

                // Logging in swaps Login for Logout and makes the cloud loader report
                // authenticated. Logout swaps them back and clears the social login.
                SocialHolder.Instance.SocialLogin(Provider.FACEBOOK, "test");
                Assert.NotNull(GameObject.Find("StartPanel/Logout"));
                Assert.Null(GameObject.Find("StartPanel/Login"));
                Assert.True(CloudLoader.Instance.IsAuthenticated());

                run.Do("click StartPanel/Logout");
                Assert.NotNull(GameObject.Find("StartPanel/Login"));
                Assert.False(SocialHolder.Instance.IsAuthenticated);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void NewGameFollowsTheVersionCheckWhenOnline()
        {
            // Each tuple is latest, lowest, offline, and whether New game opens. The case with 1.2
            // as latest shows the update panel and stays on the start screen. The 2.0/1.5 case
            // online neither opens the game nor shows that panel. Offline, the same numbers still
            // let the game open.
            foreach (var c in new[] { ("1.0", "1.0", false, true), ("1.2", "1.0", false, false), ("2.0", "1.5", false, false), ("2.0", "1.5", true, true) })
            {
                using (Run run = WithVersions(c.Item1, c.Item2, c.Item3))
                {
                    run.Do("click StartPanel/NewGame");
                    Assert.Equal(c.Item4, GameObject.Find("Canvas/NewGamePanel") != null);
                    Assert.Equal(c.Item4, GameObject.Find("Canvas/StartPanel") == null);
                    Assert.Equal(c.Item1 == "1.2", GameObject.Find("Screens/UpdatePanel") != null);
                }
            }
        }

        [Fact]
        public void FirstRunPlaysBothIntrosOnce()
        {
            using (Run run = new Run(offline: true))
            {
                // After 3.2 seconds, one tap moves from INTRO_SCREEN_1 to INTRO_SCREEN_2. Six more
                // taps close the first intro without setting StartShowCriminalist, which is only
                // set once three taps close the second intro.
                run.Do("click StartPanel/NewGame\nwait 3.2");
                Assert.Equal(Localization.Instance.GetLocale("INTRO_SCREEN_1"), Label("IntroScreen/textPanel").text);
                Tap(run, "IntroScreen", 1);
                Assert.Equal(Localization.Instance.GetLocale("INTRO_SCREEN_2"), Label("IntroScreen/textPanel").text);
                Tap(run, "IntroScreen", 6);
                Assert.Null(GameObject.Find("IntroScreen"));
                Assert.False(SaveLoadXML.GetGameData().HasKey("StartShowCriminalist"));

                Tap(run, "IntroScreen2", 3);
                Assert.Null(GameObject.Find("IntroScreen2"));
                Assert.True(SaveLoadXML.GetGameData().GetValue("StartShowCriminalist", false));
                // Returning and pressing New game again opens no screen under ScreenManager, so
                // both intros play only once.
                run.Do("click NewGamePanel/Return\nclick StartPanel/NewGame");
                Assert.Equal(0, ScreenManager.Instance.transform.childCount);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void CharacterChoiceTurnsPagesAndLoadsTheGameScene()
        {
            using (Run run = new Run(offline: true))
            {
                // Scene 2 is registered as Game with an empty loader so that selecting a tier has
                // a scene to switch to.
                Player.RegisterScene(2, "Game", () => { });
                GameData.current.isTutorialCompleted = true;
                // With the tutorial done and character 3 completed, the panel opens on its first
                // page with no back arrow. One forward arrow reaches the last page, where Tier1
                // shows TIER_DESC_4.
                GameData.current.completedCharacters.Add(3);
                run.Do("click StartPanel/NewGame");
                Assert.Null(GameObject.Find("NewGamePanel/BackArrow"));
                run.Do("click NewGamePanel/ForwardArrow");
                Assert.Null(GameObject.Find("NewGamePanel/ForwardArrow"));
                Assert.Equal(Localization.Instance.GetLocale("TIER_DESC_4"), Label("NewGamePanel/Tier1/DescriptionDisplay").text);

                // Selecting that tier loads scene 2, removes the main menu instance and saves
                // character 4 as current, as GameData.Reload then reads it back.
                run.Do("click NewGamePanel/Tier1/SelectTierButton");
                Assert.Equal(2, Player.ActiveSceneIndex);
                Assert.Null(MainMenu.Instance);
                GameData.Reload();
                Assert.Equal(4, GameData.current.currentCharacterID);
                Assert.True(SaveLoadXML.ExistsData());
            }
        }

        [Fact]
        public void MenuButtonsOpenTheirScreensAndRouletteShowsForAnUnopenedCompletion()
        {
            using (Run run = new Run(offline: true))
            {
                GameData.current.isTutorialCompleted = true;
                // Settings opens, and a click on its panel closes it before New game. With no
                // completed character, the roulette button is absent.
                run.Do("click StartPanel/Settings");
                Assert.NotNull(GameObject.Find("Screens/SettingsPanel"));
                run.Do("click SettingsPanel\nclick StartPanel/NewGame\nclick NewGamePanel/Folder");
                Assert.NotNull(GameObject.Find("Screens/FolderPanel"));
                Assert.Null(GameObject.Find("NewGamePanel/RouletteButton"));

                // After character 0 is completed, the roulette button appears. Once the roulette
                // has been opened, the button is gone on the next visit.
                GameData.current.completedCharacters.Add(0);
                run.Do("click FolderPanel/Return\nclick NewGamePanel/Return");
                Assert.NotNull(GameObject.Find("Canvas/StartPanel"));
                Assert.Null(GameObject.Find("Canvas/NewGamePanel"));
                run.Do("click StartPanel/NewGame\nclick NewGamePanel/RouletteButton");
                Assert.NotNull(GameObject.Find("Screens/BigRoulettePanel"));
                run.Do("click BigRoulettePanel/Return\nclick NewGamePanel/Return\nclick StartPanel/NewGame");
                Assert.Null(GameObject.Find("NewGamePanel/RouletteButton"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void SpanishTextsTakeTheSpanishFont()
        {
            using (Run run = new Run(offline: true))
            {
                GameData.current.isTutorialCompleted = true;
                // The font follows the language: es gives the Spanish font. After switching to en,
                // the ReloadLanguage message gives Default without reopening the panel.
                GameData.current.lang = "es";
                run.Do("click StartPanel/NewGame");
                Assert.Equal("Spanish", Label("NewGamePanel/TextLobby1").font.name);
                GameData.current.lang = "en";
                run.Do("send NewGamePanel ReloadLanguage");
                Assert.Equal("Default", Label("NewGamePanel/TextLobby2").font.name);
            }
        }

        [Fact]
        public void TiersShowStateAndLabelForTheSave()
        {
            using (Run run = new Run(offline: true))
            {
                // With character 0 completed and character 1 saved as current, Tier0 reads Play
                // again with its star on star_action, and Tier1 reads Continue with its star off.
                // Tier2 shows a zoom icon and no button.
                GameData.current.isTutorialCompleted = true;
                GameData.current.completedCharacters.Add(0);
                GameData.current.currentCharacterID = 1;
                SaveLoadXML.FullSave();
                run.Do("click StartPanel/NewGame");
                Assert.Equal("Play again", Label("Tier0/SelectTierButton/SelectButtonText").text);
                Assert.Equal("Continue", Label("Tier1/SelectTierButton/SelectButtonText").text);
                Assert.NotNull(GameObject.Find("Tier2/CharacterZoomIcon"));
                Assert.Null(GameObject.Find("Tier2/SelectTierButton"));
                Assert.Equal("star_action", GameObject.Find("Tier0/StarAnimator").GetComponent<Animator>().State);
                Assert.NotNull(GameObject.Find("Tier0/CompletedCharacter(Clone)"));
                Assert.Equal("star_off", GameObject.Find("Tier1/StarAnimator").GetComponent<Animator>().State);

                // Paging away and back puts Tier0's star on star_Blik_only and shows the
                // CharacterCompleted marker. Tier2 on the next page is locked and shows the
                // coming-soon image.
                run.Do("click NewGamePanel/ForwardArrow\nclick NewGamePanel/BackArrow");
                Assert.Equal("star_Blik_only", GameObject.Find("Tier0/StarAnimator").GetComponent<Animator>().State);
                Assert.NotNull(GameObject.Find("Tier0/CharacterCompleted"));
                run.Do("click NewGamePanel/ForwardArrow");
                Assert.NotNull(GameObject.Find("Tier2/CharacterLockIcon"));
                Assert.Contains("CharacterImage <char_coming_soon>", run.Show("Tier2"));

                // After the save is deleted, Tier1 reads New game once the page is redrawn.
                SaveLoadXML.DeleteGame();
                run.Do("click NewGamePanel/BackArrow");
                Assert.Equal("New game", Label("Tier1/SelectTierButton/SelectButtonText").text);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void VersionsCompareNumberByNumber()
        {
            // Versions compare number by number: 1.0 equals 1.0.0, 1.9 is below 1.10, and 1.0 is
            // below a lowest of 1.0.1, so it is deprecated. Text without a lowest line fails.
            Assert.Equal(Result.CVR_IS_LATEST, VersionCheckerScript.Check("1.0", "latest=1.0.0\nlowest=0.9"));
            Assert.Equal(Result.CVR_IS_NOT_LATEST, VersionCheckerScript.Check("1.9", "latest=1.10\nlowest=1.0"));
            Assert.Equal(Result.CVR_IS_DEPRECATED, VersionCheckerScript.Check("1.0", "latest=2.0\nlowest=1.0.1"));
            Assert.Equal(Result.CVR_FAILED, VersionCheckerScript.Check("1.0", "latest=2.0"));
        }

        [Fact]
        public void IntroIsSkippedByEitherKeyOrTheTutorialAndReplaysUntilBothClose()
        {
            // Any one of these skips the intro: the StartShowCriminalist key set through either
            // setter, or a completed tutorial.
            foreach (System.Action seen in new System.Action[]
            {
                () => SaveLoadXML.SetValue("StartShowCriminalist", true),
                () => SaveLoadXML.GetGameData().SetValue("StartShowCriminalist", true),
                () => GameData.current.isTutorialCompleted = true
            })
            {
                using (Run run = new Run(offline: true))
                {
                    seen();
                    run.Do("click StartPanel/NewGame");
                    Assert.Null(GameObject.Find("IntroScreen"));
                }
            }
            // Seven taps close the first intro and show the second. One tap there is not enough:
            // after returning and pressing New game, the first intro plays again.
            using (Run run = new Run(offline: true))
            {
                run.Do("click StartPanel/NewGame\nwait 3.2");
                Tap(run, "IntroScreen", 7);
                Assert.NotNull(GameObject.Find("IntroScreen2"));
                run.Do("click IntroScreen2\nclick NewGamePanel/Return\nclick StartPanel/NewGame");
                Assert.NotNull(GameObject.Find("IntroScreen"));
            }
        }
    }
}
