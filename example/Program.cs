// The start: loads the scene (Scene.cs), runs the engine's frame loop and reads a player's
// commands from standard input, one a line (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Reads flags in pairs, so a last flag with no value after it is ignored, and a repeated flag
    /// keeps its last value. A --net flag runs its command at once, before any scene is loaded.
    /// After the scene loads, one command is read and run per line until the engine's quit flag is
    /// set or input ends.
    /// </summary>
    public static int Main(string[] args)
    {
        string data = "save";
        string scene = "game";
        // For example, "--scene demo --data d" sets scene at i 0, finds nothing to match at i 1
        // ("demo"), and sets data at i 2.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") data = args[i + 1];
            if (args[i] == "--scene") scene = args[i + 1];
            if (args[i] == "--net") Command("net " + args[i + 1]);
        }
        // Any scene name other than "demo" loads the game.
        if (scene == "demo") Scene.LoadDemo(data);
        else Scene.LoadGame(data);
        string line;
        // The quit flag is checked before the next read, so after a "quit" line the loop ends
        // without waiting for more input.
        while (!EngineLoop.quit && (line = Console.ReadLine()) != null)
        {
            string output = Command(line);
            // Every non-empty output ends in its own newline, so nothing is added here.
            if (output.Length > 0) Console.Write(output);
        }
        return 0;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Commands give positions in world units at z 0, and the main camera turns them into the
    /// screen points that input works with.
    /// </summary>
    static Vector3 ScreenAt(float x, float y) { return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); }

    // Runs one command; returns what it prints.
    public static string Command(string line)
    {
        // Text from a '#' on is a comment, so "tap 1 2 # menu" runs as "tap 1 2".
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        // Dropping empty entries lets words be split by any number of spaces; a blank or
        // comment-only line prints nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return string.Empty;
        switch (w[0])
        {
            case "wait": EngineLoop.Run(F(w[1])); break;
            case "tap":
                // The press and the release each get their own frame, so scripts see the button go
                // down and come up in separate frames.
                EngineLoop.Press(ScreenAt(F(w[1]), F(w[2])));
                EngineLoop.Frame();
                EngineLoop.Release(ScreenAt(F(w[1]), F(w[2])));
                EngineLoop.Frame();
                break;
            case "drag":
                Vector3 from = ScreenAt(F(w[1]), F(w[2])), to = ScreenAt(F(w[3]), F(w[4]));
                EngineLoop.Press(from);
                EngineLoop.Frame();
                // Ten moves at tenths of the way, each with its frame, so the last move lands on
                // `to`; from x 0 to x 100 moves through 10, 20, … 100.
                for (int i = 1; i <= 10; i++)
                {
                    EngineLoop.Move(Vector3.Lerp(from, to, i / 10f));
                    EngineLoop.Frame();
                }
                EngineLoop.Release(to);
                EngineLoop.Frame();
                break;
            // The key name must match a KeyCode member, such as "Escape", in its exact case.
            case "key": EngineLoop.Key(Enum.Parse<KeyCode>(w[1])); EngineLoop.Frame(); break;
            // Words after the fourth are joined with single spaces into one argument; with exactly
            // four words the argument is null.
            case "send": return Send(w[1], w[2], w[3], w.Length > 4 ? string.Join(" ", w.Skip(4)) : null);
            case "net":
                // Any word other than "on" makes the network unreachable.
                Application.internetReachability = w[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "pause": EngineLoop.Pause(F(w[1])); EngineLoop.Frame(); break;
            case "show": return Show(w.Length > 1 ? w[1] : null);
            case "quit": EngineLoop.Quit(); break;
            default: return "unknown command: " + w[0] + "\n";
        }
        return string.Empty;
    }

    // Calls a method of a component, as a button's click or the platform's message does.
    static string Send(string path, string component, string method, string arg)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) return "no object " + path + "\n";
        // Components are matched by their short type name, without namespace, and the first match
        // on the object wins.
        Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == component);
        if (c == null) return "no " + component + " on " + path + "\n";
        MethodInfo m = EngineLoop.Method(c.GetType(), method);
        if (m == null) return "no method " + component + "." + method + "\n";
        object[] args = null;
        ParameterInfo[] ps = m.GetParameters();
        // Only the first parameter is filled. A method with parameters but no argument is called
        // with null args, and an argument given to a method with no parameters is dropped.
        if (ps.Length > 0 && arg != null)
        {
            Type pt = ps[0].ParameterType;
            // A GameObject parameter takes the object found at the argument's path, which may be
            // null; other types are converted, so "3" becomes the int 3.
            args = new object[] { pt == typeof(GameObject) ? GameObject.Find(arg) : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture) };
        }
        EngineLoop.Call(c, method, args);
        // One frame after the call lets the scripts react before the next command.
        EngineLoop.Frame();
        return string.Empty;
    }

    /// <summary>
    /// Walks up the parents, so it is true when t is top or lies anywhere under it, and false when
    /// top is null.
    /// </summary>
    static bool Under(Transform t, GameObject top) { return top != null && t != null && (t.gameObject == top || Under(t.parent, top)); }

    /// <summary>
    /// Builds the path from the root down, such as "Canvas/PlayScene/TipBtn", the form that the
    /// path argument of send and show takes.
    /// </summary>
    static string Path(Transform t) { return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name; }

    // What the renderer would show: each active object under path, its world position and what
    // it shows; then the sounds played and analytics events since the last show.
    public static string Show(string path)
    {
        StringBuilder sb = new StringBuilder();
        GameObject top = path == null ? null : GameObject.Find(path);
        // With an unknown path, top is null, so Under rejects every object and only the sounds,
        // lines and analytics follow.
        if (path != null && top == null) sb.Append("nothing at ").Append(path).Append('\n');
        foreach (GameObject go in EngineLoop.SceneObjects)
        {
            // activeInHierarchy also skips objects whose parent is inactive, such as the children
            // of a closed dialog.
            if (!go.activeInHierarchy || path != null && !Under(go.transform, top)) continue;
            string p = Path(go.transform);
            Vector3 pos = go.transform.position;
            sb.Append(p).Append(" at ").Append(pos);
            SpriteRenderer r = go.GetComponent<SpriteRenderer>();
            if (r != null) sb.Append(" sprite ").Append(r.sprite != null ? r.sprite.name : "-").Append(' ').Append(r.color);
            NumberLayout n = go.GetComponent<NumberLayout>();
            if (n != null)
            {
                // The number is the object's own sprite name followed by the sprite names of its
                // active children named "digit…", in child order.
                string number = r != null && r.sprite != null ? r.sprite.name : "";
                foreach (Transform d in Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild))
                    if (d.gameObject.activeSelf && d.gameObject.name.StartsWith("digit")) number += d.GetComponent<SpriteRenderer>().sprite.name;
                sb.Append(" number ").Append(number);
            }
            UnityEngine.UI.Image img = go.GetComponent<UnityEngine.UI.Image>();
            if (img != null) sb.Append(" image ").Append(img.sprite != null ? img.sprite.name : "-").Append(' ').Append(img.color);
            UnityEngine.UI.Text txt = go.GetComponent<UnityEngine.UI.Text>();
            if (txt != null) sb.Append(" text \"").Append(txt.text).Append("\" ").Append(txt.color);
            if (go.GetComponent<AudioSource>() != null && go.GetComponent<AudioSource>().mute) sb.Append(" muted");
            if (go.GetComponent<Camera>() != null) sb.Append(" background ").Append(go.GetComponent<Camera>().backgroundColor);
            sb.Append(" scale ").Append(go.transform.localScale).Append('\n');
        }
        foreach (string s in EngineLoop.played) sb.Append("sound ").Append(s).Append('\n');
        // Clearing after listing means each show reports only the sounds played since the previous
        // show.
        EngineLoop.played.Clear();
        sb.Append("lines drawn a frame: ").Append(EngineLoop.lines.Count);
        if (EngineLoop.lines.Count > 0)
        {
            // All end points of all lines are flattened together, so the from and to values are
            // the corners of one box around every line.
            Vector3[] ends = EngineLoop.lines.SelectMany(l => l).ToArray();
            sb.Append(" from ").Append(new Vector2(ends.Min(e => e.x), ends.Min(e => e.y))).Append(" to ").Append(new Vector2(ends.Max(e => e.x), ends.Max(e => e.y)));
        }
        sb.Append('\n');
        foreach (string e in Umeng.Analytics.events) sb.Append("analytics ").Append(e).Append('\n');
        // Analytics events are cleared the same way, so each show lists only the new ones.
        Umeng.Analytics.events.Clear();
        return sb.ToString();
    }
}
