/*
 * Tests for the cigarette shop, the matches shop, the starter pack offer and the bailiff's gun.
 * Each test drives a game run through scripted clicks, messages and waits, then checks the
 * screens, the saved currencies and the log. Every Run sits in a using block so it is disposed at
 * the end of the test, and most tests finish by asserting that the run logged no errors. Purchases
 * go through Store, which answers "not paid" unless Store.PayNext was called first. The Product
 * helper tells whether a purchase was recorded.
 */
using System;
using BRILATIA.Iap;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Builds a purchased_product record for the id with the given value and returns what its
        /// Verify reports. The tests check both the default 0 and -1, and exactly one of them
        /// holds: -1 after an unpaid attempt, 0 after a paid purchase.
        /// </summary>
        static bool Product(string id, float value = 0)
        {
            return new purchased_product("purchased_product", id, value).Verify();
        }

        [Fact]
        public void TheShopInTheMenuReturnsToTheCharacterChoice()
        {
            // A plain Run starts in the main menu, so the shop here is opened from the menu's top
            // panel rather than in play.
            using (Run run = new Run())
            {
                // Return has to bring back the character choice: the shop panel must be gone and
                // Canvas/NewGamePanel shown again.
                run.Do("click TopPanel/CashPanel\nclick PurchasePanel/Return");
                Assert.Null(GameObject.Find("PurchasePanel"));
                Assert.NotNull(GameObject.Find("Canvas/NewGamePanel"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ThePlusOpensTheShopWhereBuyingIsNotPaid()
        {
            // Online, so the purchase buttons reach the store; the offline test below shows that
            // the default InGame() never asks it.
            using (Run run = InGame(offline: false))
            {
                run.Do("click CashPanel");
                // While the shop is the current screen, the plus signs on both currency panels are
                // hidden.
                Assert.Equal("PurchasePanel", ScreenManager.Instance.current.name);
                Assert.Null(GameObject.Find("CashPanel/Plus"));
                Assert.Null(GameObject.Find("CashSoftPanel/Plus"));
                // A second click on the cash panel while the shop is open must not stack another
                // screen: the screen manager keeps a single child.
                run.Do("click CashPanel");
                Assert.Equal(1, ScreenManager.Instance.transform.childCount);

                // Buy1 asks the store for cigs_500, and the one-second wait lets its answer
                // arrive. Because PayNext was not called, the answer is unpaid and cash stays at
                // the 25 the game starts with.
                run.Do("click Buy1\nwait 1");
                Assert.Contains("Store: cigs_500 not paid", run.Logs);
                Assert.Equal(25, GameData.current.cash);
                Assert.False(Product("cigs_500"));
                Assert.True(Product("cigs_500", -1));

                // Closing the shop clears the current screen and brings both plus signs back.
                run.Do("click Return");
                Assert.Null(ScreenManager.Instance.current);
                Assert.NotNull(GameObject.Find("CashPanel/Plus"));
                Assert.NotNull(GameObject.Find("CashSoftPanel/Plus"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void OfflineTheShopShowsNotConnectedAndAsksNoStore()
        {
            using (Run run = InGame())
            {
                // Offline, Buy0 only shows the NOT_CONNECTED hint, and no log line starting with
                // "Store:" may appear.
                run.Do("click CashPanel\nclick Buy0");
                Assert.Equal(Localization.Instance.GetLocale("NOT_CONNECTED"), Text("HintPanel/messageText"));
                Assert.DoesNotContain(run.Logs, l => l.StartsWith("Store:"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void CashCountsToItsValueStaysAtZeroOrAboveAndIsSaved()
        {
            using (Run run = InGame(offline: false))
            {
                // Action1 opens an event. The +15 matches added while it is up must not be shown
                // until Answer0 closes it.
                run.Do("click Action1");
                PlayerInfo.Instance.CashSoftPanel.AddCash(15f);
                run.Do("wait 0.1");
                Assert.DoesNotContain("\"+15\"", run.Show("CashSoftPanel"));
                run.Do("click Answer0");
                Assert.Contains("\"+15\"", run.Show("CashSoftPanel"));
                // Taking 40 from the 25 cigarettes stops at 0 rather than going negative; the
                // two-second wait lets both counters roll to their values.
                PlayerInfo.Instance.CashPanel.AddCash(-40f);
                run.Do("wait 2");
                Assert.Equal("0", Text("TopPanel/CashPanel"));
                Assert.Equal("15", Text("TopPanel/CashSoftPanel"));
                // Reloading reads the values back from the save, proving both the clamp and the
                // gain were stored.
                GameData.Reload();
                Assert.Equal(0, GameData.current.cash);
                Assert.Equal(15, GameData.current.cash_soft);
            }
        }

        [Fact]
        public void MatchesAreTradedForCigarettesOrTheShopOpens()
        {
            using (Run run = InGame(offline: false))
            {
                // Buy0 in the matches shop trades cigarettes for matches: 25 becomes 20 and the
                // matches go from 0 to 100. The cash panel's plus stays visible.
                run.Do("click CashSoftPanel\nclick PurchaseMatchPanel/Buy0");
                Assert.Equal(100, GameData.current.cash_soft);
                Assert.Equal(20, GameData.current.cash);
                Assert.NotNull(GameObject.Find("CashPanel/Plus"));

                // Buy1 spends nothing here. It opens the cigarette shop on top of the matches
                // shop, and cash stays at 20.
                run.Do("click PurchaseMatchPanel/Buy1");
                Assert.Equal("PurchasePanel", ScreenManager.Instance.current.name);
                Assert.Equal(20, GameData.current.cash);
                // Closing the cigarette shop returns to the matches shop, which still hides the
                // matches plus until it is closed too.
                run.Do("click PurchasePanel/Return");
                Assert.Null(GameObject.Find("CashSoftPanel/Plus"));
                run.Do("click PurchaseMatchPanel/Return");
                Assert.NotNull(GameObject.Find("CashSoftPanel/Plus"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheStarterPackIsOfferedAndItsButtonCountsDownAfterLater()
        {
            using (Run run = InGame(offline: false))
            {
                // The button's starting x is kept so its shift after "Later" can be measured.
                float x = PanelManager.Instance.StarterPackButton.transform.localPosition.x;
                // The offer is opened by sending the button its CreateStarterPackPanel message.
                // The first offer shows 2000 matches and the gun.
                run.Do("send StarterPackButton CreateStarterPackPanel");
                Assert.Equal(Localization.Instance.GetLocale("STRARTER_PACK"), Text("StarterPackPanel/headerText"));
                Assert.Equal("2000", Text("StarterPackPanel/matchesNumberText"));
                Assert.Equal(Localization.Instance.GetLocale("STARTER_GUN"), Text("StarterPackPanel/gunText"));

                // Unpaid, the pack grants nothing: cash stays 25, there is no bailiff tool and no
                // purchase record.
                run.Do("click StarterPackPanel/Buy\nwait 1");
                Assert.Contains("Store: starter_pack_a not paid", run.Logs);
                Assert.Equal(25, GameData.current.cash);
                Assert.False(Inventory.Instance.HasTool("bailiff"));
                Assert.False(Product("starter_pack_a"));

                // "Later" closes the panel, slides the button 152 units left and starts a
                // countdown beginning with "29:5".
                run.Do("click Later\nwait 1");
                Assert.Null(GameObject.Find("StarterPackPanel"));
                Assert.Equal(x - 152, PanelManager.Instance.StarterPackButton.transform.localPosition.x);
                Assert.StartsWith("29:5", Text("StarterPackButton/timeText"));

                // Once the empty bailiff's gun is owned, the offer swaps the gun for 5 bullets.
                Inventory.Instance.AddTool("bailiff_empty", 1);
                run.Do("click StarterPackButton");
                Assert.Equal("5", Text("StarterPackPanel/gunNumberText"));
                Assert.Equal(Localization.Instance.GetLocale("STARTER_BULLET"), Text("StarterPackPanel/gunText"));
                Assert.Empty(run.Errors);
            }
        }

        /// <summary>Lets the offer on the button run out: its end has passed at the countdown's next tick, one more offer was asked for meanwhile.</summary>
        static void RunOut(Run run)
        {
            // Moving the saved offer time one second into the past makes the countdown treat the
            // offer as over.
            SaveLoadXML.SetValue(StarterPackScreen.STARTER_PACK_SCREEN_TIME, DateTime.Now.AddSeconds(-1));
            run.Do("click Later\nsend StarterPackButton CreateStarterPackPanel");
            run.Do("wait 2");
            Assert.Null(GameObject.Find("StarterPackPanel"));
            // The extra 302 seconds let the next offer's panel open, and the callers read its
            // header right after.
            run.Do("wait 302");
        }

        [Fact]
        public void WhenAnOfferRunsOutTheNextInTheChainComes()
        {
            using (Run run = InGame(offline: false))
            {
                // The chain runs from the first pack to STARTER_SALE and then to STARTER_LAST, one
                // step each time an offer runs out.
                run.Do("send StarterPackButton CreateStarterPackPanel");
                RunOut(run);
                Assert.Equal(Localization.Instance.GetLocale("STARTER_SALE"), Text("StarterPackPanel/headerText"));
                RunOut(run);
                Assert.Equal(Localization.Instance.GetLocale("STARTER_LAST"), Text("StarterPackPanel/headerText"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void APaidAnswerGrantsThePackAndHidesTheOffer()
        {
            using (Run run = InGame(offline: false))
            {
                run.Do("send StarterPackButton CreateStarterPackPanel");
                // PayNext makes the store's next answer a paid one.
                Store.PayNext();
                run.Do("click StarterPackPanel/Buy\nwait 1");
                // The paid pack adds 1000 cigarettes to the 25, sets matches to 2000 and grants
                // the bailiff's gun. Its record now verifies with the default value 0 and no
                // longer with -1.
                Assert.Equal(1025, GameData.current.cash);
                Assert.Equal(2000, GameData.current.cash_soft);
                Assert.True(Inventory.Instance.HasTool("bailiff"));
                Assert.True(Product("starter_pack_a"));
                Assert.False(Product("starter_pack_a", -1));
                Assert.Null(GameObject.Find("StarterPackPanel"));
                Assert.Null(GameObject.Find("Canvas/gunImage"));
                // The offer is hidden: the panel and the gun image are gone, and the button sits
                // at x 152.
                Assert.Equal(152, PanelManager.Instance.StarterPackButton.transform.localPosition.x);

                // After a reload the product is still marked in the saved state. A later Buy0 in
                // the cigarette shop without PayNext leaves cash at 1025.
                GameData.Reload();
                Assert.True(SaveLoadXML.HasStateProduct("starter_pack_a"));
                run.Do("click CashPanel\nclick Buy0");
                Assert.Equal(1025, GameData.current.cash);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void TheBailiffsGunIsEquippedForMatchesOrTheMatchesShopOpens()
        {
            using (Run run = InGame(offline: false))
            {
                // With too few matches, Buy opens the matches shop instead of granting the gun.
                run.Do("send Screens CreateScreen BailiffPurchasesPanel\nclick BailiffPurchasesPanel/Buy");
                Assert.Equal("PurchaseMatchPanel", ScreenManager.Instance.current.name);
                Assert.False(Inventory.Instance.HasTool("bailiff"));

                // At 1200 matches the gun is bought for 1000, leaving 200. A Canvas/image appears
                // and is gone within a second, together with the purchase panel.
                GameData.current.cash_soft = 1200;
                run.Do("click BailiffPurchasesPanel/Buy");
                Assert.True(Inventory.Instance.HasTool("bailiff"));
                Assert.Equal(200, GameData.current.cash_soft);
                Assert.NotNull(GameObject.Find("Canvas/image"));
                run.Do("wait 1");
                Assert.Null(GameObject.Find("Canvas/image"));
                Assert.Null(GameObject.Find("BailiffPurchasesPanel"));
                Assert.Empty(run.Errors);
            }
        }
    }
}
