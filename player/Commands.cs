// The player's typed commands: each line feeds the engine stand-in's input, runs frames and, for
// "look", prints what the game's own objects hold.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Parses one command line, feeds Host input, runs at least one frame, prints.
/// </summary>
public static class Commands
{
    /// <summary>
    /// USAGE is printed by Program at startup and again after every rejected command line, so it
    /// should list exactly the words the switch in Run accepts.
    /// </summary>
    public const string USAGE =
        "commands: frames N | tap X Y | swipe left|right|up|down | click X Y | key escape | go SCENE | look | quit\n" +
        "  tap: touch space (origin bottom-left, 480x800; lower left jumps, lower right slashes)\n" +
        "  click: GUI space (origin top-left)";

    const int SWIPE_STEP = 60;  // pixels a frame: far above any swipe sensitivity
    /// <summary>
    /// Upper bound for "frames N": "frames 0" or "frames 200000" fail the check in Run and print
    /// the usage instead of running anything.
    /// </summary>
    const int MAX_FRAMES = 100000;

    /// <summary>
    /// True for the line that ends the player ("quit"); Program stops reading there.
    /// </summary>
    public static bool IsQuit(string line)
    {
        // Trimming and lower-casing mean " Quit " also ends the loop; such a line never reaches
        // Run.
        return line.Trim().ToLowerInvariant() == "quit";
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Runs one command (an empty line runs one frame).
    /// </summary>
    public static void Run(string line, TextWriter output)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
        // so "tap   10  20" gives exactly three words.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A blank line still advances time by one frame, which makes it a cheap single step.
        if (w.Length == 0)
        {
            Host.Frame();
            return;
        }
        string cmd = w[0].ToLowerInvariant();
        float x, y;
        int n;
        // Each accepted command returns after feeding its input and frames. A failed argument
        // check breaks to the shared error path after the switch, which also runs a frame, so
        // every line advances time at least once.
        switch (cmd)
        {
            case "frames":
                if (w.Length != 2 || !int.TryParse(w[1], out n) || n < 1 || n > MAX_FRAMES)
                {
                    break;
                }
                Frames(n);
                return;

            case "tap":
                if (w.Length != 3 || !Num(w[1], out x) || !Num(w[2], out y))
                {
                    break;
                }
                // Began and Ended go in on separate frames, so the game sees the press on one
                // frame and the release on the next. The delta is zero because the finger never
                // moves, and a tap costs two frames.
                Host.Touch(MakeTouch(TouchPhase.Began, new Vector2(x, y), Vector2.zero));
                Host.Frame();
                Host.Touch(MakeTouch(TouchPhase.Ended, new Vector2(x, y), Vector2.zero));
                Host.Frame();
                return;

            case "swipe":
                // Swipe feeds no input for an unknown direction and returns false, so "swipe
                // sideways" ends at the usage message.
                if (w.Length != 2 || !Swipe(w[1].ToLowerInvariant()))
                {
                    break;
                }
                return;

            case "click":
                if (w.Length != 3 || !Num(w[1], out x) || !Num(w[2], out y))
                {
                    break;
                }
                // Unlike tap, these coordinates go to Host.Click as they are, in GUI space with
                // the origin top-left.
                Host.Click(x, y);
                Host.Frame();
                return;

            case "key":
                // Escape is the only key accepted; any other key name prints the usage.
                if (w.Length != 2 || w[1].ToLowerInvariant() != "escape")
                {
                    break;
                }
                Host.KeyDown(KeyCode.Escape);
                Host.Frame();
                return;

            case "go":
                if (w.Length != 2)
                {
                    break;
                }
                // The scene name keeps its case as typed; only the command word is lower-cased.
                Go(w[1]);
                return;

            case "look":
                // One frame runs before printing, so the state shown is the state after that
                // frame.
                Host.Frame();
                Look(output);
                return;
        }
        // Unknown words, wrong argument counts and unparsable numbers all end here; the echoed
        // line is trimmed like the one Program prints.
        output.WriteLine("? " + line.Trim());
        output.WriteLine(USAGE);
        Host.Frame();
    }
    //--------------------------------------------------------------

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Host.Frame();
        }
    }
    //--------------------------------------------------------------

    /// <summary>
    /// What the main menu would do: ScreenManager.Go. The load happens at the end of the frame;
    /// one more frame runs the new scene's Start.
    /// </summary>
    static void Go(string scene)
    {
        ScreenManager.GetInstance().Go(scene);
        // After these two frames a following "look" already sees the new scene with its Start run.
        Frames(2);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// A touch that begins at the centre of the screen and moves SWIPE_STEP pixels a frame for
    /// three frames, then ends.
    /// </summary>
    static bool Swipe(string direction)
    {
        Vector2 step;
        switch (direction)
        {
            case "left": step = new Vector2(-SWIPE_STEP, 0); break;
            case "right": step = new Vector2(SWIPE_STEP, 0); break;
            case "up": step = new Vector2(0, SWIPE_STEP); break;
            case "down": step = new Vector2(0, -SWIPE_STEP); break;
            default: return false;
        }
        // The touch starts at the screen centre and moves three steps, 180 pixels in all. For
        // example, "left" on the 480x800 touch space goes from (240,400) to (60,400).
        Vector2 position = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Host.Touch(MakeTouch(TouchPhase.Began, position, Vector2.zero));
        Host.Frame();
        for (int i = 0; i < 3; i++)
        {
            position += step;
            // Each Moved touch carries the step as its delta, so the game sees an equal movement
            // on each of the three frames. A whole swipe takes five frames.
            Host.Touch(MakeTouch(TouchPhase.Moved, position, step));
            Host.Frame();
        }
        Host.Touch(MakeTouch(TouchPhase.Ended, position, Vector2.zero));
        Host.Frame();
        return true;
    }
    //--------------------------------------------------------------

    static Touch MakeTouch(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        // Every touch uses fingerId 0, so Began, Moved and Ended read as one finger; the other
        // Touch fields keep their defaults.
        Touch t = new Touch();
        t.fingerId = 0;
        t.phase = phase;
        t.position = position;
        t.deltaPosition = delta;
        return t;
    }
    //--------------------------------------------------------------

    static bool Num(string s, out float value)
    {
        // The invariant culture makes "1.5" parse the same whatever the machine's locale.
        // NumberStyles.Float allows a sign, a decimal point and an exponent.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
    //--------------------------------------------------------------

    static string F(float f)
    {
        // At most two decimals, with trailing zeros dropped: 3.456 prints "3.46" and 2.0 prints
        // "2".
        return f.ToString("0.##", CultureInfo.InvariantCulture);
    }
    //--------------------------------------------------------------

    static string R(Rect r)
    {
        // Rect(10,20,100,30) prints "(10,20 100x30)".
        return "(" + F(r.x) + "," + F(r.y) + " " + F(r.width) + "x" + F(r.height) + ")";
    }
    //--------------------------------------------------------------

    static string Q(string s)
    {
        // Null prints "-". Newlines are escaped so each printed item stays on one line of output.
        return s == null ? "-" : "\"" + s.Replace("\n", "\\n") + "\"";
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Prints the state, all of it read from the game's objects and statics and the stand-in.
    /// </summary>
    public static void Look(TextWriter o)
    {
        ScreenManager screens = ScreenManager.GetInstance();
        o.WriteLine("scene: " + Application.loadedLevelName + "   frame " + Time.frameCount);
        // A null ScreenManager prints "-" instead of a name and label.
        o.WriteLine("screen: " + (screens == null ? "-" : screens.GetScreenName() + "  label " + Q(screens.GetScreenLabel())));
        o.WriteLine("skin loaded: " + SkinManager.IsLoaded());

        OverlayManager overlays = OverlayManager.GetInstance();
        if (overlays != null)
        {
            o.WriteLine("overlays: PurchaseOverlay " + (overlays.IsVisible("PurchaseOverlay") ? "visible" : "hidden")
                + ", ToolOverlay " + (overlays.IsVisible("ToolOverlay") ? "visible" : "hidden"));
        }

        // The popup draws at the popup GUI depth: its box, title, texts and buttons.
        int popupDepth = (int)ConstantManager.GUIDepth.POPUP;
        // The popup section prints only the records at popup depth and the second loop prints all
        // the others, so each drawn record appears exactly once.
        o.WriteLine("popup: " + (PopupManager.IsShowing() ? "showing" : "none"));
        foreach (GUIRecord g in Host.Drawn)
        {
            if (g.Depth == popupDepth)
            {
                o.WriteLine("  " + Control(g));
            }
        }

        o.WriteLine("GUI controls drawn:");
        foreach (GUIRecord g in Host.Drawn)
        {
            if (g.Depth != popupDepth)
            {
                o.WriteLine("  " + Control(g));
            }
        }

        o.WriteLine("visible texts:");
        foreach (GameObject go in Host.Objects)
        {
            TextMesh text = go.GetComponent<TextMesh>();
            // Objects without a TextMesh, inactive in the hierarchy or with empty text are skipped
            // before the visibility checks below.
            if (text == null || !go.activeInHierarchy || string.IsNullOrEmpty(text.text))
            {
                continue;
            }
            MeshRenderer mr = go.GetComponent<MeshRenderer>();
            // Hidden: renderer off, faded out, or shrunk away (Poopy hides its message that way).
            Vector3 scale = go.transform.lossyScale;
            if ((mr != null && !mr.enabled) || text.color.a <= 0f || Mathf.Abs(scale.x) < 0.02f || Mathf.Abs(scale.y) < 0.02f)
            {
                continue;
            }
            // This is the world position, so texts under moving parents show where they actually
            // are.
            Vector3 p = go.transform.position;
            o.WriteLine("  " + go.name + " " + Q(text.text) + " at (" + F(p.x) + "," + F(p.y) + ")");
        }

        // FindObjectOfType gives the first PoopyLogo found; the main menu scene builds a single
        // one.
        PoopyLogo logo = UnityEngine.Object.FindObjectOfType<PoopyLogo>();
        if (logo != null)
        {
            // localScale is read, so repeated looks show the logo's pulse.
            o.WriteLine("logo: scale " + F(logo.transform.localScale.x) + " x " + F(logo.transform.localScale.y));
        }

        o.WriteLine("coins: " + UserManager.GetCoins() + "   score: " + F(MainLogic.Score)
            + "   height: " + F(MainLogic.CurrentHeight) + "   moving: " + MainLogic.StartMoving
            + "   time scale: " + F(Time.timeScale));

        // The lookup is by the name "Poopy"; outside the run scenes nothing is found and both the
        // character and "ahead" lines are left out.
        GameObject poopy = GameObject.Find("Poopy");
        if (poopy != null)
        {
            Poopy p = poopy.GetComponent<Poopy>();
            Rigidbody2D body = poopy.GetComponent<Rigidbody2D>();
            Vector3 pos = poopy.transform.position;
            // The body box (1 x 1) rests on the floor when its centre is at Scenes.POOPY_X.
            bool onFloor = Mathf.Abs(pos.x - Scenes.POOPY_X) < 0.1f;
            // Velocity X is printed because gravity runs along -X. Worked cases: X 1.05 is within
            // 0.1 of POOPY_X and prints "on the floor", 1.4 prints "in the air", 0.8 prints "below
            // the floor".
            o.WriteLine("character: at (" + F(pos.x) + "," + F(pos.y) + ")"
                + (body != null ? " velocity " + F(body.velocity.x) : "")
                + (onFloor ? "   on the floor" : pos.x > Scenes.POOPY_X ? "   in the air" : "   below the floor")
                + (p != null && p.IsDying() ? "   dying" : ""));
        }
        // The level elements coming towards the character (it stands at Y 5; they scroll up).
        if (Level.Elements != null && poopy != null)
        {
            string ahead = string.Empty;
            foreach (LevelElement e in Level.Elements)
            {
                // Elements approach from lower Y towards the character at Y 5. The window from -8
                // to 7 also keeps them listed until 2 units past it. Uninitialized elements and
                // text elements are skipped.
                if (e != null && e.IsInitialized() && e.Type != LevelElement.ElementType.Text
                    && e.transform.position.y > -8f && e.transform.position.y < 7f)
                {
                    ahead += "  " + e.Type + " (" + F(e.transform.position.x) + "," + F(e.transform.position.y) + ")";
                }
            }
            // Each entry in ahead starts with two spaces, so an empty string means nothing passed
            // the filter.
            o.WriteLine("ahead:" + (ahead.Length == 0 ? " nothing" : ahead));
        }
        if (MainLogic.ChallengeData != null)
        {
            o.WriteLine("challenge: " + MainLogic.ChallengeData.Index + " " + MainLogic.ChallengeData.Title);
        }

        // A null LastSound prints "-"; the error count is the running total in Host.Errors.
        o.WriteLine("last sound: " + (Host.LastSound ?? "-") + "   game errors so far: " + Host.Errors.Count);

        o.WriteLine("PlayerPrefs:");
        foreach (string key in PlayerPrefs.Keys)
        {
            o.WriteLine("  " + key + " = " + PrefValue(key));
        }
    }
    //--------------------------------------------------------------

    // PlayerPrefs keeps ints, floats and strings; the getters answer the default for another type.
    static string PrefValue(string key)
    {
        // The lookups go from string to float to int. A key holding the int 3 gets null from
        // GetString and NaN from GetFloat, so it prints "3".
        string text = PlayerPrefs.GetString(key, null);
        if (text != null)
        {
            return Q(text);
        }
        float f = PlayerPrefs.GetFloat(key, float.NaN);
        return float.IsNaN(f) ? PlayerPrefs.GetInt(key).ToString(CultureInfo.InvariantCulture) : F(f);
    }
    //--------------------------------------------------------------

    static string Control(GUIRecord g)
    {
        // For example "Button (10,20 100x30) \"Play\" style Title". An image with an empty name
        // prints "(unnamed)", and null parts are left out.
        return g.Kind + " " + R(g.Rect)
            + (g.Text != null ? " " + Q(g.Text) : "")
            + (g.Image != null ? " image " + (g.Image.Length == 0 ? "(unnamed)" : g.Image) : "")
            + (g.Style != null ? " style " + g.Style : "");
    }
}
