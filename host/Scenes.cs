// The scenes the game loads, as the Unity project's scene files would hold them: one builder per
// scene index. Prefabs are in Prefabs.cs.
using System;
using System.Collections.Generic;
using ERS;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The scene the player opens first.</summary>
        public const string First = "MainMenu";

        /// <summary>
        /// Registers scene indices 0, 2 and 3 with their names and builder delegates, which run
        /// only when the scene is built. The builders look up prefabs through Player.GetPrefab
        /// ("CompletedCharacter", "ChangeEffect"), which rely on the prefabs that Prefabs.Register
        /// adds here.
        /// </summary>
        public static void Register()
        {
            Player.RegisterScene(0, First, BuildMenu);
            Player.RegisterScene(2, "Game", BuildGame);
            Player.RegisterScene(3, "CloudState", BuildCloudState);
            Prefabs.Register();
        }

        static void BuildMenu()
        {
            // The canvas root carries MainMenu, so the menu and every panel below hang off one
            // object. Later lookups by name (canvas.Find("StartPanel"), "Screens") depend on the
            // names given when those children are made.
            Transform canvas = Blank.Object("Canvas", null, typeof(Canvas), typeof(MainMenu)).transform;
            MainMenu menu = canvas.GetComponent<MainMenu>();
            menu.charactersList = Characters();
            TopPanel(canvas);
            Blank.Set(menu, "startPanel", StartPanel(canvas).gameObject);
            Blank.Set(menu, "newGamePanel", NewGamePanel(canvas));
            Blank.Make<ScreenManager>("Screens", canvas);
            Videos(canvas);
            Services();
            Social();
            // This has to run after StartPanel and the ScreenManager exist, because both are found
            // by name and Find would return null earlier. The button calls CreateScreen on the
            // ScreenManager with "SocialPanel", and its child label reads "Social".
            Blank.Label("Text", Blank.Button("Social", canvas.Find("StartPanel"), canvas.Find("Screens").GetComponent<ScreenManager>(), "CreateScreen", "SocialPanel").transform, "Social");
            // The checker sits at the scene root with no parent. Its url comes from the
            // GAME_VERSION_URL environment variable, so url is null when that variable is unset.
            Blank.Make<VersionCheckerScript>("VersionCheckerScript", null,
                v => Blank.Set(v, "url", Environment.GetEnvironmentVariable("GAME_VERSION_URL")));
        }

        /// <summary>Six characters, two pages of three tiers; the last one is not released yet.</summary>
        static List<MainMenu.Character> Characters()
        {
            List<MainMenu.Character> list = new List<MainMenu.Character>();
            // Six entries: for i = 0..4, image_id equals i, and for i = 5 it is -1. tier_desc_id
            // is always "TIER_DESC_" plus i, so the last entry is "TIER_DESC_5".
            for (int i = 0; i < 6; i++)
                list.Add(new MainMenu.Character { image_id = i < 5 ? i : -1, tier_desc_id = "TIER_DESC_" + i });
            return list;
        }

        static StartGamePanel StartPanel(Transform parent)
        {
            // Each button calls the named method on the panel and gets a child label carrying a
            // locale key. The Login button also passes a provider string to SocialHolderLogin.
            return Blank.Make<StartGamePanel>("StartPanel", parent, p =>
            {
                Blank.Set(p, "new_game_button", Localized(Blank.Button("NewGame", p.transform, p, "NewGame"), "NEW_GAME"));
                Blank.Set(p, "settings_button", Localized(Blank.Button("Settings", p.transform, p, "ShowSettingsPanel"), "SETTINGS"));
                Blank.Set(p, "f_button", Localized(Blank.Button("Login", p.transform, p, "SocialHolderLogin", "facebook"), "LOGIN"));
                Blank.Set(p, "logout_button", Localized(Blank.Button("Logout", p.transform, p, "SocialHolderLogout"), "LOGOUT"));
            });
        }

        /// <summary>The character choice: a page of tiers, page arrows, the texts, the roulette and folder buttons, a star per character.</summary>
        static NewGamePanel NewGamePanel(Transform parent)
        {
            NewGamePanel panel = Blank.Make<NewGamePanel>("NewGamePanel", parent, p =>
            {
                Blank.Set(p, "TextLobby1", Lobby("TextLobby1", p.transform, "NEW_GAME_LOBBY_1"));
                Blank.Set(p, "TextLobby2", Lobby("TextLobby2", p.transform, "NEW_GAME_LOBBY_2"));
                // Three tier slots, one page's worth. Each tier's select button passes its slot
                // number as a string to CharacterGeneration.
                CharacterTierController[] tiers = new CharacterTierController[3];
                for (int i = 0; i < tiers.Length; i++) tiers[i] = Tier(p, i);
                Blank.Set(p, "CharacterTiers", tiers);
                // The arrows share ChangeNewGamePage and differ only in the string argument: "-1"
                // for back and "1" for forward.
                Blank.Set(p, "BackArrow", Blank.Button("BackArrow", p.transform, p, "ChangeNewGamePage", "-1"));
                Blank.Set(p, "ForwardArrow", Blank.Button("ForwardArrow", p.transform, p, "ChangeNewGamePage", "1"));
                Button roulette = Blank.Button("RouletteButton", p.transform, p, "OpenRulette");
                Blank.Set(p, "RouletteButton", roulette.gameObject);
                Blank.Set(p, "RouletteArrowText", Blank.Label("RouletteArrowText", roulette.transform, ""));
                GameObject progress = Blank.Object("Progress", p.transform);
                // Six stars named Star0 to Star5, the same count as the entries Characters builds.
                // Each one's ID is set from the loop counter.
                for (int i = 0; i < 6; i++) Blank.Make<StarProgressController>("Star" + i, progress.transform, s => Blank.Set(s, "ID", i));
                Blank.Set(p, "Progress", progress);
                Blank.Button("Folder", p.transform, p, "OpenFolder");
                Blank.Button("Return", p.transform, p, "ReturnToMenu");
            });
            // The panel starts inactive, so only the start panel shows when the menu loads.
            panel.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>A character's tier: its select button (slot as argument) with the label, the other state widgets blank.</summary>
        static CharacterTierController Tier(NewGamePanel panel, int slot)
        {
            return Blank.Make<CharacterTierController>("Tier" + slot, panel.transform, t =>
            {
                Button select = Blank.Button("SelectTierButton", t.transform, panel, "CharacterGeneration", slot.ToString());
                Blank.Set(t, "SelectTierButton", select);
                Blank.Set(t, "SelectButtonText", Blank.Label("SelectButtonText", select.transform, ""));
                // The animator comes from the "CompletedCharacter" prefab, so that prefab must
                // already be registered when this scene is built.
                Blank.Set(t, "CompletedAnimatorPrefab", Player.GetPrefab("CompletedCharacter").GetComponent<Animator>());
            });
        }

        /// <summary>A text that shows a locale key and takes the Spanish font in Spanish.</summary>
        static InitText Lobby(string name, Transform parent, string key)
        {
            // Text, InitText and InitFont share one object, so the key and both fonts act on the
            // same Text. Resources.Load returns null if a font is missing from Resources/Fonts.
            GameObject go = Blank.Object(name, parent, typeof(Text), typeof(InitText), typeof(InitFont));
            Blank.Set(go.GetComponent<InitText>(), "key", key);
            Blank.Set(go.GetComponent<InitFont>(), "fontDefault", Resources.Load<Font>("Fonts/Default"));
            Blank.Set(go.GetComponent<InitFont>(), "fontSpanish", Resources.Load<Font>("Fonts/Spanish"));
            return go.GetComponent<InitText>();
        }

        /// <summary>
        /// Returns the same button it was given, so a call can sit directly inside Blank.Set.
        /// Unlike Lobby, the label gets no InitFont.
        /// </summary>
        static Button Localized(Button button, string key)
        {
            GameObject label = Blank.Object("Text", button.transform, typeof(Text), typeof(InitText));
            Blank.Set(label.GetComponent<InitText>(), "key", key);
            return button;
        }

        /// <summary>The objects every scene has: sound and texts.</summary>
        static void Services()
        {
            // AudioManager is made only if none exists, and MobileAdvertisement only if its
            // Instance is null. That keeps rebuilt scenes from duplicating them. Localization is
            // made on every call.
            if (UnityEngine.Object.FindObjectOfType<AudioManager>() == null)
                Blank.Make<AudioManager>("AudioManager", null, a => a.clipList = Clips());
            Blank.Make<Localization>("Localization");
            if (MobileAdvertisement.Instance == null)
                Blank.Make<MobileAdvertisement>("MobileAdvertisement");
        }

        /// <summary>The hard-cash counter: its text counts to the value and a change shows "+N".</summary>
        static GameObject CashPanel(Transform parent, string name = "CashPanel")
        {
            // The counter drives the Text on its own object. EffectCreator uses the "ChangeEffect"
            // prefab for the change display.
            GameObject panel = Blank.Object(name, parent, typeof(Text), typeof(TextCounterDisplay), typeof(EffectCreator));
            Blank.Set(panel.GetComponent<TextCounterDisplay>(), "textCounter", panel.GetComponent<Text>());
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

        /// <summary>
        /// These clips are appended after the 31 indexed ones, so they sit at list positions 31 to
        /// 39.
        /// </summary>
        static readonly string[] NamedSounds =
        {
            "click_key", "ChipCrush", "parcel_open_anim", "star_anim", "ChestOpen", "CrossBombCrush", "fly_tool",
            "parcel_active_idle", "SwapSuccess"
        };

        static List<AudioClip> Clips()
        {
            List<AudioClip> clips = new List<AudioClip>();
            // The loop is inclusive of 30, so it makes 31 clips and list position equals sound
            // index. Indices with no entry, such as 9 or 16, get generic names like "sound9".
            for (int i = 0; i <= 30; i++)
            {
                string name;
                clips.Add(AudioClip.Blank(SoundNames.TryGetValue(i, out name) ? name : "sound" + i, 1f));
            }
            foreach (string name in NamedSounds) clips.Add(AudioClip.Blank(name, 1f));
            return clips;
        }

        /// <summary>The cloud-state panel: UIHandler's input fields and a button per action, the social login panel.</summary>
        static void BuildCloudState()
        {
            // This canvas has no MainMenu. SocialHolder is created at the scene root, outside the
            // canvas.
            Transform canvas = Blank.Object("Canvas", null, typeof(Canvas)).transform;
            Blank.Make<SocialHolder>("SocialHolder");
            Blank.Make<SocialScreenN>("SocialScreenN", canvas, s =>
            {
                // Each provider gets a field named with the capitalised provider plus
                // "LoginButton". The argument is the lowercased name, e.g. "Twitter" gives
                // "twitter".
                foreach (string provider in new[] { "Facebook", "Twitter", "Google" })
                    Blank.Set(s, provider + "LoginButton", Blank.Button(provider + "LoginButton", s.transform, s, "SocialLogin", provider.ToLower()));
                Blank.Button("LogoutButton", s.transform, s, "SocialLogout");
            });
            Blank.Make<UIHandler>("UIHandler", canvas, h =>
            {
                // Reflection picks the public instance methods that UIHandler itself declares,
                // excluding inherited ones. Each one taking no parameters gets a button that has
                // its name and calls it.
                foreach (System.Reflection.MethodInfo m in typeof(UIHandler).GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
                    if (m.GetParameters().Length == 0) Blank.Button(m.Name, h.transform, h, m.Name);
            });
        }
    }
}
