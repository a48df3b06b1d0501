// The host: what the Unity player does for the game. It registers the scene builders and prefabs,
// loads scene 0, turns typed commands into input and frames, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the last screenshot so each command prints only what changed, and marks Ended on the quit
/// command or when the engine reports a quit request; once Ended is true, Execute ignores every
/// further line.
/// </summary>
public class Host
{
    /// <summary>
    /// Printed after an unknown command; the words listed are the cases Execute's switch handles,
    /// and pinch takes two distances in pixels between the touches.
    /// </summary>
    public const string Help = "Commands: click NAME | tap X Y | drag X1 Y1 X2 Y2 | pinch FROM TO | scroll N | key escape|menu | wait SECONDS | show | quit";

    /// <summary>A GUI texture's colour until the game sets one.</summary>
    private static readonly Color UntouchedGuiColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    private readonly TextWriter output;
    /// <summary>
    /// The screen as last printed, which PrintChanges compares against; an empty list makes the
    /// next comparison print every line with "+".
    /// </summary>
    private List<string> lastScreen = new List<string>();

    public bool Ended { get; private set; }

    public Host(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>A new launch: an empty engine and services, the game's saves in dataFolder, scene 0 loaded.</summary>
    public void Start(string dataFolder)
    {
        // Static state from any earlier launch in the same process is cleared before paths and
        // scenes are set up.
        NewProcess(output);
        Directory.CreateDirectory(dataFolder);
        // Paths and screen size are set before any scene is built, so code run while scene 0 loads
        // already sees them.
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Resources.folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Pinch centres its touches on this size, and Shown tests GUI rects against it.
        Screen.width = 1920;
        Screen.height = 1080;
        // Prefabs are registered before scenes, because scene builders such as IntroScene.Build
        // read fields like Prefabs.LightningSegment.
        Engine.Build(Prefabs.Register);
        Engine.Build(WorldPrefabs.Register);
        // Each scene index maps to its builder; index 0, the main menu, is the one loaded at
        // start.
        Engine.RegisterScene(0, MainMenuScene.Build);
        Engine.RegisterScene(1, IntroScene.Build);
        Engine.RegisterScene(2, WorldScene.BuildWorld1);
        Engine.RegisterScene(3, WorldScene.BuildWorld2);
        Engine.LoadScene(0);
        // One frame runs before the first printout, so it shows the scene after that frame rather
        // than straight after building.
        Engine.Frame();
        // With lastScreen empty, PrintChanges lists the whole first screen as "+" lines.
        lastScreen = new List<string>();
        PrintChanges();
    }

    /// <summary>What a new process of the app starts with: an empty engine and services and the game's static singletons empty.</summary>
    public static void NewProcess(TextWriter output)
    {
        Engine.Reset();
        Engine.Out = output;
        Soomla.Store.StoreInventory.Reset();
        GooglePlayGames.PlayGamesPlatform.Instance.Reset();
        // For every type in the game's assembly, each static field whose type is a
        // UnityEngine.Object or a subclass and that is not readonly is set to null. Readonly
        // fields and fields of other types keep their values.
        foreach (Type type in typeof(MainMenuLogic).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) field.SetValue(null, null);
    }

    public void Execute(string line)
    {
        // Splits on spaces and drops empty pieces, so "  tap 10  20 " gives ["tap", "10", "20"].
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line, or any line after the session has ended, does nothing.
        if (words.Length == 0 || Ended) return;
        // The rest of the trimmed line after the first word, inner spaces kept, so "click Play
        // Button" passes "Play Button" whole.
        string argument = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "click": Click(argument); break;
            // Point reads the next two words; if too few words are given or they are not numbers,
            // the IndexOutOfRangeException or FormatException passes to the caller.
            case "tap": Press(Point(words, 1)); break;
            case "drag": Drag(Point(words, 1), Point(words, 3)); break;
            case "pinch": Pinch(Number(words, 1), Number(words, 2)); break;
            case "scroll": Input.Scroll(Number(words, 1)); Frames(3); break;
            case "key":
                // Any argument other than "menu" sends Escape, so "key escape" and "key x" act the
                // same.
                Input.PressKey(argument == "menu" ? KeyCode.Menu : KeyCode.Escape);
                Frames(3);
                break;
            case "wait": Engine.RunSeconds(Number(words, 1)); break;
            case "show":
                // Prints the full screen rather than a diff and makes it the new comparison base;
                // it returns before the quit check.
                lastScreen = Screenshot();
                output.WriteLine(string.Join(Environment.NewLine, lastScreen));
                return;
            // Returns before PrintChanges, so quitting prints nothing.
            case "quit": Ended = true; return;
            default: output.WriteLine("Unknown command. " + Help); return;
        }
        // Every input command ends here: print what changed, then end the session if the game
        // asked to quit during those frames.
        PrintChanges();
        if (Engine.QuitRequested)
        {
            output.WriteLine("The game quit.");
            Ended = true;
        }
    }

