// The prefabs the game opens by name, as the Unity project's prefab files would hold them: the
// root component and what differs from a blank prefab (Blank.cs).
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    public static class Prefabs
    {
        public static void Register()
        {
            // First, so that a shop screen registered below takes the place of its placeholder.
            RegisterInventory();
            Player.RegisterPrefab("HintPanel", () => Blank.Make<Hint>("HintPanel", null, h =>
            {
                GameObject answers = Blank.Object("answerButtons", h.transform);
                Label(Blank.Button("Yes", answers.transform, h, "OnClickYes"), "Yes");
                Label(Blank.Button("No", answers.transform, h, "OnClickNo"), "No");
                Blank.Set(h, "answerButtons", answers);
            }).gameObject);

            Player.RegisterPrefab("RatePanel", () => Blank.Make<RateScreen>("RatePanel", null, r =>
            {
                Blank.Label("Title", r.transform, "Do you like the game? Rate it!");
                Label(Blank.Button("Rate", r.transform, r, "OnBttnClickEstimate"), "Rate");
                Label(Blank.Button("NotNow", r.transform, r, "OnBttnClickNotEstimate"), "Not now");
                Blank.Set(r, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("UpdatePanel", () => Blank.Make<UpdateScreen>("UpdatePanel", null, u =>
            {
                Blank.Label("Title", u.transform, "A new version is out.");
                Label(Blank.Button("Update", u.transform, u, "OnBttnClick"), "Update");
                Blank.Set(u, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("FirstStartPanel", () => Blank.Make<FirstStartScreen>("FirstStartPanel").gameObject);

            Player.RegisterPrefab("FolderPanel", () => Blank.Make<FolderScreen>("FolderPanel", null, f =>
            {
                Label(Blank.Button("Return", f.transform, f, "OnReturnButton"), "Back");
                Blank.Set(f, "next", Blank.Label("next", f.transform, "Next").gameObject);
                GameObject completed = Blank.Label("completed", f.transform, "Completed").gameObject;
                completed.SetActive(false);
                Blank.Set(f, "completed", completed);
                Blank.Set(f, "destroyOnClick", false);
            }).gameObject);

            Player.RegisterPrefab("ChangeEffect", () => Blank.Make<EffectDestroer>("ChangeEffect").gameObject);

            Player.RegisterPrefab("IntroScreen", () => Intro("IntroScreen", "INTRO_SCREEN_", 5, true));
            Player.RegisterPrefab("IntroScreen2", () => Intro("IntroScreen2", "INTRO_SCREEN2_", 3, false));

            // A completed character's celebration on its tier.
            Player.RegisterPrefab("CompletedCharacter", () => Blank.Object("CompletedCharacter", null, typeof(Animator)));

            Player.RegisterPrefab("InfirmaryPanel", () => Blank.Make<InfirmaryScreen>("InfirmaryPanel", null, i =>
                Blank.Label("Title", i.transform, "Infirmary. Your health:")).gameObject);
            Player.RegisterPrefab("TimeTablePanel", () => Blank.Make<TimeTableScreen>("TimeTablePanel", null, t =>
            {
                Blank.Set(t, "timeItem", Player.GetPrefab("TimeTableItem").GetComponent<Text>());
                Blank.Set(t, "forwardArrow", Blank.Button("forwardArrow", t.transform, t, "ChangePage", "1").gameObject);
                Blank.Set(t, "backArrow", Blank.Button("backArrow", t.transform, t, "ChangePage", "-1").gameObject);
            }).gameObject);
            // A row of the timetable: the action's text, then the marks of the morning, day, evening and night.
            Player.RegisterPrefab("TimeTableItem", () =>
            {
                GameObject row = Blank.Object("TimeTableItem", null, typeof(Text));
                foreach (string slot in new[] { "morning", "day", "evening", "night" })
                    Blank.Label(slot, row.transform, slot);
                return row;
            });
            Player.RegisterPrefab("ParameterChangeEffect", () => Blank.Object("ParameterChangeEffect", null, typeof(Text)));

            // Their classes (settings, AttentionLoginScreen, RouletteScreen) are not built yet: for
            // now each is a screen with its title that closes on a tap.
            Player.RegisterPrefab("SettingsPanel", () => Titled("SettingsPanel", "Settings"));
            Player.RegisterPrefab("AttentionLoginMMPanel", () => Titled("AttentionLoginMMPanel", "Log in to keep your progress"));
            Player.RegisterPrefab("BigRoulettePanel", () => Titled("BigRoulettePanel", "Roulette"));
        }

        /// <summary>
        /// An intro: its pages are the keys prefix1..prefixN; with the journal the arrival journal
        /// follows the pages (two more taps) and Boyd shows from the fourth page on.
        /// </summary>
        static GameObject Intro(string name, string keyPrefix, int pages, bool journal)
        {
            IntroScreen intro = Blank.Make<IntroScreen>(name, null, s =>
            {
                string[] keys = new string[pages];
                for (int i = 0; i < pages; i++) keys[i] = keyPrefix + (i + 1);
                Blank.Set(s, "keyStrings", keys);
                Blank.Set(s, "destroyOnClick", false);
                Blank.Set(s, "textPanel", Blank.Label("textPanel", s.transform, ""));
                GameObject boyd = Blank.Object("boyd", s.transform, typeof(Image));
                boyd.SetActive(false);
                Blank.Set(s, "boyd", boyd);
            });
            if (!journal)
            {
                foreach (string field in new[] { "animatorJournal", "animatorGlobe", "textData", "boyd" })
                {
                    Object.DestroyImmediate(intro.transform.Find(field).gameObject);
                    Blank.Set(intro, field, null);
                }
            }
            return intro.gameObject;
        }

        static GameObject Titled(string name, string title)
        {
            return Blank.Make<ScreenBase>(name, null, s => Blank.Label("Title", s.transform, title)).gameObject;
        }

        static Button Label(Button button, string text)
        {
            Blank.Label("Text", button.transform, text);
            return button;
        }

        /// <summary>
        /// The inventory's holder of a tool, the tool screen, the merchant and its item; the shop
        /// screens the merchant opens are placeholder hints until their own prefabs are registered.
        /// </summary>
        static void RegisterInventory()
        {
            Player.RegisterPrefab("ToolHolder", () => Blank.Make<ToolHolder>("ToolHolder", null, h =>
            {
                h.toolAncher = Blank.Object("toolAncher", h.transform).transform;
                Blank.Object("Tool", h.toolAncher, typeof(Image), typeof(DefaultTool));
                ToolCounter counter = h.gameObject.AddComponent<ToolCounter>();
                GameObject number = Blank.Object("bg_text", h.transform);
                Blank.Set(counter, "bg_text", number);
                Blank.Set(counter, "textField", Blank.Label("textField", number.transform, "1"));
                number.SetActive(false);
            }).gameObject);

            Player.RegisterPrefab("ToolScreen", () => Blank.Make<ToolScreen>("ToolScreen", null, t =>
            {
                Button apply = Label(Blank.Button("selectBttn", t.transform, t, "OnApplayTool"), "Apply");
                apply.gameObject.SetActive(false);
                Blank.Set(t, "selectBttn", apply);
            }).gameObject);

            Player.RegisterPrefab("MerchantItem", () => Blank.Make<MerchantItemBattleController>("MerchantItem", null, m =>
            {
                Button buy = Blank.Button("PurchaseButton", m.transform, m, "OnClickBuy");
                Blank.Set(m, "PurchaseButtonText", Blank.Label("PurchaseButtonText", buy.transform, ""));
                Blank.Set(m, "PurchaseButtonImage", Blank.Object("PurchaseButtonImage", buy.transform, typeof(Image)));
                GameObject anchor = Blank.Object("DamageAnchor", m.transform);
                Blank.Set(m, "DamageAnchor", anchor.transform);
                Blank.Set(m, "damageText", Blank.Label("damageText", anchor.transform, ""));
            }).gameObject);
            Player.RegisterPrefab("MerchantPanel", () => Blank.Make<MerchantBattleScreen>("MerchantPanel", null, m =>
            {
                Blank.Label("Title", m.transform, "Merchant");
                Blank.Set(m, "itemPrefab", Player.GetPrefab("MerchantItem").GetComponent<MerchantItemBattleController>());
            }).gameObject);

            foreach (string shop in new[] { "PurchaseMatchPanel", "BailiffPurchasesPanel" })
            {
                string name = shop;
                Player.RegisterPrefab(name, () => Blank.Make<Hint>(name, null, h =>
                {
                    Blank.Set(h, "messageText", Blank.Label("messageText", h.transform, name + ": the shop is not here yet"));
                    GameObject answers = Blank.Object("answerButtons", h.transform);
                    answers.SetActive(false);
                    Blank.Set(h, "answerButtons", answers);
                }).gameObject);
            }
        }
    }
}
