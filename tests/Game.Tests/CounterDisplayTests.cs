/*
 * Checks counter displays that react to a number: an animator state played at one value, a float
 * parameter filled toward a fraction of a full value, the sound of a cash count, and a fill bar's
 * text after it is hidden and shown. Objects are built inside Player.Build and time moves only
 * through Player.Run, so each assertion sees the state after exactly the seconds simulated so far.
 */
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class CounterDisplayTests
    {
        [Fact]
        public void CounterMessageReachesAnimatorDisplays()
        {
            using (Run run = new Run())
            {
                PlayAnimationOnCounterValueContoller play = null;
                AnimatorFloatCounter fill = null;
                Player.Build(() =>
                {
                    // The counter plays Full at value 3; the filler drives Level toward value /
                    // fullCounterValue (4 here) at fillSpeed 1.
                    play = Blank.Make<PlayAnimationOnCounterValueContoller>("Counter", null, c =>
                    {
                        Blank.Set(c, "parameterName", "Full");
                        Blank.Set(c, "counterValue", 3);
                    });
                    fill = play.gameObject.AddComponent<AnimatorFloatCounter>();
                    Blank.Set(fill, "animator", play.GetComponentInChildren<Animator>());
                    Blank.Set(fill, "parameterName", "Level");
                    Blank.Set(fill, "fullCounterValue", 4);
                    Blank.Set(fill, "fillSpeed", 1f);
                });
                Animator animator = play.GetComponentInChildren<Animator>();

                // Value 1 sets Level straight to 1 / 4 = 0.25 and plays no state.
                play.SendMessage("DisplayDigitalValue", 1);
                Assert.Null(animator.State);
                Assert.Equal(0.25f, animator.GetFloat("Level"));

                // Value 3 plays Full, but Level starts at 0.25 and rises toward 3 / 4: between 0.4
                // and 0.6 after 0.25 s, and at rest at 0.75 one second later.
                play.SendMessage("DisplayDigitalValue", 3);
                Assert.Equal("Full", animator.State);
                Assert.Equal(0.25f, animator.GetFloat("Level"));
                Player.Run(0.25f);
                Assert.InRange(animator.GetFloat("Level"), 0.4f, 0.6f);
                Player.Run(1f);
                Assert.Equal(0.75f, animator.GetFloat("Level"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ANewCashValueEndsTheCutCountsSound()
        {
            using (Run run = GameTests.InGame())
            {
                // A second addition 0.2 s after the first must end the first count's clip, leaving
                // a single AudioSource with it.
                AudioClip count = AudioManager.Instance.clipList[30];
                PlayerInfo.Instance.CashPanel.AddCash(10);
                Player.Run(0.2f);
                PlayerInfo.Instance.CashPanel.AddCash(10);
                Player.Run(0.1f);
                Assert.Single(System.Array.FindAll(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip == count));
            }
        }

        [Fact]
        public void AFillCutByHidingTheBarEndsWhenShownAndLaterValuesFill()
        {
            using (Run run = new Run())
            {
                FillAmountCounterDisplay bar = null;
                // With firstStart false the bar fills from the first value; it is hidden and shown
                // half a second into filling to 6, yet still ends at "6", and a later 2 fills
                // normally.
                Player.Build(() => bar = Blank.Make<FillAmountCounterDisplay>("Bar", null, b => Blank.Set(b, "firstStart", false)));
                bar.DisplayDigitalValue(6);
                Player.Run(0.5f);
                bar.gameObject.SetActive(false);
                bar.gameObject.SetActive(true);
                Player.Run(1f);
                Assert.Equal("6", GameTests.Text("Bar/textCounter"));
                bar.DisplayDigitalValue(2);
                Player.Run(1.1f);
                Assert.Equal("2", GameTests.Text("Bar/textCounter"));
            }
        }
    }
}