    private static float Number(string[] words, int index)
    {
        // The invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }

    private static Vector3 Point(string[] words, int index)
    {
        // Screen points have z 0; the x and y words are read in order from index.
        return new Vector3(Number(words, index), Number(words, index + 1), 0);
    }

    private void Frames(int count)
    {
        // Stops early once a quit is requested, so no frames run after the game has asked to end.
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
    }

    /// <summary>A UI button's onClick, else a press and release on the object, as a tap on it would.</summary>
    private void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        // Covers names Find does not return; the next check also rejects a GUI texture that exists
        // but is not Shown, with the same message.
        if (target == null)
        {
            output.WriteLine("Nothing named \"" + name + "\" is on screen.");
            return;
        }
        GUITexture gui = target.GetComponent<GUITexture>();
        if (gui != null && !Shown(gui))
        {
            output.WriteLine("Nothing named \"" + name + "\" is on screen.");
            return;
        }
        Button button = target.GetComponent<Button>();
        // A UI button is clicked by invoking onClick directly, with no pointer input, and only
        // while it is interactable. The three frames run even when it is not.
        if (button != null)
        {
            if (button.IsInteractable()) button.onClick.Invoke();
            Frames(3);
            return;
        }
        // A GUI texture is pressed at the centre of its screen rect. Any other object is pressed
        // where the main camera projects its position, or at (0, 0) with no main camera.
        Vector3 point = gui != null ? (Vector3)gui.GetScreenRect().center
            : Camera.main != null ? Camera.main.WorldToScreenPoint(target.transform.position) : Vector3.zero;
        Press(point);
    }

    private void Press(Vector3 point)
    {
        // Down for exactly one frame, then up, so the game sees a press on one frame and a release
        // on the next; three more frames let it react.
        Input.SetMouse(point, true);
        Engine.Frame();
        Input.SetMouse(point, false);
        Frames(3);
    }

    private void Drag(Vector3 from, Vector3 to)
    {
        const int steps = 10;
        // Eleven positions at fractions 0, 0.1 … 1 of the way, one frame each. For example, "drag
        // 0 0 100 0" holds the mouse at x 0, 10 … 100, then releases at x 100.
        for (int i = 0; i <= steps; i++)
        {
            Input.SetMouse(Vector3.Lerp(from, to, (float)i / steps), true);
            Engine.Frame();
        }
        Input.SetMouse(to, false);
        Frames(3);
    }

    /// <summary>Two touches about the screen's centre whose distance goes from one length to another over ten frames.</summary>
    private void Pinch(float from, float to)
    {
        const int steps = 10;
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        for (int i = 0; i <= steps; i++)
        {
            // half is half the current distance, and moved is each touch's step this frame. For
            // "pinch 100 300": on step 0 half is 50 and moved is 0; on step 1 half is (100 +
            // 200·1/10)/2 = 60 and moved is 200/10/2 = 10, so the touches sit at x 900 and 1020
            // with deltas −10 and +10.
            float half = (from + (to - from) * i / steps) / 2, moved = i == 0 ? 0 : (to - from) / steps / 2;
            Input.SetTouches(new Touch { position = centre - new Vector2(half, 0), deltaPosition = new Vector2(-moved, 0) },
                new Touch { position = centre + new Vector2(half, 0), deltaPosition = new Vector2(moved, 0) });
            Engine.Frame();
        }
        // No arguments means no touches, so the fingers are lifted before the settling frames.
        Input.SetTouches();
        Frames(3);
    }

    private void PrintChanges()
    {
        List<string> screen = Screenshot();
        // Except works on distinct values and keeps the order of its source. Since Screenshot
        // already merges repeats, a count change shows as a "-" line for "… x2" and a "+" line for
        // "… x3".
        foreach (string gone in lastScreen.Except(screen)) output.WriteLine("- " + gone);
        foreach (string shown in screen.Except(lastScreen)) output.WriteLine("+ " + shown);
        lastScreen = screen;
    }

