// The host's commands: show, click, send, type, drag, wait, scene, quit. Each command that acts runs one
// frame after it, as a tap takes a frame in the player.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns text lines into actions on the running player. Object commands go through Act, so each
    /// one finds its target, acts and then advances exactly one frame. Show only reads the
    /// hierarchy and never advances time.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Receives all show output and every usage or lookup message. Execute reports problems as
        /// text here and keeps returning true.
        /// </summary>
        readonly TextWriter output;

        public Shell(TextWriter output) { this.output = output; }

        /// <summary>Runs one command line; false after quit.</summary>
        public bool Execute(string line)
        {
            // The limit of 2 keeps everything after the command word in rest, inner spaces
            // included. For example, "type Canvas/Name Ann Lee" gives "type" and "Canvas/Name Ann
            // Lee".
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            // A blank line leaves words[0] empty, so it reaches the default case and prints an
            // unknown command with no name.
            switch (words[0])
            {
                case "show":
                    output.Write(Show(rest));
                    return true;
                case "click":
                    // Click reporting false only prints a note; the frame from Act still runs.
                    Act(rest, go => { if (!Commands.Click(go)) output.WriteLine("nothing to tap on " + rest); });
                    return true;
                case "send":
                    {
                        // The limit of 3 lets the argument contain spaces. For example, "send
                        // Canvas/Score SetValue 10 20" passes "10 20", and without a third word
                        // the argument is null.
                        string[] parts = rest.Split(new[] { ' ' }, 3);
                        if (parts.Length < 2) { output.WriteLine("usage: send <path> <method> [argument]"); return true; }
                        Act(parts[0], go => Commands.Send(go, parts[1], parts.Length > 2 ? parts[2] : null));
                        return true;
                    }
                case "type":
                    {
                        string[] parts = rest.Split(new[] { ' ' }, 2);
                        Act(parts[0], go =>
                        {
                            InputField field = go.GetComponent<InputField>();
                            if (field == null) { output.WriteLine("no input field at " + parts[0]); return; }
                            // Setting text does not end the edit, so onEndEdit is invoked by hand
                            // with the new value. With only a path, the field is set to an empty
                            // string.
                            field.text = parts.Length > 1 ? parts[1] : "";
                            field.onEndEdit.Invoke(field.text);
                        });
                        return true;
                    }
                case "drag":
                    {
                        // There is no limit here, so the path cannot contain spaces and words
                        // after dy are ignored. Invariant culture makes "drag Slider/Handle 40
                        // -10.5" parse the same in every locale, while "10,5" fails.
                        string[] parts = rest.Split(' ');
                        float dx = 0, dy = 0;
                        if (parts.Length < 3 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy)) { output.WriteLine("usage: drag <path> <dx> <dy>"); return true; }
                        Act(parts[0], go => { if (!Commands.Drag(go, new Vector2(dx, dy))) output.WriteLine("nothing to drag at " + parts[0]); });
                        return true;
                    }
                case "wait":
                    {
                        float seconds;
                        if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { output.WriteLine("usage: wait <seconds>"); return true; }
                        // Needs no object, so it bypasses Act and advances the player by the given
                        // seconds itself.
                        Player.Run(seconds);
                        return true;
                    }
                case "scene":
                    {
                        int index;
                        if (!int.TryParse(rest, out index)) { output.WriteLine("usage: scene <index>"); return true; }
                        // The load completes only on the next frame, so one frame runs before any
                        // later command looks for the new scene's objects.
                        UnityEngine.SceneManagement.SceneManager.LoadScene(index);
                        Player.Frame();
                        return true;
                    }
                case "quit":
                    // The only case that returns false, telling the caller to stop.
                    return false;
                default:
                    output.WriteLine("unknown command: " + words[0] + " (show, click, send, type, drag, wait, scene, quit)");
                    return true;
            }
        }

        /// <summary>
        /// Looks up the object by path and runs the action. Then it runs one frame, even if the
        /// action only printed a message. Nothing is acted on and no frame runs when
        /// GameObject.Find returns null, which it does for inactive objects as well as missing
        /// ones.
        /// </summary>
        void Act(string path, Action<GameObject> action)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) { output.WriteLine("no active object at " + path); return; }
            action(go);
            Player.Frame();
        }

        /// <summary>The active objects under path (all when empty) as an indented tree.</summary>
        public static string Show(string path)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                // An empty path prints every root in Player.Roots order; inactive roots print
                // nothing.
                foreach (GameObject root in Player.Roots) Tree(sb, root, 0);
            }
            else
            {
                GameObject go = GameObject.Find(path);
                // The message goes into the returned text rather than straight to output, because
                // Show is static.
                if (go == null) sb.AppendLine("no active object at " + path);
                else Tree(sb, go, 0);
            }
            return sb.ToString();
        }

        static void Tree(StringBuilder sb, GameObject go, int depth)
        {
            // Returning before the recursion also hides the whole subtree of an inactive object.
            if (!go.activeInHierarchy) return;
            // Indents two spaces per level. A Button under Canvas prints as "  Button [button]",
            // and as "  Button [button, off]" when it is not interactable.
            sb.Append(' ', depth * 2).Append(go.name);
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled) sb.Append(" \"").Append(text.text).Append('"');
            Image image = go.GetComponent<Image>();
            // Testing image.sprite uses Unity's object truth test, so a missing or destroyed
            // sprite adds nothing.
            if (image != null && image.enabled && image.sprite) sb.Append(" <").Append(image.sprite.name).Append('>');
            Button button = go.GetComponent<Button>();
            if (button != null) sb.Append(button.interactable ? " [button]" : " [button, off]");
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " [x]" : " [ ]");
            InputField field = go.GetComponent<InputField>();
            if (field != null) sb.Append(" [input \"").Append(field.text).Append("\"]");
            VideoDecoder video = go.GetComponent<VideoDecoder>();
            // Position is shown with two decimals, for example " [video, playing 3.25s]" or "
            // [video, at 0.00s]".
            if (video != null) sb.Append(video.IsPlaying ? " [video, playing " : " [video, at ").Append(video.Position.ToString("0.00", CultureInfo.InvariantCulture)).Append("s]");
            sb.AppendLine();
            // Visits direct children in transform order, one level deeper each time.
            foreach (Transform child in go.transform) Tree(sb, child.gameObject, depth + 1);
        }
    }
}
