// The host's part of the game: it builds the four scenes in code as their Inspector would wire
// them, with blank placeholder art, runs the frames on the engine stand-in in stubs/, takes typed
// pointer commands from standard input and prints the screen as text (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// What a button's click, or a puzzle piece's pointer events, are wired to call.
class Events : MonoBehaviour
{
    public Action click, up;
    public Action<Image> enter, exit, down;
}

static class Program
{
    static readonly List<string> effects = new List<string>();

    static void Main()
    {
        // Each scene name is registered with a builder; a load only records the name, and the
        // build runs inside the next Engine.Frame, after every object not kept by
        // DontDestroyOnLoad has been destroyed.
        foreach ((string name, Action build) in new (string, Action)[] { ("Title", BuildTitle), ("StageSelect", BuildStageSelect), ("MainGame", BuildMainGame), ("Result", BuildResult) })
        {
            // The printed "scene NAME" line marks in the output each moment a scene is built.
            SceneManager.AddScene(name, () => { Console.WriteLine("scene " + name); build(); });
        }
        SceneManager.LoadScene("Title");
        // This first frame performs the pending Title load and runs Start on the new behaviours
        // before any command is read.
        Step(null);
        string line;
        // Reading stops at the end of input or once Application.Quit has set Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            switch (words[0])
            {
                case "wait":
                    // Seconds become whole frames at 60 a second: "wait 0.5" gives 30 frames. The
                    // loop also stops early if a frame sets quit.
                    int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60);
                    for (int i = 0; i < frames && !Engine.quit; i++)
                    {
                        Step(null);
                    }
                    break;
                case "hover":
                    PushButton hovered = Find<PushButton>(words[1]);
                    // The pointer action runs in the frame's input slot, after Start and before
                    // Update; an unknown name has already printed "no NAME" in Find and costs no
                    // frame.
                    if (hovered != null) Step(hovered.EnterButton);
                    break;
                case "leave":
                    PushButton left = Find<PushButton>(words[1]);
                    if (left != null) Step(left.ExitButton);
                    break;
                case "click":
                    PushButton button = Find<PushButton>(words[1]);
                    // A click is the release followed by the wired click action, both in one
                    // frame; every PushButton made by MakeButton carries an Events with click set.
                    if (button != null) Step(() => { button.UpButton(); button.GetComponent<Events>().click(); });
                    break;
                case "drag":
                    // The second name may be "none", meaning a drop outside every cell.
                    Drag(words[1], words[2]);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
        }
        if (Engine.quit)
        {
            Console.WriteLine("quit");
        }
    }

    // One frame of 1/60 s, with the pointer's input given; it keeps the effects that were played.
    static void Step(Action input)
    {
        Engine.Frame(1f / 60f, input);
        // Only sources on active objects are read, and each list is cleared after copying so a
        // clip is counted once.
        foreach (AudioSource source in Engine.objects.Select(go => go.GetComponent<AudioSource>()).Where(a => a != null))
        {
            effects.AddRange(source.played.Select(clip => clip.name));
            source.played.Clear();
        }
    }

    // NAME#K is the K-th active object of that name.
    static T Find<T>(string name) where T : Component
    {
        string[] parts = name.Split('#');
        // "Stage3#1" splits into "Stage3" and "1", skips one match and returns the second active
        // object of that name; without "#" the first is taken. Inactive objects are never found.
        GameObject found = Engine.objects.Where(go => go.name == parts[0]).Skip(parts.Length > 1 ? int.Parse(parts[1]) : 0).FirstOrDefault();
        T component = found?.GetComponent<T>();
        if (component == null)
        {
            Console.WriteLine("no " + name);
        }
        return component;
    }

    // Press on a piece, one frame with the pointer over the target (or outside every cell), then
    // release there.
    static void Drag(string fromName, string toName)
    {
        Events from = Find<Events>(fromName);
        // For "none" the target stays null.
        Events to = toName == "none" ? null : Find<Events>(toName);
        if (from == null || (to == null && toName != "none"))
        {
            // Find has already printed "no NAME" for the missing object.
            return;
        }
        // Only the piece wiring in BuildMainGame sets down and enter, so a button given here is
        // refused.
        if (from.down == null || (to != null && to.enter == null))
        {
            Console.WriteLine("not a piece");
            return;
        }
        Image image = from.GetComponent<Image>();
        // First frame: the pointer sits on the piece, which is entered before it is pressed, as a
        // real pointer would.
        Step(() => { Point(from); from.enter(image); from.down(image); });
        // Second frame: the pointer moves to the target. The piece gets exit and the target gets
        // enter only when they differ; dropping on itself just moves the pointer.
        Step(() =>
        {
            Point(to);
            if (to != from)
            {
                from.exit(image);
                to?.enter(to.GetComponent<Image>());
            }
        });
        // Third frame: release where the pointer now is.
        Step(from.up);
    }

    static void Point(Component target)
    {
        // The canvas origin is the middle of the screen, so half the screen is added: world (-500,
        // -100) becomes pixel (460, 440), which Camera.ScreenToWorldPoint maps back. A null target
        // puts the pointer at pixel (0, 0), world (-960, -540).
        Input.mousePosition = target == null ? new Vector3(0, 0, 0) : target.transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    static void Show()
    {
        Console.WriteLine("screen " + Engine.scene);
        // The alpha that OnGUI drew over the last frame.
        Console.WriteLine("overlay " + Number(Engine.overlay));
        // First throws if no active object has an AudioSource; each scene builder creates one
        // through MakeSounds.
        AudioSource audio = Engine.objects.Select(go => go.GetComponent<AudioSource>()).First(a => a != null);
        // With no clip the name prints empty; volume starts at 1.
        Console.WriteLine("music " + audio.clip?.name + (audio.isPlaying ? " playing " : " stopped ") + Number(audio.volume));
        // Prints, for example, "effects se0 se2", or just "effects" when nothing played since the
        // last show.
        Console.WriteLine("effects" + string.Concat(effects.Select(name => " " + name)));
        effects.Clear();
        // Only active objects, in creation order, with world positions.
        foreach (GameObject go in Engine.objects)
        {
            string line = go.name + " (" + Number(go.transform.position.x) + ", " + Number(go.transform.position.y) + ")";
            Image image = go.GetComponent<Image>();
            // A disabled image shows no sprite name; newlines in text are escaped so each object
            // stays on one line.
            if (image != null && image.enabled)
            {
                line += " " + image.sprite.name + Tint(image.color);
            }
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                line += " \"" + text.text.Replace("\n", "\\n") + "\"" + Tint(text.color);
            }
            Console.WriteLine(line);
        }
    }

    static string Tint(Color c)
    {
        // Opaque white prints nothing; Color(1, 0, 0, 0.5) prints " color(1, 0, 0, 0.5)".
        return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " color(" + Number(c.r) + ", " + Number(c.g) + ", " + Number(c.b) + ", " + Number(c.a) + ")";
    }

    static string Number(float value)
    {
        // At most two decimals and always a dot: 0.333 prints "0.33" and 2.0 prints "2".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /***********************************************************************/
    // The scenes, as the Inspector wires them.

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the local position, so x and y are offsets from the parent;
        // SetParent keeps the world position, which would otherwise shift the value.
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Image MakeImage(string name, Transform parent, string sprite, float x = 0, float y = 0)
    {
        Image image = Make(name, parent, x, y).AddComponent<Image>();
        // The sprite carries only a name, which Show prints.
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    static Text MakeText(string name, Transform parent, float x, float y)
    {
        return Make(name, parent, x, y).AddComponent<Text>();
    }

    static Image MakeButton(string name, Transform parent, Action click, float x, float y)
    {
        // The sprite is named after the button.
        Image image = MakeImage(name, parent, name, x, y);
        image.gameObject.AddComponent<PushButton>();
        // Only click is set; the pointer fields stay null, so Drag rejects buttons.
        image.gameObject.AddComponent<Events>().click = click;
        return image;
    }

    static Sounds MakeSounds(string bgm)
    {
        GameObject go = Make("Sounds", null);
        go.AddComponent<AudioSource>();
        Sounds sounds = go.AddComponent<Sounds>();
        sounds.bgm = new AudioClip { name = bgm };
        // Five one-shot clips named se0 to se4, the names that Show lists under effects.
        sounds.se = Enumerable.Range(0, 5).Select(n => new AudioClip { name = "se" + n }).ToArray();
        return sounds;
    }

    // The fade prefab lies under an inactive holder, where it does not run.
    static GameObject MakeFade()
    {
        GameObject prefabs = Make("Prefabs", null);
        // Objects under an inactive holder are left out of Engine.objects, so they neither run nor
        // show; Instantiate copies the Fade's own active flag into a root named Fade(Clone), so
        // the copy runs.
        prefabs.SetActive(false);
        GameObject fade = Make("Fade", prefabs.transform);
        fade.AddComponent<FadeController>();
        return fade;
    }

    // A hidden holder of pictures, each with a sprite of its own.
    static GameObject MakePictures(string name, int count, Func<int, string> sprite)
    {
        GameObject holder = Make(name, null);
        // Hiding the holder hides every picture under it; each picture object is named after its
        // sprite.
        holder.SetActive(false);
        holder.AddComponent<Pictures>().pictures = Enumerable.Range(0, count).Select(i => MakeImage(sprite(i), holder.transform, sprite(i))).ToArray();
        return holder;
    }

    static void BuildTitle()
    {
        // The button lambdas capture this local, which is assigned below before any command can
        // click.
        Title title = null;
        Sounds sounds = MakeSounds("title_bgm");
        GameObject fade = MakeFade();
        Image komati = MakeImage("komati", null, "komati", -500, -100);
        Image danngorou = MakeImage("danngorou", null, "danngorou", 500, -100);
        Text talk = MakeText("talk", null, 0, 200);
        MakeButton("StartButton", null, () => title.StartButton(), 0, -200);
        MakeButton("EndButton", null, () => title.EndButton(), 0, -300);
        MakeButton("HowButtonClick", null, () => title.HowButtonClick(), 0, -400);
        GameObject how = MakeImage("how_panel", null, "how_panel").gameObject;
        // As a child of how_panel, this button is active only while the panel is.
        MakeButton("CloseHowButton", how.transform, () => title.CloseHowButton(), 700, -400);
        // These fields are set inside the scene build, and Start runs later in that same frame, so
        // Start sees them.
        title = Make("Title", null).AddComponent<Title>();
        title.sounds = sounds;
        title.fade_obj = fade;
        title.next_scene_name = "StageSelect";
        title.scene_time = 1f;
        title.how_panel = how;
        title.komati = komati;
        title.danngorou = danngorou;
        title.talk = talk;
    }

    static void BuildStageSelect()
    {
        StageSelect select = null;
        Sounds sounds = MakeSounds("select_bgm");
        GameObject fade = MakeFade();
        RectTransform canvas = (RectTransform)Make("stage_canvas", null).transform;
        Image[] stage = new Image[30];
        Text[] time = new Text[30];
        for (int i = 0; i < 30; i++)
        {
            // Ten stages a page of 815, in two rows of five.
            int n = i + 1;
            // i = 7 gives x = 0 - 300 + 300 = 0 and y = 150 - 250 = -100; i = 12 starts the next
            // page at x = 815 - 300 + 300 = 815 and y = 150.
            stage[i] = MakeButton("Stage" + n, canvas, () => select.StageButton(n), 815 * (i / 10) - 300 + 150 * (i % 5), 150 - 250 * (i % 10 / 5));
            // Each stage's time text sits 100 below its button, as its child.
            time[i] = MakeText("time" + n, stage[i].transform, 0, -100);
        }
        MakeButton("SceneBackButton", null, () => select.SceneBackButton(), -800, 450);
        MakeButton("MenuButtonClick", null, () => select.MenuButtonClick(), 800, 450);
        MakeButton("PageNextButton", null, () => select.PageNextButton(true), 850, 0);
        MakeButton("PageBackButton", null, () => select.PageBackButton(true), -850, 0);
        GameObject menu = MakeImage("menu_panel", null, "menu_panel").gameObject;
        MakeButton("CloseMenuButton", menu.transform, () => select.CloseMenuButton(), 0, -100);
        MakeButton("EndButtonClick", menu.transform, () => select.EndButtonClick(), 0, 100);
        GameObject end = MakeImage("end_panel", null, "end_panel").gameObject;
        MakeButton("CloseEndButton", end.transform, () => select.CloseEndButton(), -150, -100);
        MakeButton("GameEndButton", end.transform, () => select.GameEndButton(), 150, -100);
        // Thirty hidden pictures with sprites stage01 to stage30.
        GameObject pictures = MakePictures("s_stage_obj", 30, i => "stage" + (i + 1).ToString("D2"));
        select = Make("StageSelect", null).AddComponent<StageSelect>();
        select.sounds = sounds;
        select.fade_obj = fade;
        select.next_scene_name = "MainGame";
        select.back_scene_name = "Title";
        select.scene_time = 1f;
        select.menu_panel = menu;
        select.end_panel = end;
        select.stage_canvas = canvas;
        select.s_stage_obj = pictures;
        select.stage = stage;
        select.time = time;
    }

    static void BuildMainGame()
    {
        MainGame game = null;
        Sounds sounds = MakeSounds("game_bgm");
        GameObject fade = MakeFade();
        GameObject[] canvases = new GameObject[30];
        for (int n = 1; n <= 30; n++)
        {
            string stage = "stage" + n.ToString("D2") + "_";
            // Piece counts go by groups of five stages: stage 7 takes index 1, giving 20 pieces
            // with sprites stage07_00 to stage07_19.
            canvases[n - 1] = MakePictures("stage_canvas" + n, new[] { 16, 20, 25, 30, 36, 36 }[(n - 1) / 5], i => stage + i.ToString("D2"));
        }
        Image baseImage = MakeImage("base_image", null, "base_image", 0, 500);
        Image playerImage = MakeImage("player_image", null, "piece", 0, -500);
        // The only object wired as a piece, and so the only one Drag accepts as a source.
        Events events = playerImage.gameObject.AddComponent<Events>();
        events.enter = image => game.PlayerImageEnterButton(image);
        events.exit = image => game.PlayerImageExitButton(image);
        events.down = image => game.PlayerImageClickButton(image);
        events.up = () => game.PlayerUpButton();
        Image click = MakeImage("p_click_image", null, "piece");
        Image clear = MakeImage("game_clear_image", null, "game_clear");
        // A disabled image stays listed by Show but without its sprite name.
        clear.enabled = false;
        Image waku = MakeImage("waku", null, "waku");
        waku.enabled = false;
        Text timer = MakeText("timer", null, 700, 450);
        Text best = MakeText("best_time", null, 700, 350);
        MakeButton("RetryButton", null, () => game.RetryButton(), 700, 250);
        MakeButton("SceneBackButton", null, () => game.SceneBackButton(), 700, 150);
        // The piece and button lambdas above capture this local, which is set here before any
        // frame invokes them.
        game = Make("MainGame", null).AddComponent<MainGame>();
        game.sounds = sounds;
        game.fade_obj = fade;
        game.next_scene_name = "Result";
        game.back_scene_name = "StageSelect";
        game.retry_name = "MainGame";
        game.scene_time = 1f;
        game.stage_canvas = canvases;
        game.base_image = baseImage.gameObject;
        game.player_image = playerImage.gameObject;
        game.p_click_image = click;
        game.game_clear_image = clear;
        game.waku = waku;
        game.timer = timer;
        game.best_time = best;
    }

    static void BuildResult()
    {
        Result result = null;
        Sounds sounds = MakeSounds("result_bgm");
        GameObject fade = MakeFade();
        Image komati = MakeImage("komati", null, "komati", -500, -100);
        Image danngorou = MakeImage("danngorou", null, "danngorou", 500, -100);
        Text character = MakeText("character", null, 0, -300);
        // Thirty hidden stage pictures, named as in StageSelect.
        GameObject pictures = MakePictures("s_obj", 30, i => "stage" + (i + 1).ToString("D2"));
        Image picture = MakeImage("s_stage_image", null, "s_stage_image", 0, 150);
        Text time = MakeText("time", null, 0, -200);
        MakeButton("NextSceneButton", null, () => result.NextSceneButton(), 700, -450);
        MakeButton("RetryButton", null, () => result.RetryButton(), -700, -450);
        result = Make("Result", null).AddComponent<Result>();
        result.sounds = sounds;
        result.fade_obj = fade;
        result.next_scene_name = "StageSelect";
        result.retry_name = "MainGame";
        result.scene_time = 1f;
        result.komati = komati;
        result.danngorou = danngorou;
        result.character = character;
        result.s_obj = pictures;
        result.s_stage_image = picture;
        result.time = time;
    }
}
