/*
 * Opens single screens through "send Screens CreateScreen" host commands and checks what their
 * buttons do, what they show through run.Show, and what they log, online and offline. The last two
 * cases drive ScreenManager directly to check that closing a screen makes the one beneath it
 * current and that a dialog reports its answer through a callback.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void RateOpensTheStoreAndRecordsTheEstimate()
        {
            using (Run run = new Run())
            {
                run.Do("send Screens CreateScreen RatePanel\nclick RatePanel/Rate");
                // Rate logs a store link built from the app identifier, records PLAYER_ESTIMATE
                // and closes the panel.
                Assert.Contains("OpenURL: market://details?id=" + Application.identifier, run.Logs);
                Assert.True(SaveLoadXML.GetGameData().GetValue("PLAYER_ESTIMATE", false));
                Assert.Null(GameObject.Find("RatePanel"));

                run.Do("send Screens CreateScreen RatePanel\nclick RatePanel/NotNow");
                Assert.Null(GameObject.Find("RatePanel"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void RateOfflineShowsNotConnectedAndCanBeTriedAgain()
        {
            using (Run run = new Run(offline: true))
            {
                // Offline, Rate shows a NOT_CONNECTED hint and the rate panel stays open.
                run.Do("send Screens CreateScreen RatePanel\nclick RatePanel/Rate");
                Assert.Contains("\"" + Localization.Instance.GetLocale("NOT_CONNECTED") + "\"", run.Show("Screens/HintPanel"));
                Assert.NotNull(GameObject.Find("RatePanel"));

                // A tap on a plain hint closes it; pressing Rate again brings it back, and no URL
                // is opened in either case.
                run.Do("click HintPanel");
                Assert.Null(GameObject.Find("HintPanel"));
                run.Do("click RatePanel/Rate");
                Assert.NotNull(GameObject.Find("HintPanel"));
                Assert.DoesNotContain(run.Logs, l => l.StartsWith("OpenURL"));
            }
        }

        [Fact]
        public void UpdateOpensTheStoreOnlineAndClosesEitherWay()
        {
            using (Run run = new Run())
            {
                run.Do("send Screens CreateScreen UpdatePanel\nclick UpdatePanel/Update");
                Assert.Contains(run.Logs, l => l.StartsWith("OpenURL"));
                Assert.Null(GameObject.Find("UpdatePanel"));
            }
            using (Run run = new Run(offline: true))
            {
                // Offline, Update closes without opening the store and without a hint.
                run.Do("send Screens CreateScreen UpdatePanel\nclick UpdatePanel/Update");
                Assert.DoesNotContain(run.Logs, l => l.StartsWith("OpenURL"));
                Assert.Null(GameObject.Find("UpdatePanel"));
                Assert.Null(GameObject.Find("HintPanel"));
            }
        }

        [Fact]
        public void FirstStartShowsItsTwoTexts()
        {
            using (Run run = new Run())
            {
                // run.Show prints each text in quotes, so the two locale texts are matched with
                // their quotes.
                run.Do("send Screens CreateScreen FirstStartPanel");
                string shown = run.Show("FirstStartPanel");
                Assert.Contains("\"" + Localization.Instance.GetLocale(779) + "\"", shown);
                Assert.Contains("\"" + Localization.Instance.GetLocale(780) + "\"", shown);
            }
        }

        [Fact]
        public void FolderShowsCompletedOnceCharacterFiveIsDone()
        {
            using (Run run = new Run())
            {
                run.Do("send Screens CreateScreen FolderPanel");
                Assert.NotNull(GameObject.Find("FolderPanel/next"));
                Assert.Null(GameObject.Find("FolderPanel/completed"));

                // Once character 5 counts as completed, a reopened folder shows "completed" in
                // place of "next".
                GameData.current.completedCharacters.Add(5);
                run.Do("click FolderPanel/Return\nsend Screens CreateScreen FolderPanel");
                Assert.Null(GameObject.Find("FolderPanel/next"));
                Assert.NotNull(GameObject.Find("FolderPanel/completed"));
            }
        }

        [Fact]
        public void CashCounterCountsUpAndShowsTheChange()
        {
            using (Run run = new Run())
            {
                // The counter counts up over time: right after the send, only the "+40" change
                // effect is shown, and "40" appears after 1.5 seconds, when the effect is gone.
                run.Do("send CashPanel DisplayDigitalValue 40\nsend CashPanel CreateChangeEffect 40");
                Assert.Contains("valueText \"+40\"", run.Show("CashPanel"));
                Assert.DoesNotContain("CashPanel \"40\"", run.Show("CashPanel"));

                run.Do("wait 1.5");
                Assert.StartsWith("CashPanel \"40\"", run.Show("CashPanel"));
                Assert.Null(GameObject.Find("CashPanel/ChangeEffect(Clone)"));

                // SetTextValue shows the value at once, and a change of 0 creates no effect.
                run.Do("send CashPanel SetTextValue 7\nsend CashPanel CreateChangeEffect 0");
                Assert.DoesNotContain("ChangeEffect", run.Show("CashPanel"));
                Assert.StartsWith("CashPanel \"7\"", run.Show("CashPanel"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ClosingAScreenMakesThePreviousOneCurrent()
        {
            using (Run run = new Run())
            {
                run.Do("send Screens CreateScreen FolderPanel");
                GameObject folder = ScreenManager.Instance.current;
                // The hint is placed above the folder screen and becomes current.
                ScreenManager.CreateHintScreen(779);
                Assert.Equal("HintPanel", ScreenManager.Instance.current.name);

                run.Do("click HintPanel");
                Assert.Same(folder, ScreenManager.Instance.current);
                run.Do("click FolderPanel/Return");
                // Closing the last screen leaves no current screen.
                Assert.Null(ScreenManager.Instance.current);
            }
        }

        [Fact]
        public void HintDialogAnswersThroughItsCallback()
        {
            using (Run run = new Run())
            {
                bool? answer = null;
                ScreenManager.Instance.CreateScreen("HintPanel").GetComponent<Hint>().ShowDialog("Leave?", "Sure?", a => answer = a);
                // Unlike a plain hint, a dialog does not close on a tap on its body; only an
                // answer button closes it and calls back with false for No.
                run.Do("click HintPanel");
                Assert.NotNull(GameObject.Find("HintPanel"));
                run.Do("click HintPanel/answerButtons/No");
                Assert.False(answer);
                Assert.Null(GameObject.Find("HintPanel"));
            }
        }
    }
}
