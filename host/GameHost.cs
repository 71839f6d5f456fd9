// The host's side of the game: boots it as Unity's splash scene would and carries out the player's commands,
// answering with what the player would see change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GarderenHost
{
    public class GameHost
    {
        // NOTE: Game time that passes after a player's action before the answer is read off the screen.
        private const float SETTLE_SECONDS = 1f;

        /// <summary>
        /// Static, so every GameHost in the process shares one server; StartServer creates it only
        /// while this is null.
        /// </summary>
        private static GarderenServer.Server s_Server;

        private readonly string m_DataPath;
        private readonly bool m_Debug;
        private readonly TextWriter m_Log;

        // NOTE: The player quit, or the game quit itself (Application.Quit, e.g. the exit dialog's OK).
        public bool HasQuit
        {
            get { return Headless.QuitRequested; }
        }

        public GameHost(string dataPath, bool debug = false, TextWriter log = null)
        {
            m_DataPath = dataPath;
            m_Debug = debug;
            m_Log = log;
        }

        /// <summary>
        /// Order matters: ResourcesPath is set before StartServer reads it for the strings folder,
        /// the Headless settings come before Reset, and DEBUG_BUILD comes before StartGame. Three
        /// seconds of game time then pass before the screen is read.
        /// </summary>
        public string Boot()
        {
            Headless.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            StartServer();
            Headless.DataPath = m_DataPath;
            Headless.SceneBuilder = SceneRoots.Build;
            Headless.LogWriter = m_Log ?? TextWriter.Null;
            Headless.Reset();
            GameManager.DEBUG_BUILD = m_Debug;
            Singleton<GameManager>.GetInstance().StartGame();
            Headless.Run(3f);
            return ScreenText();
        }

        // NOTE: The web-service stand-in runs in this process on a free port, unless GARDEREN_SERVER names one.
        private static void StartServer()
        {
            // Nothing is started when a server already runs in this process or the environment
            // variable named by SERVER_ADDRESS_VARIABLE is non-empty.
            if (s_Server != null || !string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable(BestHTTP.HTTPManager.SERVER_ADDRESS_VARIABLE)))
            {
                return;
            }
            // Listening on port 0 lets the OS pick a free loopback port, which is read back and
            // released for the server to take.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            s_Server = new GarderenServer.Server("http://127.0.0.1:" + port, Path.Combine(Headless.ResourcesPath, "Strings"));
            s_Server.Start();
            BestHTTP.HTTPManager.ServerAddress = s_Server.Url;
        }

        /// <summary>
        /// Argument, format and index errors from a malformed command come back as their message so
        /// the session goes on; other exceptions propagate. For example, an unknown path makes
        /// Require throw, 'wait abc' fails in float.Parse, and 'drag X' indexes words[-1].
        /// </summary>
        public string Execute(string line)
        {
            try
            {
                return Perform(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                return e.Message;
            }
        }

        private string Perform(string line)
        {
            // Splits at the first space only: 'tap UI/Canvas/Market1' gives command 'tap' and the
            // path as argument, which may itself contain spaces.
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var command = parts[0].ToLowerInvariant();
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            // Snapshot of the screen's lines before the action, which Changes compares with the
            // lines afterwards.
            var before = ScreenLines();
            switch (command)
            {
                case "tap":
                    return Act(Headless.Tap(Require(argument)), before);
                case "hold":
                    {
                        // The last space separates the seconds from the path, so 'hold Next Button
                        // 0.5' holds 'Next Button' for half a second; with no space Substring
                        // throws, which Execute reports.
                        int split = argument.LastIndexOf(' ');
                        var target = Require(argument.Substring(0, split));
                        Headless.PointerDown(target);
                        Headless.Run(Number(argument.Substring(split + 1)));
                        return Act(Headless.PointerUp(target, false), before);
                    }
                case "drag":
                    {
                        // The last two words are the x and y delta and the rest is the path: 'drag
                        // Card#2 -120 0' drags Card#2 by (-120, 0).
                        var words = argument.Split(' ');
                        var path = string.Join(" ", words.Take(words.Length - 2));
                        var delta = new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1]));
                        return Act(Headless.Drag(Require(path), delta), before);
                    }
                case "key":
                    // The key name is parsed ignoring case ('escape' gives KeyCode.Escape); a key
                    // press always counts as reaching something.
                    Headless.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                    return Act(true, before);
                case "type":
                    return Act(Headless.TypeText(argument), before);
                case "scan":
                    {
                        // NOTE: Once the scan has settled the player takes the product away from the camera.
                        BarcodeCamera.Show(argument);
                        string answer = Act(true, before);
                        Headless.ShowToCamera(null, 0, 0);
                        return answer;
                    }
                case "wait":
                    // Only the given game time passes, with no settling for counters.
                    Headless.Run(Number(argument));
                    return Changes(before);
                case "screen":
                    return ScreenText();
                case "tree":
                    // Lists the whole subtree, inactive objects included, with screen positions.
                    return Tree(Require(argument).transform, 0, true);
                case "quit":
                    // NOTE: The player leaves the game as on a phone: the app is paused (it saves), then ended.
                    Headless.Pause(true);
                    Headless.Quit();
                    return "bye";
                default:
                    return "unknown command: " + command;
            }
        }

        /// <summary>
        /// Invariant culture, so '0.5' parses the same on any machine locale.
        /// </summary>
        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// When the action reached nothing, no game time passes and the screen is not compared.
        /// </summary>
        private string Act(bool reached, List<string> before)
        {
            if (!reached)
            {
                return "(nothing there reacts)";
            }
            Headless.Run(SETTLE_SECONDS);
            // NOTE: A counter counts up to a new value for a second; the answer waits (as long again at most) until each shows it.
            for (int i = 0; i < SETTLE_SECONDS / Headless.FRAME_TIME && UnityEngine.Object.FindObjectsOfType<UICounterBar>().Any(IsCounting); i++)
            {
                Headless.Step(1);
            }
            return Changes(before);
        }

        private static bool IsCounting(UICounterBar counter)
        {
            // Inactive or disabled counters never count as counting; the shown digits are compared
            // with Value written in invariant culture.
            return counter.isActiveAndEnabled && Shown(counter) != counter.Value.ToString(CultureInfo.InvariantCulture);
        }

        // NOTE: The number a counter bar shows: its digits, ones first.
        public static string Shown(UICounterBar counter)
        {
            // Digit texts sit ones first, so they are reversed: children reading '3', '2', '1'
            // give '123'.
            return string.Concat(counter.transform.Find("Digits").GetComponentsInChildren<Text>().Select(t => t.text).Reverse());
        }

        /// <summary>
        /// Vanished lines are listed first with '- ', then new lines with '+ '; a label whose text
        /// changed gives one of each. Except compares distinct lines, so a line present twice
        /// before and once after shows no change.
        /// </summary>
        private string Changes(List<string> before)
        {
            var after = ScreenLines();
            var gone = before.Except(after).Select(l => "- " + l);
            var come = after.Except(before).Select(l => "+ " + l);
            var text = string.Join("\n", gone.Concat(come));
            return text.Length > 0 ? text : "(no change)";
        }

        // NOTE: Finds an active object by names, '/' between levels; the first name may be at any depth. "Name#N" is the
        // N-th active sibling of that name (from 1), as clones of one template all carry the same name.
        public static GameObject Find(string path)
        {
            // The first name is tried on every active transform; each later name must be a direct
            // child of the previous match. If one start fails further down, the next start is
            // tried, and the first full match wins.
            var names = path.Split('/');
            foreach (var start in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => Matches(t, names[0])))
            {
                var current = start;
                foreach (var name in names.Skip(1))
                {
                    current = current == null ? null : current.Cast<Transform>().FirstOrDefault(c => Matches(c, name));
                }
                if (current != null)
                {
                    return current.gameObject;
                }
            }
            return null;
        }

        private static bool Matches(Transform t, string name)
        {
            // The last '#' splits off the index: 'Slot#2' gives 'Slot' and '2'. An object without
            // a parent matches only with no index or '#1'. Otherwise the index counts active
            // same-named siblings in child order: among Slot, Slot (inactive), Slot, 'Slot#2' is
            // the third child.
            int split = name.LastIndexOf('#');
            string plain = split < 0 ? name : name.Substring(0, split);
            if (t.name != plain || !t.gameObject.activeInHierarchy)
            {
                return false;
            }
            if (split < 0 || t.parent == null)
            {
                return split < 0 || name.Substring(split + 1) == "1";
            }
            var siblings = t.parent.Cast<Transform>().Where(c => c.name == plain && c.gameObject.activeInHierarchy).ToList();
            return (siblings.IndexOf(t) + 1).ToString(CultureInfo.InvariantCulture) == name.Substring(split + 1);
        }

        /// <summary>
        /// Execute turns the ArgumentException into the command's answer.
        /// </summary>
        private static GameObject Require(string path)
        {
            var found = Find(path);
            if (found == null)
            {
                throw new ArgumentException("no active object at " + path);
            }
            return found;
        }

        private static IEnumerable<Canvas> ScreenCanvases()
        {
            // Only outermost canvases: those with no parent or no canvas above them. Nested
            // canvases are reached by the recursion of Collect and Tree, so listing them too would
            // repeat their objects.
            return UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null || c.transform.parent.GetComponentInParent<Canvas>() == null);
        }

        public static string ScreenText()
        {
            return string.Join("", ScreenCanvases().Select(c => Tree(c.transform, 0, false)));
        }

        private static List<string> ScreenLines()
        {
            var lines = new List<string>();
            foreach (var canvas in ScreenCanvases())
            {
                Collect(canvas.transform, "", lines);
            }
            return lines;
        }

        /// <summary>
        /// Each line is the '/'-joined path from the canvas plus the object's state, such as
        /// 'UI/Text "Hello"'. Objects with no readable state add no line, but their children are
        /// still walked; a child with activeSelf false is skipped with its whole subtree.
        /// </summary>
        private static void Collect(Transform t, string prefix, List<string> lines)
        {
            var path = prefix + t.name;
            var state = State(t.gameObject);
            if (state.Length > 0)
            {
                lines.Add(path + state);
            }
            foreach (Transform child in t)
            {
                if (child.gameObject.activeSelf)
                {
                    Collect(child, path + "/", lines);
                }
            }
        }

        /// <summary>
        /// Two spaces of indent per level. With all set, inactive children are kept and marked
        /// '(inactive)', and RectTransforms get their position; otherwise inactive children and
        /// their subtrees are left out.
        /// </summary>
        private static string Tree(Transform t, int depth, bool all)
        {
            var text = new StringBuilder();
            text.Append(' ', depth * 2).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (inactive)").Append(State(t.gameObject)).Append(all ? Position(t) : "").Append('\n');
            foreach (Transform child in t)
            {
                if (all || child.gameObject.activeSelf)
                {
                    text.Append(Tree(child, depth + 1, all));
                }
            }
            return text.ToString();
        }

        // NOTE: Where a UI object lies on the screen, in pixels from the bottom left (a screen canvas' centre is the
        // screen's centre, so its objects' positions are screen positions).
        private static string Position(Transform t)
        {
            // Empty for a non-RectTransform, an object outside any canvas, or one on a world-space
            // canvas. Coordinates round to whole pixels: (540.4, 960.6) prints ' @540,961'.
            var canvas = t.GetComponentInParent<Canvas>();
            if (!(t is RectTransform) || canvas == null || canvas.renderMode == RenderMode.WorldSpace)
            {
                return "";
            }
            return string.Format(CultureInfo.InvariantCulture, " @{0:0},{1:0}", t.position.x, t.position.y);
        }

        // NOTE: What a player reads off an object: its text, and the state of the control it is.
        private static string State(GameObject go)
        {
            // Examples: a Text reading 'Buy' and 'now' on two lines gives ' "Buy now"'; a disabled
            // Toggle that is off gives ' [toggle, disabled, off]'; a Slider at 0.456 gives '
            // [slider: 0.46]'; a filled Image at 0.25 gives ' (25%)'. An empty result makes
            // Collect leave the object out.
            var state = new StringBuilder();
            var label = go.GetComponent<Text>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            {
                state.Append(" \"").Append(label.text.Replace("\n", " ")).Append('"');
            }
            var selectable = go.GetComponent<Selectable>();
            if (selectable != null)
            {
                state.Append(" [").Append(selectable.GetType().Name.ToLowerInvariant());
                if (!selectable.interactable)
                {
                    state.Append(", disabled");
                }
                var toggle = selectable as Toggle;
                if (toggle != null)
                {
                    state.Append(toggle.isOn ? ", on" : ", off");
                }
                var input = selectable as InputField;
                if (input != null)
                {
                    state.Append(": \"").Append(input.text).Append('"');
                }
                var slider = selectable as Slider;
                if (slider != null)
                {
                    state.Append(": ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                }
                state.Append(']');
            }
            var image = go.GetComponent<Image>();
            if (image != null && image.type == Image.Type.Filled && image.fillAmount < 1f)
            {
                state.Append(" (").Append((image.fillAmount * 100f).ToString("0", CultureInfo.InvariantCulture)).Append("%)");
            }
            return state.ToString();
        }
    }
}
