// The host's typed commands: click PATH, type PATH TEXT, toggle PATH, slide PATH VALUE,
// wait SECONDS, show [PATH], quit. PATH is object names from a root, joined by '/'.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Reads one typed line at a time and acts on the live UI tree. Run splits the line into a verb
    /// and the rest, resolves PATH through Find, checks the target with Get, and then either sets a
    /// value or invokes a button's listeners. Show and Describe print the active tree, giving each
    /// object's name the same #N suffix that Find reads. A refusal is thrown as Refused and printed
    /// as "refused: ..."; any other exception is logged through Debug.LogException, so a failing
    /// command still returns true. Output is flushed after every command.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Refusals, unknown verbs and show output go here, and it is flushed at the end of each
        /// Run.
        /// </summary>
        readonly TextWriter output;

        public Commands(TextWriter output) { this.output = output; }

        /// <summary>The object at PATH; a name may end in #N for the N-th (from 0) of that name.</summary>
        public static GameObject Find(string path)
        {
            // Leading and trailing slashes are dropped, so "/Lobby/Dojo/" and "Lobby/Dojo" are the
            // same path. The first name is matched against root objects exactly as written,
            // without the #N form.
            string[] names = path.Trim('/').Split('/');
            // Roots that share the first name are tried in order, and the first one whose whole
            // path resolves wins.
            foreach (GameObject root in EngineLoop.Roots.Where(r => r.name == names[0]))
            {
                Transform t = root.transform;
                for (int i = 1; i < names.Length && t != null; i++)
                {
                    string[] nameIndex = names[i].Split('#');
                    // With no #N the first child of that name is taken; "closeBtn#1" skips one
                    // closeBtn and takes the second.
                    int index = nameIndex.Length > 1 ? int.Parse(nameIndex[1]) : 0;
                    // Only direct children are searched. A missing name leaves t null, which ends
                    // the inner loop and moves on to the next root.
                    t = t.Cast<Transform>().Where(c => c.gameObject.name == nameIndex[0]).Skip(index).FirstOrDefault();
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>Runs one command; false on quit. wait is how long to hold the next command.</summary>
        public bool Run(string line, out float wait)
        {
            wait = 0;
            // The line is split at the first space only, so "type Lobby/Name hello world" gives
            // the verb "type" and the rest "Lobby/Name hello world".
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string verb = words[0];
            string rest = words.Length > 1 ? words[1] : string.Empty;
            try
            {
                switch (verb)
                {
                    // A blank line is accepted and does nothing.
                    case "": break;
                    case "quit": return false;
                    // This only sets the out value; Main holds further commands for that many
                    // seconds while frames keep running.
                    case "wait": wait = Number(rest); break;
                    case "show": output.Write(Show(rest)); break;
                    case "click": Click(rest); break;
                    case "toggle": Get<Toggle>(rest).isOn = !Get<Toggle>(rest).isOn; break;
                    case "type":
                        // The path is the first word, so a path given to type cannot contain
                        // spaces. Everything after it, with leading spaces removed, becomes the
                        // text, which may be empty.
                        string path = rest.Split(' ')[0];
                        Get<InputField>(path).text = rest.Substring(path.Length).TrimStart(' ');
                        break;
                    case "slide":
                        // The value is the last word, so here the path may contain spaces: "slide
                        // Settings/Volume 0.5" sets 0.5 on Settings/Volume.
                        int space = rest.LastIndexOf(' ');
                        if (space < 0) throw new Refused("slide PATH VALUE");
                        Get<Slider>(rest.Substring(0, space)).value = Number(rest.Substring(space + 1));
                        break;
                    default: output.WriteLine("unknown command: " + verb); break;
                }
            }
            catch (Refused e)
            {
                // A refusal is the screen declining the command, so it is reported on the output
                // rather than logged as a script failure.
                output.WriteLine("refused: " + e.Message);
            }
            catch (Exception e)
            {
                // A script's own failure, logged as the engine would.
                Debug.LogException(e);
            }
            // Flushed on every command so that a reader at the other end of a pipe sees the reply
            // before it sends the next command.
            output.Flush();
            return true;
        }

        /// <summary>A command the screen does not take: no such object, inactive, not interactable, not a number.</summary>
        class Refused : Exception
        {
            public Refused(string message) : base(message) { }
        }

        static float Number(string text)
        {
            float n;
            // Invariant culture means "0.5" parses and "0,5" is refused, whatever the machine's
            // locale.
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out n)) throw new Refused("not a number: " + text);
            return n;
        }

        /// <summary>
        /// Checks run in a fixed order, each with its own refusal: the path resolves, the object is
        /// active in the hierarchy, and then it carries a T.
        /// </summary>
        static T Get<T>(string path) where T : Component
        {
            GameObject go = Find(path);
            if (go == null) throw new Refused("no object " + path);
            if (!go.activeInHierarchy) throw new Refused(path + " is not active");
            T c = go.GetComponent<T>();
            if (c == null) throw new Refused(path + " has no " + typeof(T).Name);
            return c;
        }

        static void Click(string path)
        {
            Button button = Get<Button>(path);
            // The Button must be both interactable and enabled; Describe prints "[button
            // disabled]" under the same condition.
            if (!button.interactable || !button.enabled) throw new Refused(path + " is not interactable");
            // Invokes the click listeners directly, including the persistent ones that Scenes.Wire
            // adds.
            button.onClick.Invoke();
        }

        /// <summary>The active objects under PATH (or every root) with their texts, inputs, toggles, sliders and buttons.</summary>
        public static string Show(string path)
        {
            StringBuilder sb = new StringBuilder();
            // An empty or all-blank path lists every root.
            if (path.Trim() == string.Empty)
            {
                foreach (GameObject root in EngineLoop.Roots) Describe(root, 0, sb);
            }
            else
            {
                GameObject go = Find(path);
                // An object under an inactive parent is reported the same way as a missing one.
                if (go == null || !go.activeInHierarchy) sb.AppendLine("nothing active at " + path);
                else Describe(go, 0, sb);
            }
            return sb.ToString();
        }

        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            // An inactive object is left out together with its whole subtree.
            if (!go.activeInHierarchy) return;
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            Transform parent = go.transform.parent;
            // Counts the earlier siblings that have the same name, so the third "closeBtn" under
            // one parent prints as closeBtn#2, which is the index Find's #N expects. A root gets
            // no suffix.
            int same = parent == null ? 0 : parent.Cast<Transform>().TakeWhile(t => t != go.transform).Count(t => t.gameObject.name == go.name);
            if (same > 0) sb.Append('#').Append(same);
            Text text = go.GetComponent<Text>();
            // A disabled Text component is not printed.
            if (text != null && text.enabled) sb.Append(" \"").Append(text.text).Append('"');
            InputField input = go.GetComponent<InputField>();
            if (input != null) sb.Append(" [input \"").Append(input.text).Append("\"]");
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) sb.Append(" [image ").Append(image.sprite.name).Append(']');
            Card card = go.GetComponent<Card>();
            if (card != null && card.selected) sb.Append(" [selected]");
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
            Slider slider = go.GetComponent<Slider>();
            // Invariant culture keeps the decimal point fixed, matching how the slide command
            // parses its value.
            if (slider != null) sb.Append(string.Format(CultureInfo.InvariantCulture, " [slider {0} ({1}..{2})]", slider.value, slider.minValue, slider.maxValue));
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null) sb.Append(" [canvas " + canvas.sortingOrder + "]");
            Button button = go.GetComponent<Button>();
            if (button != null) sb.Append(button.interactable && button.enabled ? " [button]" : " [button disabled]");
            sb.AppendLine();
            // Children are visited in transform order, each level indented two more spaces.
            foreach (Transform child in go.transform.Cast<Transform>()) Describe(child.gameObject, depth + 1, sb);
        }
    }
}
