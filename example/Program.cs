/*
 * Drives the scenes from typed commands read from standard input, one line at a time, until input
 * ends or a quit command arrives. Main fixes culture and random seed, registers the scenes, loads
 * the one named by the first argument, runs a frame, and then passes each line to Run. Run drops
 * blank and "#" lines, echoes the rest, and dispatches them. Input and scene commands are followed
 * by two frames; wait, show and prefs are not. The held and mouse fields carry pointer state from
 * down and move to later up and click commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The host: registers the scenes, loads the first one, then runs the typed commands the README lists.
public static class Program
{
    /// <summary>
    /// Whether the pointer is pressed. It persists between commands, so a move after a down stays a
    /// drag and a click during a drag leaves the pointer where it is.
    /// </summary>
    static bool held;
    /// <summary>
    /// The pointer's last world position, where an up command releases it.
    /// </summary>
    static Vector3 mouse;

    public static void Main(string[] args)
    {
        // The invariant culture makes F parse "1.5" and R print "1.5" on any machine, never "1,5".
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A fixed seed makes each run of the same commands produce the same output.
        Random.InitState(12345);
        Scenes.RegisterAll();
        // With no arguments the host starts on "Menu".
        SceneManager.LoadNow(args.Length > 0 ? args[0] : "Menu");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Run(line)) return;
    }

    // One typed command (the tests drive the host through this too); false on quit.
    public static bool Run(string line)
    {
        // Repeated spaces collapse, so "  click   BtnShop " gives ["click", "BtnShop"].
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return true;
        Console.WriteLine("> " + string.Join(" ", a));
        // A missing argument reads past the array and throws IndexOutOfRangeException, and a bad
        // number throws FormatException. Both print "bad command" and keep the loop running. Any
        // other exception propagates.
        try { return Run(a); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("bad command: " + line); return true; }
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Rounds to two places. Adding 0f turns a negative zero into positive zero, so -0.001 prints
    /// "0", not "-0".
    /// </summary>
    static string R(float v) => ((float)Math.Round(v, 2) + 0f).ToString(); // no "-0"
    static Vector3 Px(Vector3 w)
    {
        // Without a main camera every point maps to the screen origin. The z depth is dropped
        // below.
        var p = Camera.main ? Camera.main.WorldToScreenPoint(w) : Vector3.zero;
        return new Vector3(p.x, p.y);
    }

    static void Mouse(Vector3 world, bool isHeld)
    {
        mouse = world;
        held = isHeld;
        Input.SetMouse(Px(world), isHeld);
    }

    static bool Run(string[] a)
    {
        switch (a[0])
        {
            case "scene": SceneManager.LoadScene(a[1]); break;
            // Coordinates are used only when both x and y are given. "click Btn 1 2" aims at
            // (1,2), while "click Btn 1" ignores the 1 and aims at the object.
            case "click": Click(a[1], a.Length > 3 ? new Vector3(F(a[2]), F(a[3])) : (Vector3?)null); break;
            case "down": Mouse(new Vector3(F(a[1]), F(a[2])), true); break;
            // Keeps the current pressed state, so a move without a prior down is a hover.
            case "move": Mouse(new Vector3(F(a[1]), F(a[2])), held); break;
            case "up": Mouse(mouse, false); break;
            // Only "escape" is accepted. Any other key throws FormatException, which Run reports
            // as a bad command.
            case "key": if (a[1] != "escape") throw new FormatException(); Input.PressKey(KeyCode.Escape); break;
            // Advances the engine by the given seconds and skips the two trailing frames.
            case "wait": Engine.Run(F(a[1])); return true;
            case "show": Show(); return true;
            case "prefs":
                // Ordinal sorting keeps the listing order the same across runs.
                foreach (var e in PlayerPrefs.Entries().OrderBy(e => e.key, StringComparer.Ordinal)) Console.WriteLine($"  {e.key} = {e.value}");
                return true;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + a[0]); return true;
        }
        // Two frames: a scene loaded at the end of the first has run its Start in the second.
        Engine.Frame();
        Engine.Frame();
        return true;
    }

    // A Button's onClick when interactable, else the click handler of the object or its nearest parent.
    static void Click(string name, Vector3? at)
    {
        // The first object whose name matches exactly. When several share a name, the search order
        // decides which one is clicked.
        var g = Object.FindObjectsOfType<GameObject>().FirstOrDefault(o => o.name == name);
        if (g == null) { Console.WriteLine("no active object " + name); return; }
        var w = at ?? g.transform.position;
        if (!held) Mouse(w, false); // a drag in progress keeps its pointer (a second finger taps)
        var b = g.GetComponent<Button>();
        var h = g.GetComponentInParent<IPointerClickHandler>();
        // The flag is raised only around the handler call, so code run by the click sees the
        // pointer over the UI.
        EventSystem.PointerOverUI = true;
        if (b != null && b.enabled && b.interactable) Engine.Guard(b.onClick.Invoke);
        else if (h != null)
            Engine.Guard(() => h.OnPointerClick(new PointerEventData(EventSystem.current)
                { position = Px(w), pointerCurrentRaycast = new RaycastResult { gameObject = g } }));
        else Console.WriteLine(name + " does not take clicks");
        EventSystem.PointerOverUI = false;
    }

    // Texts, buttons and what draws on screen (images with a sprite too), one line each; identical drawings grouped.
    static void Show()
    {
        var draws = new List<(string name, Vector3 pos)>();
        foreach (var g in Object.FindObjectsOfType<GameObject>())
        {
            var t = g.GetComponent<Text>();
            if (t != null && t.enabled) Console.WriteLine($"  text {g.name}: {t.text}");
            var b = g.GetComponent<Button>();
            if (b != null && b.enabled) Console.WriteLine($"  button {g.name}" + (b.interactable ? "" : " (off)"));
            var sr = g.GetComponent<SpriteRenderer>();
            var ps = g.GetComponent<ParticleSystem>();
            var sk = g.GetComponent<SkeletonAnimation>();
            var at = g.transform.position;
            // The bounds roughly match the camera view: orthographic size 6.4 gives a half height
            // of 6.4, and aspect 0.5625 gives a half width of 3.6. The regex strips "(Clone)" and
            // anything after it, so pooled clones group with their prefab's name.
            if (((sr != null && sr.enabled) || (ps != null && ps.isPlaying) || (sk != null && sk.enabled))
                && Mathf.Abs(at.x) < 4 && Mathf.Abs(at.y) < 7) // on screen
                draws.Add((Regex.Replace(g.name, @"\(Clone\).*$", ""), at));
            var img = g.GetComponent<Image>(); // UI, placed in canvas units
            // UI images keep their raw names and are skipped while scaled to zero.
            if (img != null && img.enabled && img.sprite != null && g.transform.localScale != Vector3.zero) draws.Add((g.name, at));
        }
        // GroupBy keeps the order of first appearance. For 10 bullets the line reads "draw Bullet
        // x10", then the first eight positions, then "...".
        foreach (var grp in draws.GroupBy(d => d.name))
        {
            var pos = grp.Select(d => $"({R(d.pos.x)},{R(d.pos.y)})").ToList();
            Console.WriteLine($"  draw {grp.Key}" + (pos.Count > 1 ? $" x{pos.Count}" : "") + " " +
                string.Join(" ", pos.Take(8)) + (pos.Count > 8 ? " ..." : ""));
        }
    }
}