    /// <summary>A GUI texture is shown while it is enabled, active and on the screen.</summary>
    private static bool Shown(GUITexture guiTexture)
    {
        Rect rect = guiTexture.GetScreenRect();
        // The rect only has to overlap the 0..width by 0..height area; a texture partly off screen
        // still counts as shown.
        return guiTexture.enabled && guiTexture.gameObject.activeInHierarchy && rect.xMax > 0 && rect.x < Screen.width && rect.yMax > 0 && rect.y < Screen.height;
    }

    /// <summary>The active scene, the camera's view and every visible text, GUI text and texture, button, image, video and playing sound.</summary>
    public static List<string> Screenshot()
    {
        // The scene index is always the first line.
        List<string> lines = new List<string> { "scene " + Engine.ActiveScene };
        if (Camera.main != null)
        {
            Vector3 view = Camera.main.transform.position;
            // Position and orthographic size are rounded to whole units, so movement under half a
            // unit prints no change.
            lines.Add("camera " + (int)Math.Round(view.x) + " " + (int)Math.Round(view.y) + " size " + (int)Math.Round(Camera.main.orthographicSize));
        }
        // Only objects active in the hierarchy are listed, and one object can give several lines,
        // one per kind of component.
        foreach (GameObject go in Engine.SceneObjects().Where(o => o.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) lines.Add("text " + go.name + ": " + Flat(text.text));
            GUIText guiText = go.GetComponent<GUIText>();
            if (guiText != null && guiText.enabled && guiText.text.Length > 0) lines.Add("guitext " + go.name + ": " + Flat(guiText.text));
            Image image = go.GetComponent<Image>();
            // The sprite suffix needs an enabled image with a sprite. A tint is added whenever the
            // colour is not white, even without a sprite.
            string sprite = image != null && image.enabled && image.sprite != null ? " [" + image.sprite.name + "]" : "";
            if (image != null && image.color != Color.white) sprite += " tinted " + image.color;
            // A button is always listed, with an empty suffix if it has none; any other image is
            // listed only when its suffix is not empty.
            if (go.GetComponent<Button>() != null) lines.Add("button " + go.name + sprite);
            else if (sprite.Length > 0) lines.Add("image " + go.name + sprite);
            RawImage rawImage = go.GetComponent<RawImage>();
            if (rawImage != null && rawImage.enabled && rawImage.texture != null) lines.Add("image " + go.name + " [" + rawImage.texture.name + "]");
            GUITexture guiTexture = go.GetComponent<GUITexture>();
            if (guiTexture != null && Shown(guiTexture))
                lines.Add("guitexture " + go.name + (guiTexture.texture != null ? " [" + guiTexture.texture.name + "]" : "")
                    + (guiTexture.color != UntouchedGuiColor ? " " + guiTexture.color : ""));
            UnityEngine.Video.VideoPlayer video = go.GetComponent<UnityEngine.Video.VideoPlayer>();
            if (video != null && video.enabled && video.clip != null) lines.Add("video " + go.name + ": " + video.clip.name);
            SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null && spriteRenderer.enabled && spriteRenderer.sprite != null)
                lines.Add("sprite " + ObjectPath(go) + " [" + spriteRenderer.sprite.name + "]" + (spriteRenderer.color != Color.white ? " " + spriteRenderer.color : ""));
            Animator animator = go.GetComponent<Animator>();
            if (animator != null && animator.triggers.Count > 0) lines.Add("animation " + go.name + ": " + string.Join(", ", animator.triggers));
            AudioSource audio = go.GetComponent<AudioSource>();
            // Only sources that are playing and looping are listed, so one-shot sounds never
            // appear.
            if (audio != null && audio.isPlaying && audio.loop) lines.Add("music " + go.name + " playing");
        }
        // Identical lines merge into one, in order of first appearance: two "button X" lines
        // become "button X x2".
        return lines.GroupBy(line => line).Select(same => same.Count() == 1 ? same.Key : same.Key + " x" + same.Count()).ToList();
    }

    private static string ObjectPath(GameObject go)
    {
        Transform parent = go.transform.parent;
        // Only one level of parent is used, so "A/B/C" shows as "B/C".
        return parent == null ? go.name : parent.name + "/" + go.name;
    }

    private static string Flat(string text)
    {
        // Trims the text and joins its lines with " / ", so a multi-line text stays on one output
        // line.
        return text.Trim().Replace("\n", " / ");
    }
}
