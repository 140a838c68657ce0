/*
 * Drives the match-3 mini-game through the in-game scene and checks how moves, purchases, exits,
 * time limits and board effects behave. Most tests call Open, which seeds energy and cash before
 * the screen opens, so the HUD starts from known values. The board tests instead build a
 * standalone 5x2 field with Board and crush slots directly. Animated steps are advanced with
 * run.Do wait commands or Player.Frame, so each assertion sits between the steps whose timing it
 * checks. Every Run is disposed at the end of its using block.
 */
using System.Collections.Generic;
using MatchTreeEngine;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Game.Tests.GameTests;

namespace Game.Tests
{
    public class Match3Tests
    {
        /// <summary>The game scene with the match-3 screen opened from its daytime action.</summary>
        static Run Open(float energy, float cash = 25f)
        {
            Run run = InGame();
            // Both values are written before the click on Action4, so the labels and offers read
            // them when the screen opens.
            PlayerInfo.Instance.energy = energy;
            GameData.current.cash = cash;
            // The clock is set before the click, because that click is what opens the screen.
            SetTime(800);
            run.Do("click Action4");
            return run;
        }

        [Fact]
        public void MovesMirrorEnergyBothWays()
        {
            // Energy 7.6 shows as 7 moves. After one move, energy reads exactly 6 rather than 6.6,
            // so energy and the move count follow each other in both directions.
            using (Run run = Open(energy: 7.6f))
            {
                Assert.Equal("7", Text("Match3/TargetPanel/Moves/labelMoves"));
                Assert.Equal("0", Text("Match3/TargetPanel/Score/labelScore"));
                Assert.Equal("1", Text("Targets/Target0/count"));
                // On a move-limited level the time panel is hidden. While the game is open, the
                // cash plus button and the main time panel are hidden too; the exit tests check
                // that they come back.
                Assert.False(Shown("Match3/TargetPanel/Time"));
                Assert.False(PanelManager.Instance.CashPanel.Plus.activeSelf);
                Assert.False(Shown("TimePanel"));

                run.Do("send Game Move 0,0");
                Assert.Equal(6, PlayerInfo.Instance.energy);
                Assert.Equal("6", Text("Match3/TargetPanel/Moves/labelMoves"));
                // The energy indicator and the emptied slot at (0,0) are only checked after 1.1
                // seconds, once the move has played out.
                run.Do("wait 1.1");
                Assert.Equal("6", Text("Match3/energyIndicator/textCounter"));
                Assert.Null(FieldAssistant.main.GetSlot(0, 0).chip);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void OutOfMovesBuysFiveForAHundredCigarettesOrOpensTheShop()
        {
            // With one energy, a single move leaves zero and brings up the energy offer. Further
            // moves are then ignored, so the chip at (2,0) stays.
            using (Run run = Open(energy: 1, cash: 250))
            {
                run.Do("send Game Move 0,0");
                Assert.True(Shown("Match3/merchantEnergyPanel"));
                run.Do("send Game Move 2,0");
                Assert.NotNull(FieldAssistant.main.GetSlot(2, 0).chip);

                // Buying costs 100 cash (250 -> 150), sets energy to 5, updates the moves label
                // and closes the offer.
                run.Do("click merchantEnergyPanel/Buy");
                Assert.Equal(150, GameData.current.cash);
                Assert.Equal(5, PlayerInfo.Instance.energy);
                Assert.Equal("5", Text("Match3/TargetPanel/Moves/labelMoves"));
                Assert.False(Shown("Match3/merchantEnergyPanel"));

                // Moves at (2,0), (2,1), (2,2), (2,0) and (2,1) use up the five bought moves, and
                // the offer returns.
                for (int i = 0; i < 5; i++) run.Do("send Game Move 2," + (i % 3));
                Assert.True(Shown("Match3/merchantEnergyPanel"));
                // With 99 cash, one short of the price, Buy opens the shop screen instead. It also
                // closes the offer and changes the camera's culling mask, which is saved first so
                // it can be compared.
                GameData.current.cash = 99;
                Camera camera = Object.FindObjectOfType<Camera>();
                LayerMask shown = camera.cullingMask;
                run.Do("click merchantEnergyPanel/Buy");
                Assert.Equal("PurchasePanel", ScreenManager.Instance.current.name);
                Assert.Equal(0, PlayerInfo.Instance.energy);
                Assert.False(Shown("Match3/merchantEnergyPanel"));
                Assert.NotEqual(shown.value, camera.cullingMask.value);

                // Destroying the shop screen and waiting 0.1 seconds brings the offer back and
                // restores the saved culling mask.
                Object.Destroy(ScreenManager.Instance.current);
                run.Do("wait 0.1");
                Assert.True(Shown("Match3/merchantEnergyPanel"));
                Assert.Equal(shown.value, camera.cullingMask.value);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void SkippingTheOfferEndsTheGameAndRestoresTheHud()
        {
            // Opening with zero energy shows the offer at once.
            using (Run run = Open(energy: 0))
            {
                Assert.True(Shown("Match3/merchantEnergyPanel"));
                // After No, the match-3 screen is still up at 0.9 seconds and gone by 1.1. At that
                // point the cash plus button and the time panel are back, and energy stays 0.
                run.Do("click merchantEnergyPanel/No\nwait 0.9");
                Assert.True(Shown("Screens/Match3"));
                run.Do("wait 0.2");
                Assert.False(Shown("Screens/Match3"));
                Assert.True(PanelManager.Instance.CashPanel.Plus.activeSelf);
                Assert.True(Shown("TimePanel"));
                Assert.Equal(0, PlayerInfo.Instance.energy);
            }
        }

        [Fact]
        public void BombsCostTheGrenadePriceAndVictoryLocksThem()
        {
            // Each bomb purchase costs 300 (400 -> 100) and sets the counter to 3.
            using (Run run = Open(energy: 50, cash: 400))
            {
                run.Do("click bombButton");
                Assert.True(Shown("Match3/merchantWhizzbangPanel"));
                run.Do("click merchantWhizzbangPanel/Buy");
                Assert.Equal("3", Text("bombButton/counterText"));
                Assert.Equal(100, GameData.current.cash);
                Assert.False(Shown("Match3/merchantWhizzbangPanel"));
                // With bombs in stock, the bomb button no longer opens the offer.
                run.Do("click bombButton");
                Assert.False(Shown("Match3/merchantWhizzbangPanel"));

                // Two moves at (1,1) cost one energy each (50 -> 48) and clear the single target.
                // The finish panel is not up at 0.5 seconds but is by 0.7. From then on the bomb
                // and help buttons are non-interactable, and the screen closes about a second
                // later.
                run.Do("send Game Move 1,1\nsend Game Move 1,1\nwait 0.5");
                Assert.True(Shown("Match3/Game"));
                Assert.False(Shown("Match3/polsonFinish"));
                run.Do("wait 0.2");
                Assert.Equal("0", Text("Targets/Target0/count"));
                Assert.True(Shown("Match3/polsonFinish"));
                Assert.False(GameObject.Find("bombButton").GetComponent<UnityEngine.UI.Button>().interactable);
                Assert.False(GameObject.Find("Match3/helpBttn").GetComponent<UnityEngine.UI.Button>().interactable);
                Assert.Equal(48, PlayerInfo.Instance.energy);
                run.Do("wait 1");
                Assert.False(Shown("Screens/Match3"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void BombsWithoutCigarettesOpenTheShop()
        {
            // With 299 cash, one short of 300, Buy opens the shop and leaves both cash and the
            // bomb counter unchanged. Closing the shop brings the offer back.
            using (Run run = Open(energy: 50, cash: 299))
            {
                run.Do("click bombButton\nclick merchantWhizzbangPanel/Buy");
                Assert.Equal("PurchasePanel", ScreenManager.Instance.current.name);
                Assert.Equal("0", Text("bombButton/counterText"));
                Assert.Equal(299, GameData.current.cash);
                Object.Destroy(ScreenManager.Instance.current);
                run.Do("wait 0.1");
                Assert.True(Shown("Match3/merchantWhizzbangPanel"));
            }
        }

        [Fact]
        public void QuittingAnUnfinishedGameAsksFirst()
        {
            using (Run run = Open(energy: 50))
            {
                // Exit on a game in progress asks with the MG_MATCH3_EXIT hint. While the hint is
                // up, a move costs no energy.
                run.Do("click Match3/Exit");
                Assert.Contains(Localization.Instance.GetLocale("MG_MATCH3_EXIT"), run.Show("HintPanel"));
                run.Do("send Game Move 0,0");
                Assert.Equal(50, PlayerInfo.Instance.energy);
                // Answering No resumes play, so the next move costs one energy again.
                run.Do("click HintPanel/answerButtons/No");
                Assert.True(Shown("Screens/Match3"));
                run.Do("send Game Move 0,0");
                Assert.Equal(49, PlayerInfo.Instance.energy);

                // Answering Yes closes the screen and shows the cash plus button again.
                run.Do("click Match3/Exit\nclick HintPanel/answerButtons/Yes");
                Assert.False(Shown("Screens/Match3"));
                Assert.True(PanelManager.Instance.CashPanel.Plus.activeSelf);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ATimedLevelShowsTheClockAndEndsWhenTimeRunsOut()
        {
            using (Run run = InGame())
            {
                // The level profile is edited on the Match3 prefab before the screen opens. The
                // opened game therefore runs a two-second time limit, with the clock shown in
                // place of the moves.
                LevelProfile level = Player.GetPrefab("Match3").GetComponentInChildren<FieldAssistant>().level;
                level.limitation = Limitation.Time;
                level.limit = 2;
                SetTime(800);
                run.Do("click Action4");
                Assert.Equal("2", Text("Match3/TargetPanel/Time/labelTime"));
                Assert.False(Shown("Match3/TargetPanel/Moves"));
                // The clock counts down once per second (2 -> 1 after 1.1 seconds). The screen
                // stays up briefly after time runs out and is gone a second later.
                run.Do("wait 1.1");
                Assert.Equal("1", Text("Match3/TargetPanel/Time/labelTime"));
                run.Do("wait 1");
                Assert.True(Shown("Screens/Match3"));
                run.Do("wait 1");
                Assert.False(Shown("Screens/Match3"));
                Assert.Empty(run.Errors);
            }
        }

        /// <summary>A 5x2 field with a two-hit block at (2,1) and chips elsewhere.</summary>
        static FieldAssistant Board()
        {
            // LevelProfile.main is set before CreateField so the field is built from this layout.
            // The blocks array is row by row (index y*5+x), so entry 7 is (2,1) with level 2.
            FieldAssistant field = new GameObject("Board", typeof(ControlAssistant), typeof(SessionAssistant), typeof(FieldAssistant)).GetComponent<FieldAssistant>();
            LevelProfile.main = new LevelProfile { width = 5, height = 2, blocks = new[] { 0, 0, 0, 0, 0, 0, 0, 2, 0, 0 } };
            field.CreateField(false);
            return field;
        }

        /// <summary>
        /// Returns null when there is no ClipAnimation or no current clip, which the tests read as
        /// no clip playing.
        /// </summary>
        static string Clip(Component c) { return c.GetComponent<ClipAnimation>()?.current; }

        [Fact]
        public void ABlockerTakesTwoHitsAndFreesItsSlot()
        {
            using (Run run = InGame())
            {
                FieldAssistant field = Board();
                Slot slot = field.GetSlot(2, 1);
                BlockInterface block = slot.block;
                // One blocker on the board puts the session's block counter at 1.
                Assert.Equal(1, SessionAssistant.main.blockCounter);

                // The first hit drops the block's level in the field grid from 2 to 1 and starts
                // the stage-change clip.
                field.SlotCrush(2, 1, false);
                Assert.Equal(1, field.field.blocks[2, 1]);
                Assert.Equal("Asteroid_blocker_stat1_to_state2", Clip(block));
                // The second hit removes the block only after its animation. It is still in the
                // slot at 0.5 seconds and destroyed by 0.7. By then the slot holds a chip, the
                // grid reads 0 and the counter is back to 0.
                field.SlotCrush(2, 1, false);
                run.Do("wait 0.5");
                Assert.Same(block, slot.block);
                run.Do("wait 0.2");
                Assert.False(block);
                Assert.Null(slot.block);
                Assert.NotNull(slot.chip);
                Assert.Equal(0, field.field.blocks[2, 1]);
                Assert.Equal(0, SessionAssistant.main.blockCounter);
                Assert.Empty(run.Errors);
            }
        }

        static Chip Bomb(Slot slot, eDirectionChip direction)
        {
            if (slot.chip) Object.DestroyImmediate(slot.chip.gameObject);
            Chip bomb = new GameObject("CrossBomb", typeof(Chip), typeof(CrossBomb)).GetComponent<Chip>();
            bomb.direction = direction;
            slot.SetChip(bomb);
            return bomb;
        }

        [Fact]
        public void ACrossBombCrushesItsColumnOrItsRowOutward()
        {
            using (Run run = InGame())
            {
                FieldAssistant field = Board();
                // A bomb facing vTop at (2,0) reaches the blocker at (2,1), taking it from level 2
                // to 1, and leaves the row chip at (1,0) untouched.
                Chip bomb = Bomb(field.GetSlot(2, 0), eDirectionChip.vTop);
                run.Do("wait 0.1");
                field.SlotCrush(2, 0, false);
                run.Do("wait 1");
                Assert.False(bomb);
                Assert.Equal(1, field.GetSlot(2, 1).block.level);
                Assert.NotNull(field.GetSlot(1, 0).chip);

                bomb = Bomb(field.GetSlot(2, 0), eDirectionChip.hLeft);
                // A horizontal bomb is turned 90 degrees about z.
                Assert.Equal(90f, bomb.transform.localEulerAngles.z, 1);
                field.SlotCrush(2, 0, false);
                List<string> order = new List<string>();
                // Each frame, the loop records as one string the row slots other than x=2 that
                // have newly lost their chip, with each x counted once. Slots 1 and 3 must empty
                // together before 0 and 4, so the row is crushed outward on both sides at once.
                for (int frame = 0; frame < 30; frame++)
                {
                    Player.Frame();
                    string gone = "";
                    for (int x = 0; x < 5; x++)
                        if (x != 2 && field.GetSlot(x, 0).chip == null && !order.Exists(o => o.Contains(x.ToString()))) gone += x;
                    if (gone != "") order.Add(gone);
                    // While the first pair empties, the slot at (4,0) has gravity off; by the end
                    // it is on again.
                    if (gone == "13") Assert.False(field.GetSlot(4, 0).gravity);
                }
                Assert.Equal(new[] { "13", "04" }, order);
                Assert.True(field.GetSlot(4, 0).gravity);
                // The chip at (1,1), outside the row, survives.
                Assert.NotNull(field.GetSlot(1, 1).chip);
                Assert.False(bomb);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ALaserJoinsTheChipsItIsGivenInTurn()
        {
            using (Run run = InGame())
            {
                FieldAssistant field = Board();
                // The chip at (3,0) is marked as already destroing. The near and far chips are
                // each placed 2 units from the laser's start at the origin.
                Chip near = field.GetSlot(0, 0).chip, far = field.GetSlot(1, 0).chip, taken = field.GetSlot(3, 0).chip;
                near.transform.position = new Vector3(0, 2, 0);
                far.transform.position = new Vector3(2, 0, 0);
                taken.destroing = true;
                // The laser object has a LineRenderer child named line and children named tail and
                // head before Initialize is called.
                GameObject laser = new GameObject("Laser", typeof(LazerEffect));
                LineRenderer line = new GameObject("line", typeof(LineRenderer)).GetComponent<LineRenderer>();
                line.transform.SetParent(laser.transform);
                new GameObject("tail").transform.SetParent(laser.transform);
                new GameObject("head").transform.SetParent(laser.transform);

                laser.GetComponent<LazerEffect>().Initialize(Vector3.zero, new[] { far, taken, near });
                List<Chip> struck = new List<Chip>();
                // The loop stops as soon as the laser has destroyed itself. Each chip that starts
                // the DestroyingFromElectricity clip must carry an ElectricityEffect child, and is
                // recorded once, in strike order.
                for (int frame = 0; frame < 30 && laser; frame++)
                {
                    foreach (Chip chip in new[] { near, far, taken })
                        if (Clip(chip) == "DestroyingFromElectricity" && !struck.Contains(chip))
                        {
                            Assert.NotNull(chip.transform.Find("ElectricityEffect"));
                            struck.Add(chip);
                        }
                    Player.Frame();
                }
                // Given far, taken, near, the laser strikes near and then far and skips the chip
                // already marked destroing. The line ends with two points, and afterwards near's
                // clip is cleared and far's effect child is gone.
                Assert.Equal(new[] { near, far }, struck);
                Assert.Equal(2, line.positionCount);
                Assert.False(laser);
                Assert.Null(Clip(near));
                Assert.Null(far.transform.Find("ElectricityEffect"));
                Assert.Empty(run.Errors);
            }
        }
    }
}
