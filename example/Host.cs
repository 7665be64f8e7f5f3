/*
 * Runs the game without a player, driven by typed commands. The constructor registers every scene
 * and loads Logo, and Frames and Seconds step PlayerLoop. Execute splits a line into a verb, a
 * path and the rest, then imitates a tap, key, mouse action, collision or trigger by sending Unity
 * messages to objects that Find resolves among active ones. Most commands then step two frames.
 * Screen turns what is visible into one text line per object, and ArgumentExceptions raised on the
 * way become the command's output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the part of Unity's player: registers the scenes, starts "Logo", steps frames and carries
/// out typed commands, printing the screen as text.
/// </summary>
public class Host
{
    /// <summary>Real milliseconds slept after each frame (20 keeps game time with the clock).</summary>
    public int frameSleepMs = 20;

    public Host(SSGameMode.GameMode mode)
    {
        // Scenes must be registered before the first load, so Register runs before
        // LoadNow("Logo").
        Scenes.Register(mode);
        PlayerLoop.LoadNow("Logo");
    }

    public bool Quit => PlayerLoop.quitRequested;

    public void Frames(int count)
    {
        // Stops early once the game asks to quit, so a wait can step fewer frames than requested.
        for (int i = 0; i < count && !Quit; i++)
        {
            PlayerLoop.Step();
            // Sleeping after each step paces frames in real time; zero or less runs them back to
            // back.
            if (frameSleepMs > 0) Thread.Sleep(frameSleepMs);
        }
    }

    /// <summary>
    /// Rounds up to whole frames: 0.05 seconds over a step of 0.02 gives 2.5, stepped as 3 frames.
    /// Zero or a negative wait steps none.
    /// </summary>
    public void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds / Time.step));

    /// <summary>Carries out one typed command and returns what it prints.</summary>
    public string Execute(string line)
    {
        // The split keeps at most three pieces, so the last one keeps its spaces: "type
        // inputTempLogin my name" gives "type", "inputTempLogin" and "my name".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // path stays null when only the verb is given. show then prints everything, while Find
        // rejects a null path with its "a path is needed" message.
        string path = words.Length > 1 ? words[1] : null, rest = words.Length > 2 ? words[2] : "";
        try
        {
            // Cases that return skip the two-frame step after the switch, and cases that break
            // reach it.
            switch (words[0])
            {
                case "show": return Screen(path);
                case "scene": return SceneManager.GetActiveScene().name;
                // A missing number reaches float.Parse as null. The ArgumentNullException that
                // follows is an ArgumentException, so its message is returned as the output.
                case "wait": Seconds(float.Parse(path, CultureInfo.InvariantCulture)); return "";
                case "quit": Application.Quit(); return "";
                case "key":
                    // Key names match KeyCode members without regard to case.
                    Input.SimulateKey((KeyCode)Enum.Parse(typeof(KeyCode), path, true));
                    Frames(2);
                    return "";
                case "click": Find(path).SendMessage("OnClick"); break;
                case "type": Find(path).GetComponent<UIInput>().value = rest; break;
                case "press":
                    // Only press checks for an enabled collider; drag and release send their
                    // messages either way.
                    if (!HasContact(Find(path))) return "no contact: the collider is off";
                    Mouse(path, rest, true, "OnMouseDown");
                    break;
                case "drag": Mouse(path, rest, true, "OnMouseDrag"); break;
                case "release": Mouse(path, rest, false, "OnMouseUp"); break;
                case "hit":
                    // Hit returns null once both objects were told of the collision, and a reason
                    // otherwise.
                    string hit = Hit(Find(path));
                    if (hit != null) return hit;
                    break;
                case "enter": Trigger(path, rest, "Enter"); break;
                case "stay": Trigger(path, rest, "Stay"); break;
                case "exit": Trigger(path, rest, "Exit"); break;
                case "server":
                    if (!GameServer.Push(path, rest)) return "server: notice | servercheck | otherdevice TEXT";
                    break;
                // Any unknown verb, "help" included, gets this list back.
                default: return "commands: show [PATH], click PATH, type PATH TEXT, key KEY, wait SECONDS, press/drag/release PATH [X Y], hit PATH, enter/stay/exit PATH [OTHER], server KIND TEXT, scene, quit";
            }
        }
        catch (ArgumentException ex) { return ex.Message; }
        // A player's next tap comes frames later: what this one opened has started by then.
        Frames(2);
        return "";
    }

    /// <summary>
    /// An active object by name, or by the end of its path ("Popup(Clone)/btnYes"); "#2" picks the
    /// second, and what follows it is looked for under that one ("Row(Clone)#2/btnBuy").
    /// </summary>
    public static GameObject Find(string path) => Find(path, Active());

    /// <summary>
    /// Resolves a path one step at a time. The part before # or / is matched, #N picks the Nth
    /// match in walk order, and the rest is looked for among that match's active descendants.
    /// </summary>
    static GameObject Find(string path, IEnumerable<Transform> among)
    {
        // [^#]+ is greedy and may hold slashes, so "Popup(Clone)/btnYes" is one name matched as a
        // path suffix. Only after #N does / start a search under the match, as
        // "Row(Clone)#2/btnBuy" yields Row(Clone), 2 and btnBuy.
        var m = System.Text.RegularExpressions.Regex.Match(path ?? "", @"^([^#]+)(?:#(\d+))?(?:/(.+))?$");
        if (!m.Success) throw new ArgumentException("a path is needed: NAME, A/B or A#2/B");
        // #2 sets skip to 1, so the first match only counts down and the second is returned. #0
        // gives -1, which never reaches zero, so nothing matches.
        int skip = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) - 1 : 0;
        // A name matches a whole path or its trailing segments after a slash, so "btnYes" finds
        // "UI Root/Camera/Popup/btnYes" but not "xbtnYes". Because && short-circuits, skip counts
        // down only on matches.
        foreach (var t in among)
            if ((PathOf(t) == m.Groups[1].Value || PathOf(t).EndsWith("/" + m.Groups[1].Value)) && skip-- == 0)
                return m.Groups[3].Success ? Find(m.Groups[3].Value, Walk(t).Skip(1).Where(c => c.gameObject.activeInHierarchy)) : t.gameObject;
        throw new ArgumentException("no active object " + path);
    }

    /// <summary>
    /// Every scene root is walked in pre-order and only objects active in the hierarchy are kept.
    /// The sequence is lazy, so it reflects the hierarchy at the moment it is read.
    /// </summary>
    static IEnumerable<Transform> Active()
        => PlayerLoop.SceneRoots().SelectMany(r => Walk(r.transform)).Where(t => t.gameObject.activeInHierarchy);

    /// <summary>
    /// Depth first, each parent before its children and children in sibling order; #N counts in
    /// this order.
    /// </summary>
    static IEnumerable<Transform> Walk(Transform t)
    {
        yield return t;
        foreach (Transform c in t)
            foreach (var d in Walk(c)) yield return d;
    }

    /// <summary>Scaled to nothing (a popup before its open tween) shows nothing.</summary>
    static bool Hidden(Transform t) => t != null && (t.localScale.x == 0 || Hidden(t.parent));

    /// <summary>
    /// Builds the full name from the root down, such as "UI Root/Camera/LoginUI".
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>
    /// When both X and Y are given they are world coordinates with z set to zero; otherwise the
    /// target's own position is used. With no main camera, the world point is returned as the
    /// screen point.
    /// </summary>
    static Vector3 ScreenPoint(GameObject target, string xy)
    {
        Vector3 world = target.transform.position;
        string[] n = xy.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (n.Length >= 2) world = new Vector3(float.Parse(n[0], CultureInfo.InvariantCulture), float.Parse(n[1], CultureInfo.InvariantCulture), 0);
        return Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world;
    }

    void Mouse(string path, string xy, bool pressed, string message)
    {
        GameObject target = Find(path);
        // Input is set before the message, so a handler that reads the mouse sees this press and
        // this point.
        Input.SimulateMouse(pressed, ScreenPoint(target, xy));
        target.SendMessage(message);
    }

    /// <summary>
    /// Returns the first active object tagged BALL in walk order; with none, the error text becomes
    /// the command's output.
    /// </summary>
    static GameObject Ball() => Active().Select(t => t.gameObject).FirstOrDefault(g => g.CompareTag("BALL"))
                                ?? throw new ArgumentException("no ball in play");

    /// <summary>An enabled collider: without one Unity reports no contact and no mouse press.</summary>
    static bool HasContact(GameObject g)
        => g.GetComponents<Collider2D>().Any(c => c.enabled) || g.GetComponents<Collider>().Any(c => c.enabled);

    /// <summary>The ball strikes the piece: both get OnCollisionEnter2D, when both colliders are on.</summary>
    static string Hit(GameObject piece)
    {
        GameObject ball = Ball();
        if (!HasContact(piece) || !HasContact(ball)) return "no contact: a collider is off";
        // The contact point is the midpoint of the two positions with z dropped: a piece at (2,4)
        // and a ball at (4,6) touch at (3,5).
        Vector2 contact = (piece.transform.position + ball.transform.position) / 2;
        piece.SendMessage("OnCollisionEnter2D", new Collision2D(ball, contact));
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(piece, contact));
        return null;
    }

    /// <summary>OTHER (the ball when left out) is in PATH's trigger: both hear it, 2D and 3D.</summary>
    static void Trigger(string path, string other, string phase)
    {
        // With OTHER left empty the ball is the mover, and it is found before any message is sent.
        GameObject zone = Find(path), mover = other.Length > 0 ? Find(other) : Ball();
        // Both directions are sent. A 2D collider on the sender gives, for phase Stay,
        // OnTriggerStay2D, and a 3D collider gives OnTriggerStay; an object with both sends both.
        foreach (var (to, from) in new[] { (zone, mover), (mover, zone) })
        {
            var c2 = from.GetComponent<Collider2D>();
            if (c2 != null) to.SendMessage("OnTrigger" + phase + "2D", c2);
            var c3 = from.GetComponent<Collider>();
            if (c3 != null) to.SendMessage("OnTrigger" + phase, c3);
        }
    }

    /// <summary>The active screen as text: what shows on each widget, button, input and sprite.</summary>
    public static string Screen(string under = null)
    {
        var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        foreach (var t in Active())
        {
            // Wrapping both sides in slashes makes under match whole segments: "LoginUI" takes "UI
            // Root/Camera/LoginUI/btnTempLogin" but not a sibling "LoginUIX". Objects under a zero
            // x-scale are skipped.
            if (Hidden(t) || (under != null && !("/" + PathOf(t) + "/").Contains("/" + under + "/"))) continue;
            var parts = new List<string>();
            var label = t.GetComponent<UILabel>();
            // Labels at zero alpha are left out, and newlines are escaped so each object stays on
            // one line.
            if (label != null && label.alpha > 0) parts.Add("\"" + label.text.Replace("\n", "\\n") + "\"");
            var input = t.GetComponent<UIInput>();
            if (input != null) parts.Add("input [" + input.value + "]");
            var sprite = t.GetComponent<UISprite>();
            if (sprite != null && sprite.spriteName != "") parts.Add("sprite " + sprite.spriteName);
            var tex = t.GetComponent<UITexture>();
            if (tex != null && tex.mainTexture != null) parts.Add("texture " + tex.mainTexture.name);
            var button = t.GetComponent<UIButton>();
            if (button != null) parts.Add(button.enabled ? "button" : "button (disabled)");
            var reporter = t.GetComponent<Reporter>();
            // Only the last line of the reporter's text is printed.
            if (reporter != null) parts.Add("log: " + reporter.shownText.Split('\n').Last());
            var renderer = t.GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.sprite != null) parts.Add("sprite " + renderer.sprite.name + " at " + t.position);
            // Objects with nothing to show print no line, and the UI Root/Camera/ prefix is
            // dropped so paths read from the UI camera down.
            if (parts.Count > 0) sb.Append(PathOf(t).Replace("UI Root/Camera/", "")).Append("  ").AppendLine(string.Join(", ", parts));
        }
        return sb.ToString();
    }
}
