// The social parts of the scenes: the login holder and the cloud loader (both scenes), and in the
// game a phone at night whose event opens the login prompt and offers the login and post actions.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Social()
        {
            Blank.Make<SocialHolder>("SocialHolder");
            Blank.Make<CloudLoader>("CloudLoader", null, c => Blank.Set(c, "cloudFolder", Environment.GetEnvironmentVariable("GAME_CLOUD_DIR")));
        }

        /// <summary>The phone: its event logs in (FBLogin) or posts (FBPost), and each result is an event of its own.</summary>
        static Action Phone(Transform events)
        {
            Transform social = Blank.Object("Social", events).transform;
            Action phone = Act(social, "use_phone", 10);
            Action hangUp = Act(social, "hang_up", 0);
            GeneralEvent call = Event(social, "phone");
            Blank.Set(call.gameObject.AddComponent<GeneralEventScreenOpener>(), "screenName", "AttentionLoginPanel");
            GeneralEvent failed = Event(social, "social_failed", hangUp);

            Action login = Act(call.transform, "fb_login", 0);
            login.type = "FBLogin";
            ActionLoginController loginController = login.gameObject.AddComponent<ActionLoginController>();
            Blank.Set(loginController, "LoginEvent", Event(social, "logged_in", hangUp));
            Blank.Set(loginController, "DefeatEvent", failed);
            Action post = Act(call.transform, "fb_post", 0);
            post.type = "FBPost";
            ActionPostController postController = post.gameObject.AddComponent<ActionPostController>();
            Blank.Set(postController, "PostedEvent", Event(social, "posted", hangUp));
            Blank.Set(postController, "DefeatEvent", failed);
            call.GetComponent<ActionListController>().actions.AddRange(new[] { login, post, hangUp });

            RandomEventController ring = phone.gameObject.AddComponent<RandomEventController>();
            ring.randomEventList.Add(call);
            return phone;
        }

        static GeneralEvent Event(Transform parent, string name, params Action[] actions)
        {
            GeneralEvent e = Blank.Object(name, parent, typeof(GeneralEvent), typeof(ActionListController)).GetComponent<GeneralEvent>();
            e.description_id = "EVENT_" + name.ToUpper();
            e.GetComponent<ActionListController>().actions.AddRange(actions);
            return e;
        }
    }
}
