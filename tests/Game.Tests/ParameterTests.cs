/*
 * Exercises the Parameter kinds that events use: CreateParameter and ChangeStart pick the subtype
 * by name, ChangeStat applies a change with its bounds and HUD effects, GetModifier returns a
 * chance weight or -999 when blocked, and Verify gives a yes or no. Each case runs inside a fresh
 * InGame run, so PlayerInfo, the inventory and saved keys start clean. Several asserts depend on
 * earlier ChangeStat calls in the same case, so their order matters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class ParameterTests
    {
        /// <summary>
        /// The arguments go in as stat, value, event name, but CreateParameter takes stat, event
        /// name, value.
        /// </summary>
        static Parameter K(string stat, float value, string eventName = "")
        {
            return Parameter.CreateParameter(stat, eventName, value);
        }

        static PlayerInfo P { get { return PlayerInfo.Instance; } }

        [Fact]
        public void ChangeStartTurnsEntriesIntoTheirKindsAndReportsUnknownOnes()
        {
            using (InGame())
            {
                // ChangeStart rewrites the list in place: "body" becomes the body subtype, "stat"
                // keeps its event name, and "flying" stays a plain Parameter.
                List<Parameter> list = new List<Parameter> { new Parameter("body", "", 1), new Parameter("stat", "energy", 5), new Parameter("flying", "", 1) };
                Assert.True(Parameter.ChangeStart(list));
                Assert.IsType<body>(list[0]);
                Assert.Equal("energy", list[1].event_name);
                Assert.Equal(typeof(Parameter), list[2].GetType());
                Assert.IsType<tunnel>(Parameter.CreateParameter("x", "tunnel", 1, false));
                // A list holding only "mood" makes ChangeStart return false.
                Assert.False(Parameter.ChangeStart(new List<Parameter> { new Parameter("mood", "", 0) }));
                // "GameData" is not a parameter kind, so no parameter is created.
                Assert.Null(K("GameData", 1));
            }
        }

        [Fact]
        public void StatsStayWithinTheirBounds()
        {
            using (InGame())
            {
                // Body is capped at max_str and floored at 0, guard_rep floored at -200,
                // inmate_rep capped at 200, tunnel capped at 100 and health floored at 0.
                K("body", 500).ChangeStat();
                Assert.Equal(P.max_str, P.body);
                K("body", -900).ChangeStat();
                Assert.Equal(0, P.body);
                K("guard_rep", -500).ChangeStat();
                Assert.Equal(-200, P.guard_rep);
                K("inmate_rep", 500).ChangeStat();
                Assert.Equal(200, P.inmate_rep);
                // A rise in inmate_rep sets the up icon on the action panel.
                Assert.Equal("up_icon", PanelManager.Instance.ActionPanel.InmaterepChangeIcon.sprite.name);
                K("tunnel", 150).ChangeStat();
                Assert.Equal(100, P.tunnel);
                K("health", -300).ChangeStat();
                Assert.Equal(0, P.health);
                // Here the modifier is the value times the current stat: 0.1 × 200 = 20.
                Assert.Equal(20f, K("inmate_rep", 0.1f).GetModifier());
            }
        }

        [Fact]
        public void ConstantReputationSetsTheValueAndShowsTheWholeChange()
        {
            using (InGame())
            {
                P.guard_rep = 20.5f;
                // A constant kind sets the stat outright and shows the whole change: 50 − 20.5 is
                // displayed as "+29".
                K("guard_rep_const", 50).ChangeStat();
                Assert.Equal(50, P.guard_rep);
                Assert.Equal("+29", GameObject.Find("GuardRepText/ParameterChangeEffect(Clone)").GetComponent<UnityEngine.UI.Text>().text);

                P.inmate_rep = 300;
                K("inmate_rep_const", 250).ChangeStat();
                // Setting 250 still clamps to 200.
                Assert.Equal(200, P.inmate_rep);
                // Time runs until the earlier change effects expire, so the check below sees only
                // what this change creates.
                Player.Run(1.1f);
                K("inmate_rep_const", 200).ChangeStat();
                // Setting the value it already holds creates no change effect and hides the icon.
                Assert.Null(GameObject.Find("InmateRepText/ParameterChangeEffect(Clone)"));
                Assert.False(PanelManager.Instance.ActionPanel.InmaterepChangeIcon.gameObject.activeSelf);
            }
        }

        [Fact]
        public void HealthGainsGrowWithToughnessAndFlashTheHud()
        {
            using (InGame())
            {
                P.health = 50;
                // With the tough trait, a gain of 10 adds 15 (50 to 65), while a loss of 10 takes
                // off only 10 (65 to 55).
                K("trait", 1, "tough").ChangeStat();
                K("health", 10).ChangeStat();
                Assert.Equal(65, P.health);
                // A health change turns on the HUD flash, which is off again after 1.5 seconds.
                Assert.True(PanelManager.Instance.ActionPanel.HealthText.GetComponent<GUIEffect>().status);
                K("health", -10).ChangeStat();
                Assert.Equal(55, P.health);
                Player.Run(1.5f);
                Assert.False(PanelManager.Instance.ActionPanel.HealthText.GetComponent<GUIEffect>().status);
            }
        }

        [Fact]
        public void StateKindsKeepTheirKeysInTheRun()
        {
            using (InGame())
            {
                // An unset state blocks with -999; after ChangeStat stores value 2 under DOOR, the
                // state check verifies.
                Assert.Equal(-999f, K("state", 0, "DOOR").GetModifier());
                K("state", 2, "DOOR").ChangeStat();
                Assert.True(K("state", 0, "DOOR").Verify());
                Assert.False(K("no_state", 0, "DOOR").Verify());
                // no_state removes the key.
                K("no_state", 0, "DOOR").ChangeStat();
                Assert.False(SaveLoadXML.HasKey("DOOR"));

                K("state_key", 1, "KEY").ChangeStat();
                // After KEY is set to 1, value 0 passes with 0 and value -1 blocks; applying -1
                // removes the key again.
                Assert.Equal(0f, K("state_key", 0, "KEY").GetModifier());
                Assert.Equal(-999f, K("state_key", -1, "KEY").GetModifier());
                K("state_key", -1, "KEY").ChangeStat();
                Assert.False(K("state_key", 0, "KEY").Verify());

                P.day = 4;
                K("state_value_counter", 3, "DUE").ChangeStat();
                // state_value_counter stores the current day plus the value: 4 + 3 = 7.
                Assert.Equal(7f, SaveLoadXML.GetValue<float>("DUE"));

                // With nothing purchased, value -1 verifies; once the product's flag is set, value
                // 0 verifies.
                Assert.True(K("purchased_product", -1, "mega_sale").Verify());
                SaveLoadXML.GetGameData().SetValue("mega_sale", true);
                Assert.True(K("purchased_product", 0, "mega_sale").Verify());
            }
        }

        [Fact]
        public void TraitsAndTriggersWeighChancesAndTimedTriggersRunOut()
        {
            using (InGame())
            {
                // Without the trait the check blocks; once it is added, value 0 weighs 0 and value
                // 2 weighs 1.
                Assert.Equal(-999f, K("trait", 0, "tough").GetModifier());
                K("trait", 1, "tough").ChangeStat();
                Assert.Equal(0f, K("trait", 0, "tough").GetModifier());
                Assert.Equal(1f, K("trait", 2, "tough").GetModifier());
                K("trait", 2, "tough").ChangeStat();
                // After value 2 is applied, CheckTrait reports 0 for the trait.
                Assert.Equal(0f, P.CheckTrait("tough", true));

                Assert.True(K("no_negative_trait", 0).Verify());
                // A single active negative trait makes no_negative_trait fail.
                P.traitList.Add(new Trait { name = "ugly", negative = true, status = true });
                Assert.False(K("no_negative_trait", 0).Verify());

                K("trigger", 1, "alarm").ChangeStat();
                // Setting the trigger puts it on a cooldown list with three days, and while it
                // runs the trigger weighs its value.
                Assert.Equal(3f, K("trigger", 3, "alarm").GetModifier());
                Assert.Equal(3, WorldTime.Instance.triggerCooldownList.Find(x => x.event_name == "alarm").cdDay);
                for (int day = 0; day < 3; day++)
                {
                    Assert.Equal(0f, K("trigger", 0, "alarm").GetModifier());
                    // Moving the clock to late evening and then to early morning passes one day.
                    SetTime(1790);
                    SetTime(400);
                }
                // After three days the trigger blocks, and value 0 clears its cooldown entry.
                Assert.Equal(-999f, K("trigger", 0, "alarm").GetModifier());
                K("trigger", 0, "alarm").ChangeStat();
                Assert.Empty(WorldTime.Instance.triggerCooldownList);
            }
        }

        [Fact]
        public void DeadlinesAndShowCountsBlockWhenTheyRunOut()
        {
            using (InGame())
            {
                Parameter window = K("day_counter", 2);
                // day_counter 2 passes while the day is below 2 and blocks from day 2 on.
                Assert.Equal(0f, window.GetModifier());
                P.day = 2;
                Assert.Equal(-999f, window.GetModifier());

                Parameter shown = K("showed_counter", 2);
                // With a count of 2, Verify passes twice, fails on the third call and passes again
                // on the fourth.
                Assert.True(shown.Verify());
                Assert.True(shown.Verify());
                Assert.False(shown.Verify());
                Assert.True(shown.Verify());

                // Energy starts at 100 in a fresh game, as the 100 − 30 = 70 assert in another
                // case shows, so 2.9 verifies and 101 blocks.
                Assert.True(K("stat", 2.9f, "energy").Verify());
                Assert.Equal(-999f, K("stat", 101, "energy").GetModifier());
            }
        }

        [Fact]
        public void ItemKindsLookAtTheInventory()
        {
            using (InGame())
            {
                Assert.False(K("item_oneof", 0, "rope").Verify());
                // no_item blocks without the tool; once 3 ropes are held, it returns its value.
                Assert.Equal(-999f, K("no_item", 4, "rope").GetModifier());
                Inventory.Instance.AddTool("rope", 3);
                Assert.True(K("item_oneof", 0, "rope").Verify());
                Assert.Equal(4f, K("no_item", 4, "rope").GetModifier());
                // Removing 2 of the 3 ropes leaves one; removing 1 more leaves none.
                K("no_item", 2, "rope").ChangeStat();
                Assert.True(Inventory.Instance.HasTool("rope"));
                K("no_item", 1, "rope").ChangeStat();
                Assert.False(Inventory.Instance.HasTool("rope"));
            }
        }

        [Fact]
        public void CurrencyKindsChangeTheGameDataThroughThePanels()
        {
            using (Run run = InGame())
            {
                // Cash never drops below 0.
                K("cash", -40).ChangeStat();
                Assert.Equal(0, GameData.current.cash);
                K("cash_show", 7).ChangeStat();
                K("cash_soft", 5).ChangeStat();
                K("cash_soft_show", 5).ChangeStat();
                // The show kinds add the same way as the plain ones: cash 0 + 7, matches 5 + 5.
                Assert.Equal(7, GameData.current.cash);
                Assert.Equal(10, GameData.current.cash_soft);
                // The modifier is again the value times the current stat: 2 × 10 = 20.
                Assert.Equal(20f, K("cash_soft", 2).GetModifier());
                run.Do("wait 1");
                // The panel text reaches the new value only after a second.
                Assert.Equal("10", Text("TopPanel/CashSoftPanel"));
                Assert.Equal(7, GameData.current.cash);
            }
        }

        [Fact]
        public void StatBonusScalesReputationWithCharisma()
        {
            using (InGame())
            {
                // With charisma 60, a gain of 10 becomes 16 and a loss of 10 becomes 4, which
                // matches 1.6 and 0.4 times the value.
                P.charisma = 60;
                K("stat_bonus", -10, "inmate_rep").ChangeStat();
                Assert.Equal(-4, P.inmate_rep, 3);
                K("stat_bonus", 10, "inmate_rep").ChangeStat();
                Assert.Equal(12, P.inmate_rep, 3);
                K("stat_bonus", 10, "guard_rep").ChangeStat();
                Assert.Equal(16, P.guard_rep, 3);
                K("mind", 2).ChangeStat();
                K("charisma", 1).ChangeStat();
                K("energy", -30).ChangeStat();
                // Mind 0 + 2, charisma 60 + 1 and energy 100 − 30.
                Assert.Equal(new[] { 2f, 61f, 70f }, new[] { P.mind, P.charisma, P.energy });
                Assert.Equal(0f, K("hygiene", 5).GetModifier());
            }
        }

        [Fact]
        public void TimeSetMovesTheClockAndTheSlot()
        {
            using (InGame())
            {
                // 800 minutes is 13:20, which falls in event slot 1; 100 minutes falls in no slot,
                // so the id is -1.
                K("time_set", 800).ChangeStat();
                Assert.Equal(1, EventManager.Instance.current_event_id);
                // One frame is needed before the clock display shows the new time.
                Player.Frame();
                Assert.Equal("13:20", Text("TimePanel/displayTime"));
                K("time_set", 100).ChangeStat();
                Assert.Equal(-1, EventManager.Instance.current_event_id);
            }
        }

        [Fact]
        public void RequirementsAndChanceModifiersAddUp()
        {
            using (InGame())
            {
                GameObject holder = new GameObject("holder");
                // The holder stays inactive until both components have their lists, so they are
                // already filled when the object turns on.
                holder.SetActive(false);
                RequireStatAction require = holder.AddComponent<RequireStatAction>();
                require.requirements.Add(new Parameter("stat", "energy", 50));
                ChanceModifier modifier = holder.AddComponent<ChanceModifier>();
                // The private modifiers list is reached by name through the host.
                List<Parameter> modifiers = Host.Blank.Get<List<Parameter>>(modifier, "modifiers");
                modifiers.Add(new Parameter("tunnel", "", 2));
                modifiers.Add(new Parameter("body", "", 1));
                holder.SetActive(true);

                P.tunnel = 3;
                P.body = 4;
                // Each modifier is its value times the stat: 2 × 3 + 1 × 4 = 10.
                Assert.Equal(10f, modifier.GetModifier());
                P.energy = 10;
                Assert.False(require.Verify());
                // Once the requirement on the same holder fails, the chance modifier gives 0.
                Assert.Equal(0f, modifier.GetModifier());
            }
        }

        [Fact]
        public void RandomEventsGoByChanceWithFailEventsLast()
        {
            using (InGame(seed: 7))
            {
                // Each event is a new object added to the controller's list, with its chance set
                // directly.
                RandomEventController controller = new GameObject("events").AddComponent<RandomEventController>();
                GeneralEvent Make(string name, float chance, string tag = "Untagged")
                {
                    GeneralEvent e = new GameObject(name).AddComponent<GeneralEvent>();
                    e.tag = tag;
                    Host.Blank.Set(e, "baseChance", chance);
                    controller.randomEventList.Add(e);
                    return e;
                }
                GeneralEvent fail = Make("fail", 150, "FailEvent");
                GeneralEvent never = Make("never", 0);
                // With only a fail event and a zero-chance event in the list, the fail event is
                // picked.
                Assert.Same(fail, controller.GetRandomEvent());
                GeneralEvent sure = Make("sure", 150);
                // A fail event is not picked while an ordinary event can win; with seed 7 "sure"
                // wins all five draws.
                for (int i = 0; i < 5; i++) Assert.Same(sure, controller.GetRandomEvent());

                never.gameObject.AddComponent<ChanceModifier>();
                Host.Blank.Set(sure, "baseChance", 0f);
                Host.Blank.Set(controller, "commonChance", 0);
                // With every chance at zero and commonChance 0, no event is picked.
                Assert.Null(controller.GetRandomEvent());
            }
        }
    }
}
