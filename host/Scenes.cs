// The scenes the game loads, as the Unity project's scene files would hold them: one builder per
// scene index. Prefabs are in Prefabs.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The scene the player opens first.</summary>
        public const string First = "MainMenu";

        public static void Register()
        {
            Player.RegisterScene(0, First, BuildMenu);
            Prefabs.Register();
        }

        static void BuildMenu()
        {
            Transform canvas = Blank.Object("Canvas", null, typeof(Canvas)).transform;
            CashPanel(canvas);
            Blank.Make<ScreenManager>("Screens", canvas);
            Services();
        }

        /// <summary>The objects every scene has: sound and texts.</summary>
        static void Services()
        {
            if (Object.FindObjectOfType<AudioManager>() == null)
                Blank.Make<AudioManager>("AudioManager", null, a => a.clipList = Clips());
            Blank.Make<Localization>("Localization");
        }

        /// <summary>The hard-cash counter: its text counts to the value and a change shows "+N".</summary>
        static GameObject CashPanel(Transform parent)
        {
            GameObject panel = Blank.Object("CashPanel", parent, typeof(UnityEngine.UI.Text), typeof(TextCounterDisplay), typeof(EffectCreator));
            Blank.Set(panel.GetComponent<TextCounterDisplay>(), "textCounter", panel.GetComponent<UnityEngine.UI.Text>());
            Blank.Set(panel.GetComponent<EffectCreator>(), "effect", Player.GetPrefab("ChangeEffect"));
            return panel;
        }

        // The game's sounds by index (EAudio, SoundName, SoundType, AudioType and the numbers the
        // scripts pass), then those it plays by name. All silent.
        static readonly Dictionary<int, string> SoundNames = new Dictionary<int, string>
        {
            { 0, "back" }, { 1, "click" }, { 2, "tap" }, { 3, "place" }, { 4, "loose" }, { 5, "apply_tool" },
            { 6, "bailiff_purchase" }, { 7, "end_game" }, { 8, "print" }, { 12, "battle_main_idle" },
            { 13, "attack1" }, { 14, "attack2" }, { 15, "attack3" }, { 17, "damage1" }, { 18, "damage2" }, { 30, "counter" }
        };

        static readonly string[] NamedSounds =
        {
            "click_key", "ChipCrush", "parcel_open_anim", "star_anim", "ChestOpen", "CrossBombCrush", "fly_tool",
            "parcel_active_idle", "SwapSuccess"
        };

        static List<AudioClip> Clips()
        {
            List<AudioClip> clips = new List<AudioClip>();
            for (int i = 0; i <= 30; i++)
            {
                string name;
                clips.Add(AudioClip.Blank(SoundNames.TryGetValue(i, out name) ? name : "sound" + i, 1f));
            }
            foreach (string name in NamedSounds) clips.Add(AudioClip.Blank(name, 1f));
            return clips;
        }
    }
}
