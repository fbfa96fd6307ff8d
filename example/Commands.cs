// The host's part, not Unity's code: the player's typed input, the frames run after it and the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    // What each UI control's event calls on Settings.
    static readonly Dictionary<string, string> controlEvents = new Dictionary<string, string>
    {
        ["MapSizeSlider"] = "UpdateInputSizeValue",
        ["MapSizeValue"] = "UpdateSlideSizeValue",
        ["MapName"] = "UpdateName",
        ["EditorModCheckbox"] = "SetEditMod",
    };
    /// <summary>
    /// Objects made by the preview command, kept for show. Start empties it, and show skips any
    /// destroyed since, as a destroyed object tests false.
    /// </summary>
    static readonly List<GameObject> previews = new List<GameObject>();

    // Builds the scene and runs its first frames.
    public static void Start()
    {
        // Invariant culture so numbers typed in commands and printed by show use a dot, whatever
        // the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        previews.Clear();
        EditorScene.Build();
        // Frames(0) runs at least one frame, so the scene's scripts get their Start, then goes on
        // while a coroutine waits.
        Frames(0);
    }

    /// <summary>
    /// The first word picks the action, and rest is all text after it, so object names with spaces
    /// fit. Any command but an unknown one is followed by frames. An exception from a bad number, a
    /// missing word or a missing object is printed to the error stream, and the frames still run.
    /// </summary>
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Trimmed first so leading spaces don't shift the cut: "  enter Map Name" gives rest "Map
        // Name".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        int frames = 0;
        try
        {
            switch (words[0])
            {
                case "over":
                    // The pointer stands on a map cell, not over UI, so pointerOverUI is cleared;
                    // enter sets it again.
                    Engine.PointAt(int.Parse(words[1]), int.Parse(words[2]));
                    EventSystem.current.pointerOverUI = false;
                    break;
                case "down":
                case "up":
                    Engine.Press(int.Parse(words[1]), words[0] == "down");
                    break;
                case "click":
                    // The press is marked for the next frame, which Tick runs at once; the release
                    // comes before the frames run after the command.
                    Engine.Press(int.Parse(words[1]), true);
                    Tick();
                    Engine.Press(int.Parse(words[1]), false);
                    break;
                case "scroll":
                    Engine.Scroll(float.Parse(words[1]));
                    break;
                case "enter":
                    EventSystem.current.pointerOverUI = true;
                    // The handlers are called directly, as the event system would on entering the
                    // named object, each with a fresh empty PointerEventData.
                    foreach (IPointerEnterHandler handler in Find(rest).GetComponents<IPointerEnterHandler>())
                    {
                        handler.OnPointerEnter(new PointerEventData());
                    }
                    break;
                case "exit":
                    EventSystem.current.pointerOverUI = false;
                    foreach (IPointerExitHandler handler in Find(rest).GetComponents<IPointerExitHandler>())
                    {
                        handler.OnPointerExit(new PointerEventData());
                    }
                    break;
                case "press":
                    foreach (IPointerDownHandler handler in Find(rest).GetComponents<IPointerDownHandler>())
                    {
                        handler.OnPointerDown(new PointerEventData());
                    }
                    break;
                case "set":
                    // The control name is one word, and the value is all that follows: "set
                    // MapName My map" calls Set("MapName", "My map").
                    Set(words[1], rest.Substring(words[1].Length).Trim());
                    break;
                case "send":
                    Find(words[1]).SendMessage(words[2], words.Skip(3).ToArray());
                    break;
                case "preview":
                    previews.Add(EditorScene.Preview(rest));
                    break;
                case "wait":
                    // Seconds become frames at 60 a second, cut toward zero: "wait 0.5" gives 30.
                    // A result of 0 or less settles as other commands do.
                    frames = (int)(float.Parse(words[1]) * 60);
                    break;
                case "show":
                    Show(output);
                    break;
                default:
                    // Returns before Frames, so an unknown command runs no frame.
                    Console.Error.WriteLine("unknown command: " + line);
                    return;
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
        Frames(frames);
    }

    // Typing into an input field, moving a slider or ticking a toggle, then what its event calls.
    static void Set(string name, string value)
    {
        GameObject control = Find(name);
        // Tried in this order: slider, toggle, then input field. An object with none of them
        // throws there, and Run prints the error.
        if (control.GetComponent<Slider>() is Slider slider)
        {
            slider.value = float.Parse(value);
        }
        else if (control.GetComponent<Toggle>() is Toggle toggle)
        {
            toggle.isOn = bool.Parse(value);
        }
        else
        {
            control.GetComponent<TMP_InputField>().text = value;
        }
        if (controlEvents.TryGetValue(name, out string method))
        {
            Find("Settings").SendMessage(method, value);
        }
    }

    /// <summary>
    /// Throws instead of giving null, so a wrong or inactive name shows in the printed error.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object named " + name);

    // That many frames, or, for 0, until no coroutine waits: at least one, at most a second's worth.
    static void Frames(int count)
    {
        // At least one frame. For count 0 it stops once no coroutine waits, or after 60 frames;
        // for count 30 it runs exactly 30.
        int done = 0;
        do
        {
            Tick();
            done++;
        }
        while (count > 0 ? done < count : Engine.Waiting && done < 60);
    }

    // One frame, about 60 a second.
    static void Tick()
    {
        // Sleeps what is left of 16 ms: a frame taking 5 ms sleeps 11, and one taking 20 ms
        // doesn't sleep.
        Stopwatch clock = Stopwatch.StartNew();
        Engine.Frame();
        Thread.Sleep(Math.Max(0, 16 - (int)clock.ElapsedMilliseconds));
    }

    public static void Show(TextWriter output)
    {
        // One summary line: map name, size field, slider, edit toggle, camera zoom, cursor and the
        // menu animator's last trigger. An unset cursor shows "default".
        Animator menu = Find("Menu").GetComponent<Animator>();
        output.WriteLine($"map \"{Find("Map Name").GetComponent<TextMeshProUGUI>().text}\""
            + $" size {Find("MapSizeValue").GetComponent<TMP_InputField>().text}"
            + $" slider {Find("MapSizeSlider").GetComponent<Slider>().value}"
            + $" edit {(Find("EditorModCheckbox").GetComponent<Toggle>().isOn ? "on" : "off")}"
            + $" zoom {Camera.main.orthographicSize:0.##}"
            + $" cursor {(Cursor.current ? Cursor.current.name : "default")}"
            + $" menu {menu.lastTrigger ?? "none"}");

        string maps = "maps:";
        // Each map button's first child is its load button. Only active ones are listed, with a
        // '*' when the Miniature under its Panel has a texture.
        foreach (Transform button in Children(Find("Categorie1").transform.Find("Maps")))
        {
            Transform load = button.GetChild(0);
            if (load.gameObject.activeInHierarchy)
            {
                maps += " " + load.name + (load.GetChild(0).GetChild(0).GetComponent<RawImage>().texture ? "*" : "");
            }
        }
        output.WriteLine(maps);

        Transform canvasPO = Find("CanvasPO").transform;
        // CanvasPO is hidden by a zero scale, so a nonzero x means it is shown.
        if (canvasPO.localScale.x != 0)
        {
            output.WriteLine("po " + canvasPO.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        }

        foreach (GameObject preview in previews.Where(p => p))
        {
            // Child 0 of a preview is its mini map and child 1 its miniature image, in the order
            // EditorScene.Preview adds them.
            Transform[] tiles = Children(preview.transform.GetChild(0)).ToArray();
            output.WriteLine($"preview {preview.GetComponent<MapFunctions>().FileName}"
                + $" tiles {tiles.Count(t => t.tag != "Wall" && t.GetComponent<MeshRenderer>().enabled)}"
                + $" walls {tiles.Count(t => t.tag == "Wall")}"
                + $" sprite {(preview.transform.GetChild(1).GetComponent<Image>().sprite ? "yes" : "no")}");
        }

        // Cells are taken by rounded world x and z from 0 to 49. Later layers overwrite earlier
        // ones in a cell: ground '.', LDVMap children 'x', walls '#', active obstacles 'o', then
        // the target 'T'.
        char[,] grid = new char[50, 50];
        Transform map = Find("Map").transform;
        foreach (Transform tile in Children(map).Where(t => t.tag != "Wall" && t.GetComponent<MeshRenderer>().enabled))
        {
            Mark(grid, tile, '.');
        }
        foreach (Transform mark in Children(Find("LDVMap").transform))
        {
            Mark(grid, mark, 'x');
        }
        foreach (Transform wall in Children(map).Where(t => t.tag == "Wall"))
        {
            Mark(grid, wall, '#');
        }
        foreach (Transform obstacle in Children(Find("Obstacles").transform).Where(t => t.gameObject.activeSelf))
        {
            Mark(grid, obstacle, 'o');
        }
        // Instantiate adds "(Clone)" to a copy's name; only the first active one is marked.
        GameObject target = GameObject.Find("TargetPrefab(Clone)");
        if (target)
        {
            Mark(grid, target.transform, 'T');
        }
        // Rows go from z 49 down to 0, so larger z prints higher; empty cells print as spaces.
        for (int z = 49; z >= 0; z--)
        {
            char[] row = new char[50];
            for (int x = 0; x < 50; x++)
            {
                row[x] = grid[x, z] == '\0' ? ' ' : grid[x, z];
            }
            output.WriteLine(new string(row));
        }
    }

    static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild);

    static void Mark(char[,] grid, Transform obj, char c)
    {
        // A position of (3.4, 0, -0.6) rounds to cell 3, -1 and is dropped, being outside the
        // grid.
        int x = Mathf.RoundToInt(obj.position.x), z = Mathf.RoundToInt(obj.position.z);
        if (x >= 0 && x < 50 && z >= 0 && z < 50)
        {
            grid[x, z] = c;
        }
    }
}
