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
        }

        static Button Label(Button button, string text)
        {
            Blank.Label("Text", button.transform, text);
            return button;
        }
    }
}
