/*
 * Tests the weekly daily bonus, its network-time check and the timed parcel by writing saved
 * values, opening screens and clicking through a Run. The local InGame sets GAME_NTP_SERVER only
 * while the game starts, pointing it at a local SntpResponder or at an address that refuses the
 * query. OpenWeek writes the saved day and next bonus time before creating the panel, so the panel
 * opens on that state. Checks read screen text, the inventory, saved game data and the save file
 * on disk.
 */
using System;
using System.Linq;
using Sntp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class BonusTests
    {
        /// <summary>The date, taken once as each test starts, so a run across midnight compares one day.</summary>
        readonly DateTime today = DateTime.Today;

        /// <summary>The game scene with the time server setting pointed at ntpServer.</summary>
        static Run InGame(string ntpServer = null)
        {
            // The variable is cleared in finally whether InGame returns or throws, so it is set
            // only while the game starts and never carries into another test.
            Environment.SetEnvironmentVariable("GAME_NTP_SERVER", ntpServer);
            try { return GameTests.InGame(); }
            finally { Environment.SetEnvironmentVariable("GAME_NTP_SERVER", null); }
        }

        static DailyBonusFolderController Day(int day)
        {
            // The panel's children are named Day1 to Day7.
            return GameObject.Find("DailyDayBonusPanel/Day" + day).GetComponent<DailyBonusFolderController>();
        }

        /// <summary>
        /// A missing key reads as -1, which keeps "never saved" apart from day 0.
        /// </summary>
        static int SavedDay { get { return SaveLoadXML.GetGameData().GetValue<int>("DAILY_DAY_BONUS_CURRENT_DAY", -1); } }

        /// <summary>The week's panel opened as the button opens it, on the saved day.</summary>
        static void OpenWeek(Run run, int day, DateTime next)
        {
            // The saved day and next time are set before the screen is created; the 0.1-second
            // wait lets it lay out its days.
            SaveLoadXML.GetGameData().SetValue("DAILY_DAY_BONUS_CURRENT_DAY", day);
            GameData.current.nextDailyBonusTime = next;
            ScreenManager.Instance.CreateScreen("DailyDayBonusPanel");
            run.Do("wait 0.1");
        }

        [Fact]
        public void EveryToolTheBonusAndTheParcelHandOutIsAnItemWithAName()
        {
            using (Run run = GameTests.InGame())
            {
                // The screens are built with their non-public constructors, which gives access to
                // their private tool lists without opening them.
                object bonus = Activator.CreateInstance(typeof(DailyDayBonusScreen), true);
                object parcel = Activator.CreateInstance(typeof(GetParcelScreen), true);
                string[] ids = Host.Blank.Get<string[]>(bonus, "tools").Concat(Host.Blank.Get<string[]>(bonus, "weapons")).Concat(Host.Blank.Get<string[]>(parcel, "tools")).ToArray();
                foreach (string id in ids)
                {
                    Item item = PlayerInfo.Instance.GetItem(id);
                    Assert.NotNull(item);
                    // The localized name must differ from the raw text_id.
                    Assert.NotEqual(item.text_id, Locale(item.text_id));
                }
            }
        }

        [Fact]
        public void TheDailyBonusOpensOnNetworkTimeAndGivesTodaysReward()
        {
            using (SntpResponder sntp = new SntpResponder())
            using (Run run = InGame(sntp.Address))
            {
                // A next time of today makes the bonus due; the two-second wait gives the network
                // query time to finish.
                GameData.current.nextDailyBonusTime = today;
                run.Do("wait 2");
                GameObject button = GameObject.Find("DailyBonusButton");
                // The enabled Image and Animator mark the button as active.
                Assert.True(button.GetComponent<Image>().enabled);
                Assert.True(button.GetComponent<Animator>().enabled);

                run.Do("click DailyBonusButton");
                Assert.Null(GameObject.Find("DailyBonusButton"));
                Assert.Equal(Locale("DAILY_DAY_BONUS3"), Text("DailyDayBonusPanel/DailyBonusBottomText"));
                // Day 1's tool is read before claiming so its arrival in the inventory can be
                // checked.
                string tool = Day(1).ToolName;
                Assert.False(Inventory.Instance.HasTool(tool));

                // Claiming gives the tool, ticks Day1, saves day 1, sets the next time to one
                // minute past tomorrow's midnight and logs a local notification.
                run.Do("click GetDailyBonusButton\nwait 1");
                Assert.True(Inventory.Instance.HasTool(tool));
                Assert.NotNull(GameObject.Find("Day1/ok"));
                Assert.Null(GameObject.Find("Day1/toolImage"));
                Assert.Equal(1, SavedDay);
                Assert.Equal(today.AddDays(1).AddMinutes(1), GameData.current.nextDailyBonusTime);
                Assert.Contains(run.Logs, l => l.StartsWith("Local notification in "));
                Assert.Equal(Locale("DAILY_DAY_BONUS6"), Text("DailyDayBonusPanel/DailyBonusBottomText"));

                // A second press of the same button closes the panel and brings back
                // DailyBonusButton.
                run.Do("click GetDailyBonusButton\nwait 0.1");
                Assert.Null(GameObject.Find("DailyDayBonusPanel"));
                Assert.NotNull(GameObject.Find("DailyBonusButton"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void WithNoNetworkTimeOrAClockFarFromItTheBonusStaysShut()
        {
            // Port 0: no server can listen there, so the query is refused.
            using (Run run = InGame("127.0.0.1:0"))
            {
                GameData.current.nextDailyBonusTime = today;
                run.Do("wait 2\nclick DailyBonusButton");
                Assert.Equal(Locale("NOT_CONNECTED"), Text("HintPanel/messageText"));
                Assert.Null(GameObject.Find("DailyDayBonusPanel"));
                Assert.NotNull(GameObject.Find("DailyBonusButton"));
            }
            // This responder's clock is three hours away from the local one, and that gap alone is
            // enough for the game to refuse with CHECK_DATE_TIME.
            using (SntpResponder far = new SntpResponder(0, TimeSpan.FromHours(3)))
            using (Run run = InGame(far.Address))
            {
                GameData.current.nextDailyBonusTime = today;
                run.Do("wait 2\nclick DailyBonusButton");
                Assert.Equal(Locale("CHECK_DATE_TIME"), Text("HintPanel/messageText"));
                Assert.Null(GameObject.Find("DailyDayBonusPanel"));
            }
        }

        [Fact]
        public void TheWeekGoesOnByTheSavedDayAndStartsAgainAfterAMissedDay()
        {
            using (Run run = InGame())
            {
                // Saved day 3 shows days 1 to 3 ticked and offers day 4's tool at the bottom.
                OpenWeek(run, 3, today);
                Assert.NotNull(GameObject.Find("Day3/ok"));
                Assert.Null(GameObject.Find("Day4/ok"));
                Assert.Equal(PlayerInfo.Instance.GetItemText(Day(4).ToolName), Text("DailyDayBonusPanel/DailyBonusBottomRewardText"));
                // The first press claims and the second closes, leaving saved day 4.
                run.Do("click GetDailyBonusButton\nclick GetDailyBonusButton\nwait 0.1");
                Assert.Equal(4, SavedDay);

                // A next time of yesterday plus one minute means a day was missed: opening resets
                // the saved day to 0, moves the next time to today and clears the ticks.
                OpenWeek(run, 4, today.AddDays(-1).AddMinutes(1));
                Assert.Equal(0, SavedDay);
                Assert.Equal(today, GameData.current.nextDailyBonusTime.Date);
                Assert.Null(GameObject.Find("Day1/ok"));
                // The save file on disk is read, so the reset is known to be written and not only
                // held in memory.
                Assert.Contains("<nextDailyBonusTime>" + today.ToString("yyyy-MM-dd"), System.IO.File.ReadAllText(GameData.FilePath));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheSeventhDayGivesTheGunOnceThenBullets()
        {
            using (Run run = InGame())
            {
                // Saved day 6 makes day 7 next, and the first time it offers the bailiff.
                OpenWeek(run, 6, today);
                Assert.Equal("bailiff", Day(7).ToolName);
                Assert.Equal(Locale("DAILY_DAY_BONUS2"), Text("DailyDayBonusPanel/DailyBonusRewardText"));
                run.Do("click GetDailyBonusButton\nwait 1");
                Assert.True(Inventory.Instance.HasTool("bailiff"));
                // After day 7 the saved day wraps to 0 and day 7 switches to bullets; seven tools
                // are stored for the week.
                Assert.Equal(0, SavedDay);
                Assert.Equal("bullet", Day(7).ToolName);
                Assert.Equal(Locale("DAILY_DAY_BONUS2a"), Text("DailyDayBonusPanel/DailyBonusRewardText"));
                Assert.Equal(7, SaveLoadXML.GetGameData().GetArrayValue("DAILY_DAY_BONUS_TOOLS", null).Count());
                run.Do("click GetDailyBonusButton\nwait 0.1");

                // On the second pass day 7 gives bullets: five bullet entries end up in the saved
                // inventory, and day 7 stays bullet.
                OpenWeek(run, 6, today);
                Assert.Equal(Locale("DAILY_DAY_BONUS2a"), Text("DailyDayBonusPanel/DailyBonusBottomRewardText"));
                run.Do("click GetDailyBonusButton\nwait 1");
                Assert.Equal(5, SaveLoadXML.GetValue<string[]>("INVENTORY").Count(t => t == "bullet"));
                Assert.Equal("bullet", Day(7).ToolName);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void AReadyParcelOpensThenGivesItsRewardAndWaitsAnHour()
        {
            using (Run run = InGame())
            {
                // PARCEL_TIME_FIRST set to "true" and a save one second in the past make a parcel
                // ready when the game looks two seconds later.
                SaveLoadXML.GetGameData().SetValue("PARCEL_TIME_FIRST", "true");
                PanelManager.Instance.ParcelButton.Save(DateTime.Now.AddSeconds(-1));
                run.Do("wait 2");
                Assert.NotNull(GameObject.Find("ParcelButton/ParcelButtonTextActive"));
                float cash = GameData.current.cash, matches = GameData.current.cash_soft;

                run.Do("click ParcelButton");
                Assert.Equal(Locale("DAILY_BONUS4"), Text("GetParcelPanel/OpenButton/buttonText"));
                // The first Open press plays open_action and shows the amounts; the second
                // collects them and closes the panel.
                run.Do("click OpenButton");
                Assert.Equal("open_action", GameObject.Find("GetParcelPanel/parcelAnimator").GetComponent<Animator>().State);
                Assert.Equal(Locale("DAILY_BONUS5"), Text("GetParcelPanel/OpenButton/buttonText"));
                // The shown amounts are read now so the payout can be compared after collecting.
                float more = float.Parse(Text("GetParcelPanel/matchesText")), cigs = float.Parse(Text("GetParcelPanel/cigsText"));
                int tools = SaveLoadXML.GetValue<string[]>("INVENTORY", new string[0]).Length;

                run.Do("click OpenButton\nwait 1");
                Assert.Null(GameObject.Find("GetParcelPanel"));
                Assert.Equal(cash + cigs, GameData.current.cash);
                Assert.Equal(matches + more, GameData.current.cash_soft);
                Assert.Equal(tools + 1, SaveLoadXML.GetValue<string[]>("INVENTORY").Length);
                // The next parcel is 59 to 60 minutes away; the range allows for the time the test
                // takes.
                Assert.InRange((PanelManager.Instance.ParcelButton.nextParcelTime - DateTime.Now).TotalMinutes, 59, 60);
                Assert.NotNull(GameObject.Find("ParcelButton/ParcelButtonText"));
                // The button returns to the origin; while a parcel is waiting it sits at (100, 0,
                // 0), as the next test shows.
                Assert.Equal(Vector3.zero, PanelManager.Instance.ParcelButton.transform.localPosition);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheFirstParcelShowsReadyThenTheWaitTurnsIntoTheParcel()
        {
            using (Run run = InGame())
            {
                // On a fresh game the first parcel shows ready, yet clicking it opens the wait
                // panel with a timer starting at 00:19:.
                run.Do("wait 2");
                Assert.NotNull(GameObject.Find("ParcelButton/ParcelButtonTextActive"));
                run.Do("click ParcelButton");
                Assert.StartsWith("00:19:", Text("WaitParcelPanel/timerText"));
                run.Do("wait 2");
                Assert.NotNull(GameObject.Find("ParcelButton/ParcelButtonText"));

                // Saving the current time makes the parcel due, and within two seconds the wait
                // panel gives way to the parcel panel.
                PanelManager.Instance.ParcelButton.Save(DateTime.Now);
                run.Do("wait 2");
                Assert.Null(GameObject.Find("WaitParcelPanel"));
                Assert.NotNull(GameObject.Find("Screens/GetParcelPanel"));
                Assert.Equal(new Vector3(100, 0, 0), PanelManager.Instance.ParcelButton.transform.localPosition);
                Assert.Empty(run.Errors);
            }
        }
    }
}
