/*
 * Drives the cloud-state panel through Run scripts of clicks and typed fields, then checks the
 * panel's input fields, the run's logs and errors, and the database paths written under
 * state/<user id>. Each test opens scene 3 signed out, signs users in with the panel's buttons and
 * reads their ids back through DumpUser, so a sign-in must come before the FirebaseUserId field is
 * read. Transfers are checked in two phases: the sender queues sends and requests, then the
 * recipient signs in to read and acknowledge them. A final test calls the JSON parser and the
 * value converters directly, with no run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRILATIA.Social;
using BRILATIA.State;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cloud-state panel (scene 3: UIHandler, SocialScreenN) on the in-memory Firebase replacement.
    /// Its state lives in the process, so each test signs in users of its own.
    /// </summary>
    public class CloudStateTests
    {
        /// <summary>
        /// Starts an offline run, loads scene 3 and presses SignOut at once, so every test begins
        /// with no current user whatever an earlier test left signed in.
        /// </summary>
        static Run Open()
        {
            Run run = new Run(offline: true);
            run.Do("scene 3\nclick UIHandler/SignOut");
            return run;
        }

        /// <summary>
        /// Reads the current text of a UIHandler input field by name; the tests use these fields
        /// both as inputs typed by scripts and as outputs that the panel's buttons fill.
        /// </summary>
        static string Field(string name) { return GameObject.Find("UIHandler/" + name).GetComponent<InputField>().text; }

        /// <summary>Signs out, signs in with the button and returns the user's id as DumpUser shows it.</summary>
        static string SignIn(Run run, string button)
        {
            // Signing out first makes the button start a fresh session; DumpUser then writes the
            // current user's id into FirebaseUserId, which is what the caller gets back.
            run.Do("click UIHandler/SignOut\nclick UIHandler/" + button + "\nclick UIHandler/DumpUser");
            return Field("FirebaseUserId");
        }

        /// <summary>
        /// Reads a user's queue once, blocking on Result; the path is
        /// state/&lt;user&gt;/property_&lt;kind&gt;_queue, so kind is "inflow" or "request", the
        /// two paths the exchange log line names on sign-in.
        /// </summary>
        static DataSnapshot Queue(string user, string kind)
        {
            return FirebaseDatabase.DefaultInstance.GetReference("state/" + user + "/property_" + kind + "_queue").GetValueAsync().Result;
        }

        /// <summary>The transfer ids of the kind ("recv" or "req") in the panel's transfer log.</summary>
        static List<string> Logged(string kind)
        {
            // Splits the log into lines and each line at spaces, keeps lines whose first word is
            // kind and returns their second word, so a line "recv k1" gives "k1"; an empty log
            // splits to one empty word, matches nothing and gives an empty list.
            return Field("TransferLog").Split('\n').Select(l => l.Split(' ')).Where(w => w[0] == kind).Select(w => w[1]).ToList();
        }

        [Fact]
        public void StartSignsInAnonymouslyAndOutAndTheManagersFollow()
        {
            using (Run run = Open())
            {
                // The log line shows that initialisation finished before the first sign-in is
                // attempted.
                Assert.Contains("InitializeAsync Completed", run.Logs);
                string id = SignIn(run, "SignInAnonymously");
                Assert.Equal(id, Auth.Instance.CurrentUser.UserId);
                Assert.True(Auth.Instance.CurrentUser.IsAnonymous);
                // Signing in starts the property exchange on the new user's two queue paths, so
                // the log line is built from the id that DumpUser reported.
                Assert.Contains("_InitializePropertyExchange: + state/" + id + "/property_inflow_queue state/" + id + "/property_request_queue", run.Logs);

                // Signing out clears CurrentUser and logs the id that was just signed out.
                run.Do("click UIHandler/SignOut");
                Assert.Null(Auth.Instance.CurrentUser);
                Assert.Contains("Signed out " + id, run.Logs);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void SocialSignInLinkingUnlinkingAndTheIdLookups()
        {
            using (Run run = Open())
            {
                // The social screen's Facebook login comes first; SignInWithSocial then signs into
                // Firebase with that provider, whose profile id the panel reports as
                // "local-facebook".
                run.Do("click SocialScreenN/FacebookLoginButton");
                string id = SignIn(run, "SignInWithSocial");
                run.Do("click UIHandler/GetSocialUserId");
                Assert.Equal("local-facebook", Field("SocialUserId"));
                // The empty type clears FirebaseUserId, so the equality that follows shows
                // GetFirebaseUserId refilled it from the social id still in SocialUserId.
                run.Do("type UIHandler/FirebaseUserId\nclick UIHandler/GetFirebaseUserId");
                Assert.Equal(id, Field("FirebaseUserId"));
                // Maps a second Facebook profile to the same user, so the reverse lookup from the
                // Firebase id has more than one mapping; the test therefore checks only that
                // SocialUserId comes back non-empty.
                FirebaseDatabase.DefaultInstance.GetReference("user_map/facebook:earlier-facebook").UpdateChildrenAsync(new Dictionary<string, object> { { "user_id", id } });
                run.Do("type UIHandler/SocialUserId\nclick UIHandler/GetSocialUserId");
                Assert.NotEmpty(Field("SocialUserId"));

                // Switching the social login to Google and then signing in anonymously gives a
                // user with no providers, which LinkWithSocial then links.
                run.Do("click SocialScreenN/LogoutButton\nclick SocialScreenN/GoogleLoginButton");
                string anonymous = SignIn(run, "SignInAnonymously");
                run.Do("click UIHandler/LinkWithSocial\nclick UIHandler/GetSocialUserId");
                // Linking keeps the anonymous user's id and adds exactly one provider, Google.
                Assert.Equal(Provider.GOOGLE, Assert.Single(Auth.Instance.CurrentUser.ProviderData).ProviderId);
                Assert.Equal(anonymous, Auth.Instance.CurrentUser.UserId);
                Assert.Contains("provider: google profileId:local-google", run.Logs);

                // Both the user returned by the unlink and CurrentUser end with no provider data.
                Assert.Empty(Auth.Instance.CurrentUser.UnlinkSocialAsync(Provider.GOOGLE).Result.ProviderData);
                Assert.Empty(Auth.Instance.CurrentUser.ProviderData);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void ProgressIsSavedUnderItsNameAndLoadedWithItsTime()
        {
            using (Run run = Open())
            {
                string id = SignIn(run, "SignInAnonymously");
                // Taken just before the save, so that the timestamp in the load's log line can be
                // bounded from below.
                long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                // Saves "hello world" under slot1, clears ProgressData and loads it again, so the
                // field's text afterwards can only have come from the load.
                run.Do("type UIHandler/ProgressName slot1\ntype UIHandler/ProgressData hello world\nclick UIHandler/SaveProgress" +
                    "\ntype UIHandler/ProgressData\nclick UIHandler/LoadProgress");
                Assert.Equal("hello world", Field("ProgressData"));
                // The load logs "<time>: slot1 => "hello world"", and the text before the first
                // colon is parsed as Unix milliseconds that must lie between before and now.
                string loaded = run.Logs.Single(l => l.EndsWith(": slot1 => \"hello world\""));
                Assert.InRange(long.Parse(loaded.Split(':')[0]), before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                // The saved record sits at state/<id>/progress/slot1 and holds a value child.
                Assert.True(FirebaseDatabase.DefaultInstance.GetReference("state/" + id + "/progress/slot1").GetValueAsync().Result.HasChild("value"));

                // Loading a name that was never saved logs "No progress: slot2" and records no
                // error.
                run.Do("type UIHandler/ProgressName slot2\nclick UIHandler/LoadProgress");
                Assert.Contains("No progress: slot2", run.Logs);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void APropertySentAndRequestedReachesTheRecipientWhoReadsAndAcknowledges()
        {
            using (Run run = Open())
            {
                // The recipient signs in through Facebook first only to learn its id; the sender
                // then signs in anonymously and addresses that id.
                run.Do("click SocialScreenN/FacebookLoginButton");
                string recipient = SignIn(run, "SignInWithSocial");
                string sender = SignIn(run, "SignInAnonymously");
                // The sender registers gold with "a b c", sends "a" to the recipient while
                // updating its own value to "b c", and requests "c"; GetProperty then shows the
                // sender's value after the send.
                run.Do("type UIHandler/PropertyName gold\nclick UIHandler/RegisterProperty\ntype UIHandler/PropertyValue a b c\nclick UIHandler/SetProperty" +
                    "\ntype UIHandler/RecepientFirebaseUserId " + recipient + "\ntype UIHandler/PropertySendValue a\ntype UIHandler/PropertyUpdateValue b c" +
                    "\nclick UIHandler/SendProperty\ntype UIHandler/PropertyRequestValue c\nclick UIHandler/RequestProperty\nclick UIHandler/GetProperty");
                Assert.Equal("b c", Field("PropertyValue"));

                // The social screen is still logged in to Facebook, so the social button signs the
                // recipient in again.
                SignIn(run, "SignInWithSocial");
                // Registering the property and then setting its handler fills TransferLog with the
                // waiting transfers: exactly one received item and one request.
                run.Do("click UIHandler/RegisterProperty\nclick UIHandler/SetPropertyHandler");
                string sent = Assert.Single(Logged("recv")), asked = Assert.Single(Logged("req"));
                run.Do("type UIHandler/TransferId " + sent + "\nclick UIHandler/GetItemReceived");
                Assert.Contains("\tSender:" + sender + "\n\tRecepient:" + recipient + "\n\tValue:a\n", Field("TransferData"));
                // The recipient acknowledges the received item while setting its own value to "a
                // d", then reads the request that asked for "c".
                run.Do("type UIHandler/PropertyNewValue a d\nclick UIHandler/AckItemReceived\ntype UIHandler/TransferId " + asked + "\nclick UIHandler/GetItemRequestReceived");
                Assert.Contains("\tSender:" + sender + "\n\tRecepient:" + recipient + "\n\tValue:c\n", Field("TransferData"));
                // After both acknowledgements the recipient holds "a d" and both of its queues are
                // gone from the database, so acknowledged items are removed.
                run.Do("click UIHandler/AckItemRequestReceived\nclick UIHandler/GetProperty");
                Assert.Equal("a d", Field("PropertyValue"));
                Assert.False(Queue(recipient, "inflow").Exists);
                Assert.False(Queue(recipient, "request").Exists);
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void APropertyWithBracesIsShownAndOneItsConverterRejectsFailsBothReads()
        {
            using (Run run = Open())
            {
                string id = SignIn(run, "SignInAnonymously");
                // A value with braces is stored and shown exactly as typed, and the round trip
                // logs no error.
                run.Do("type UIHandler/PropertyName bronze\nclick UIHandler/RegisterProperty\ntype UIHandler/PropertyValue {a}\nclick UIHandler/SetProperty" +
                    "\ntype UIHandler/PropertyValue\nclick UIHandler/GetProperty");
                Assert.Equal("{a}", Field("PropertyValue"));
                Assert.Empty(run.Errors);

                // Overwrites bronze with a map written through MapConverter; the panel's
                // GetProperty then reads it with its own converter and reports exactly one error.
                PropertyManager.Instance.Property("bronze").SetAsync<Dictionary<string, string>, MapConverter>(new Dictionary<string, string> { { "a", "x" } });
                run.Do("click UIHandler/GetProperty");
                Assert.StartsWith("Property:GetAsync encountered an error", Assert.Single(run.Errors));
                // Reading the same value through SetConverter as a string-to-bool map fails as
                // well; the failure reaches the test as an AggregateException from Wait.
                Assert.Throws<AggregateException>(() => BRILATIA.State.Property.GetAsync<Dictionary<string, bool>, SetConverter>(id, "bronze").Wait(5000));
            }
        }

        [Fact]
        public void TransfersWaitForALateSubscriptionAndAnAcknowledgedOneIsNotReplayed()
        {
            using (Run run = Open())
            {
                // The Twitter login only gives the recipient a social account to sign in with; the
                // test does not depend on the provider.
                run.Do("click SocialScreenN/TwitterLoginButton");
                string recipient = SignIn(run, "SignInWithSocial");
                SignIn(run, "SignInAnonymously");
                // The sender sends x and then y to a recipient that has not registered the
                // property, so both transfers stay waiting.
                run.Do("type UIHandler/PropertyName silver\nclick UIHandler/RegisterProperty\ntype UIHandler/RecepientFirebaseUserId " + recipient +
                    "\ntype UIHandler/PropertyUpdateValue none\ntype UIHandler/PropertySendValue x\nclick UIHandler/SendProperty" +
                    "\ntype UIHandler/PropertySendValue y\nclick UIHandler/SendProperty");

                SignIn(run, "SignInWithSocial");
                run.Do("click UIHandler/RegisterProperty");
                // Both sends are queued under the recipient's inflow path, one child per transfer
                // id.
                List<string> queued = ((Dictionary<string, object>)Queue(recipient, "inflow").GetValue(true)).Keys.ToList();
                Assert.Equal(2, queued.Count);
                // Acknowledging one transfer before SetPropertyHandler means the handler, set
                // afterwards, replays only the unacknowledged one.
                run.Do("type UIHandler/TransferId " + queued[0] + "\ntype UIHandler/PropertyNewValue x\nclick UIHandler/AckItemReceived\nclick UIHandler/SetPropertyHandler");
                Assert.Equal(new[] { queued[1] }, Logged("recv"));
                // The remaining transfer is the one that carried y.
                run.Do("type UIHandler/TransferId " + queued[1] + "\nclick UIHandler/GetItemReceived");
                Assert.Contains("\tValue:y\n", Field("TransferData"));
                Assert.Empty(run.Errors);
            }
        }

        [Fact]
        public void EmptyFieldsDoNothingAndAPropertyNameWithASlashIsRefused()
        {
            using (Run run = Open())
            {
                // Signs in anonymously without reading the id back; only the log count before the
                // clicks matters.
                run.Do("click UIHandler/SignInAnonymously");
                int seen = run.Logs.Count;
                foreach (string button in new[] { "GetSocialUserId", "GetFirebaseUserId", "SaveProgress", "LoadProgress", "RegisterProperty", "SetPropertyHandler",
                    "SetProperty", "GetProperty", "SendProperty", "RequestProperty", "GetItemReceived", "GetItemRequestReceived", "AckItemReceived", "AckItemRequestReceived" })
                    run.Do("click UIHandler/" + button);
                // With every field empty, each button only logs a UIHandler message, and no line
                // from any other source follows.
                Assert.All(run.Logs.Skip(seen), l => Assert.StartsWith("UIHandler: ", l));

                // A slash in the property name is refused with an ArgumentException naming
                // propertyName, as the single error.
                run.Do("type UIHandler/PropertyName a/b\nclick UIHandler/RegisterProperty");
                Assert.StartsWith("ArgumentException: propertyName", Assert.Single(run.Errors));
            }
        }

        [Fact]
        public void SocialScreenLogsInAndOutWithItsButtons()
        {
            using (Run run = Open())
            {
                run.Do("click SocialScreenN/GoogleLoginButton");
                Assert.Equal(Provider.GOOGLE, SocialHolder.Instance.AuthenticatedProvider);
                // Splitting on "[button, off]" and subtracting one counts its occurrences: three
                // occurrences split into four parts.
                Assert.Equal(3, run.Show("SocialScreenN").Split("[button, off]").Length - 1);

                run.Do("click SocialScreenN/LogoutButton");
                Assert.False(SocialHolder.Instance.IsAuthenticated);
                // After logout the screen dump no longer contains "off" anywhere.
                Assert.DoesNotContain("off", run.Show("SocialScreenN"));
            }
        }

        [Fact]
        public void ConvertersRoundTripThroughTheJsonTypesTheLibraryExpects()
        {
            // Whole numbers parse as long, fractions as double and arrays as List<object> that
            // keep null; malformed input returns null instead of throwing.
            Dictionary<string, object> parsed = (Dictionary<string, object>)BRILATIA.State.MiniJSON.Json.Deserialize("{\"n\":3,\"f\":0.5,\"l\":[true,null,\"s\"]}");
            Assert.Equal(3L, parsed["n"]);
            Assert.Equal(0.5, parsed["f"]);
            Assert.Equal(new List<object> { true, null, "s" }, parsed["l"]);
            Assert.Null(BRILATIA.State.MiniJSON.Json.Deserialize("{broken"));

            Assert.Equal(42L, LongConverter.Deserialize(LongConverter.Serialize(42)));
            // LongConverter rejects a fraction by returning null.
            Assert.Null(LongConverter.Deserialize("1.5"));
            Assert.Equal("say \"hi\"", StringConverter.Deserialize(StringConverter.Serialize("say \"hi\"")));
            // Base64Converter writes base64 text as a JSON string, quotes included.
            Assert.Equal("\"aGk=\"", Base64Converter.Serialize("hi"));
            // The Cyrillic round trip shows that non-ASCII text survives encoding, and text that
            // is not base64 decodes to null.
            Assert.Equal("Привет", Base64Converter.Deserialize(Base64Converter.Serialize("Привет")));
            Assert.Null(Base64Converter.Deserialize("\"not base64\""));
            Dictionary<string, bool> set = new Dictionary<string, bool> { { "a", true }, { "b", false } };
            Assert.Equal(set, SetConverter.Deserialize(SetConverter.Serialize(set)));
            // A null map value survives both map converters.
            Dictionary<string, string> map = new Dictionary<string, string> { { "k", "v" }, { "n", null } };
            Assert.Equal(map, MapConverter.Deserialize(MapConverter.Serialize(map)));
            Assert.Equal(map, MapBase64Converter.Deserialize(MapBase64Converter.Serialize(map)));
        }
    }
}
