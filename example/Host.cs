// The example host, doing what the Unity engine would: it builds the game's scenes in code from the
// scripts of src/, runs their frames and takes a player's commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using GameGlobalInfo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for the game scripts: Boot registers a builder that makes each scene in
/// code, and Do turns one text command into frames, held keys, stick input or a reflective call.
/// </summary>
public static class Host
{
    /// <summary>
    /// Reads commands until input ends or Application.Quit sets Engine.Quit; the flag is tested
    /// before each read, so nothing after a quitting command is read.
    /// </summary>
    public static void Main()
    {
        Boot();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>Registers the build list and its builder, then loads the menu.</summary>
    public static void Boot()
    {
        // Index order is what the builder below and Application.LoadLevel go by: 0 is Menu, 1 is
        // SelectLevel, level1 to level8 sit at 2 to 9 and GamePlay at 10, and every index from 2
        // up gets the same level builder.
        Engine.Scenes = new[] { "Menu", "SelectLevel", "level1", "level2", "level3", "level4", "level5", "level6", "level7", "level8", "GamePlay" };
        Engine.Build = index => { if (index == 0) Menu(); else if (index == 1) SelectLevel(); else Level(); };
        // Removes every object, including those kept by DontDestroyOnLoad, which Load alone would
        // leave; a copy is walked because Remove shrinks the list. This lets Boot be called again
        // to restart from nothing.
        foreach (var o in Engine.Objects.ToArray()) Engine.Remove(o);
        // Clears the process-wide values a previous run may have left: the quit flag, a paused
        // time scale, saved prefs and the stick.
        Engine.Quit = false;
        Time.timeScale = 1;
        PlayerPrefs.saved.Clear();
        TouchController.stick = new Vector2();
        // Builds the menu and runs Start on its behaviours before any command arrives.
        Engine.Load(0);
    }

    public static void Do(string line)
    {
        // Runs of spaces give no empty words, so a blank line does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                // Turns seconds into 0.02 s frames, rounded, so wait 4 runs 200 frames. At a time
                // scale of 0 the frames still run, but Time.deltaTime is 0, so game time stands
                // still.
                for (int i = (int)Math.Round(Number(words[1]) / 0.02f); i > 0 && !Engine.Quit; i--) Engine.Frame();
                break;
            case "key":
                foreach (var name in words.Skip(1))
                {
                    // TryParse also accepts numbers, so IsDefined keeps out values that are not
                    // members of KeyCode. All keys named in one command are down together.
                    if (Enum.TryParse(name, out KeyCode key) && Enum.IsDefined(key)) Engine.Keys.Add(key);
                    else Console.WriteLine("no key " + name);
                }
                // Engine.Frame clears Keys at its end, so these keys are seen by exactly this one
                // frame.
                Engine.Frame();
                break;
            case "stick":
                // The stick stays where it is put until the next stick command or Boot; no frame
                // runs here. GetAxis clamps values outside -1..1.
                TouchController.stick = new Vector2 { x = Number(words[1]), y = Number(words[2]) };
                break;
            case "click":
                Click(words[1]);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("no command " + words[0]);
                break;
        }
    }

    static float Number(string word)
    {
        // Invariant culture, so a decimal point parses the same in every locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>What a UI button or an animation event does: a public method of the scene's active component.</summary>
    static void Click(string target)
    {
        // The target is Type.Method, as in menucontroler.play.
        var parts = target.Split('.');
        // Types are looked up by full name in the assembly that holds the game's PlayerController.
        var type = typeof(PlayerController).Assembly.GetType(parts[0]);
        // Only a public method without parameters is found.
        var method = type == null || parts.Length < 2 ? null : type.GetMethod(parts[1], Type.EmptyTypes);
        // The first active component of that type or a subclass, in Engine.Objects order;
        // components on inactive objects are not found.
        var component = Engine.Live<Component>().FirstOrDefault(c => type != null && type.IsInstanceOfType(c));
        if (method == null) Console.WriteLine("no such type or method: " + target);
        else if (component == null) Console.WriteLine("no active " + type.Name + " in this scene");
        else
        {
            method.Invoke(component, null);
            // One frame after the call carries out what it set in motion, such as a scene load
            // that Application.LoadLevel only queued.
            Engine.Frame();
        }
    }

    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevel + " " + Application.loadedLevelName);
        foreach (var o in Engine.Objects)
        {
            string line = o.name + (o.activeSelf ? " active " : " inactive ") + V(o.transform.position);
            foreach (var c in o.components)
            {
                if (c is Text text) line += " text \"" + text.text + "\"";
                if (c is Rigidbody body) line += " velocity " + V(body.velocity);
                // Reading the speed through the indexer creates the clip's state, with speed 1, if
                // it had none.
                if (c is Animation animation && animation.playing != null) line += " clip " + animation.playing + " speed " + animation[animation.playing].speed;
                if (c is NavMeshAgent agent) line += " destination " + V(agent.destination);
            }
            Console.WriteLine(line);
        }
        Console.WriteLine("listener volume " + AudioListener.volume + " pause " + AudioListener.pause + "; timeScale " + Time.timeScale);
        Console.WriteLine("prefs " + string.Join(", ", PlayerPrefs.saved.Select(p => p.Key + "=" + p.Value)));
        Console.WriteLine("state " + GlobalInfo.gameState + " grounded " + GlobalInfo.groundFlag + " sound " + GlobalInfo.soundFlag + " level " + GlobalInfo.selLevelNo + " time left " + GlobalInfo.currTimes);
        Console.WriteLine("score " + Scoregame.scoreget + " pause " + gamecontroler.ispause + " over " + gamecontroler.isgameover + " clear " + gamecontroler.isgameclear + " ismuted " + menucontroler.ismuted);
        // Drawn and Lines hold only what the latest frame's OnGUI and OnDrawGizmos added, since
        // each frame clears them first.
        foreach (var d in Engine.Drawn) Console.WriteLine("drawn " + d.image.name + " at " + d.rect.x.ToString("0") + "," + d.rect.y.ToString("0") + " size " + d.rect.width.ToString("0.#") + "x" + d.rect.height.ToString("0.#"));
        foreach (var l in Engine.Lines) Console.WriteLine("line " + V(l.start) + " to " + V(l.end) + " rgba " + l.color.r + "," + l.color.g + "," + l.color.b + "," + l.color.a);
    }

    static string V(Vector3 v)
    {
        return "(" + v.x.ToString("0.##") + ", " + v.y.ToString("0.##") + ", " + v.z.ToString("0.##") + ")";
    }

    /// <summary>
    /// Constructing the GameObject adds it to Engine.Objects, so making an object is enough to put
    /// it in the current scene; every object sits at height 0.
    /// </summary>
    static GameObject Make(string name, float x = 0, float z = 0, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, 0, z);
        return o;
    }

    static AudioClip Sound(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    /// <summary>
    /// A collider without a Rigidbody: Physics.Step moves only bodies, so these stay where they are
    /// built.
    /// </summary>
    static Collider Solid(string name, float x, float z, string tag, float radius)
    {
        var c = Make(name, x, z, tag).AddComponent<Collider>();
        c.radius = radius;
        return c;
    }

    static void Menu()
    {
        var m = Make("menu").AddComponent<menucontroler>();
        m.menubox = Make("menubox");
        m.exitbox = Make("exitbox");
        m.soundon = Make("soundon");
        m.soundoff = Make("soundoff");
        m.crash1 = Sound("click", 0.3f);
        // MainScript shares the menu's two boxes, so both scripts show and hide the same objects.
        var main = m.gameObject.AddComponent<MainScript>();
        main.MainWin = m.menubox;
        main.ExitWin = m.exitbox;
    }

    static void SelectLevel()
    {
        var select = Make("levelselect");
        select.AddComponent<leveklselection>().crash1 = Sound("click", 0.3f);
        var locks = select.AddComponent<levelselection>();
        // Sets the public fields Level2 to Level8 by name through reflection, each to an object of
        // the same name.
        for (int i = 2; i <= 8; i++) typeof(levelselection).GetField("Level" + i).SetValue(locks, Make("Level" + i));
    }

    /// <summary>One builder serves every level and GamePlay; scene values suit the scene's size.</summary>
    static void Level()
    {
        var g = Make("game").AddComponent<gamecontroler>();
        g.gameover = Make("gameover");
        g.gameclear = Make("gameclear");
        g.gamepause = Make("gamepause");
        g.ui = Make("ui");
        g.ui2 = Make("ui2");
        g.ui3 = Make("ui3");
        g.rd = Make("rd");
        g.crash1 = Sound("click", 0.3f);
        var t = Make("timer").AddComponent<timer>();
        t.timerLabel = t.gameObject.AddComponent<Text>();
        // The countdown starts at the shared time limit from GlobalInfo.
        t.time = GlobalInfo.initTimeLimit;
        var s = Make("score").AddComponent<Scoregame>();
        s.myscore = s.gameObject.AddComponent<Text>();
        // Three points to reach, matching the three coins built below.
        s.targetscore = 3;

        var player = Make("player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        var p = player.AddComponent<PlayerController>();
        p.forwardSpeed = 5;
        p.forwardRunSpeed = 15;
        p.playermodel = Make("model");
        p.playerAnimation = p.playermodel.AddComponent<Animation>();
        p.run = new AnimationClip { name = "Run", length = 1 };
        p.jumpanim = new AnimationClip { name = "Jump", length = 1 };
        p.myTouchController = Make("touchstick").AddComponent<TouchController>();
        p.uiControlls = Make("controls");
        // The touch stick and controls are built inactive, and the fade plane black; the level
        // start is expected to switch them on and clear the plane, as
        // LevelStartResetsTheSharedState checks.
        p.myTouchController.gameObject.SetActive(false);
        p.uiControlls.SetActive(false);
        p.waterParticle = Make("splash");
        p.fadePlane = Make("fadeplane");
        p.fadePlane.AddComponent<Renderer>().material.color = Color.black;
        p.gameAudioSource = Make("music").AddComponent<AudioSource>();
        p.gameAudioSource.clip = Sound("music", 60);
        p.coinsound = Sound("coin", 0.5f);
        p.playerVoice = Sound("voice", 1);
        p.breakSound = Sound("break", 0.5f);
        p.TargetTexture = new Texture2D(64, 64) { name = "marker" };
        // The camera sits behind and above the start, with its forward along +z by default, which
        // WorldToScreenPoint uses for the target marker.
        Make("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 3, -6);

        // Coin triggers at z 3, 6 and 9. The player starts at z 0 with the default radius 0.5 and
        // touches a coin once their centres are nearer than 0.5 + 0.5 = 1, so coin1 counts once
        // the player passes z 2.
        for (int i = 1; i <= 3; i++) Solid("coin" + i, 0, 3 * i, "Box", 0.5f).isTrigger = true;
        // Two targets tagged TargetMan, one ahead of the camera and one behind it; only the one
        // ahead is expected to get a marker.
        var ahead = Make("targetahead", 0, 40, "TargetMan");
        Make("targetbehind", 0, -40, "TargetMan");
        // Land to the left, a building to the right and a wall on the track ahead, each known to
        // the scripts by its tag.
        Solid("land", -10, 0, "Plane", 2);
        Solid("building", 10, 0, "Building", 2);
        Solid("wall", 1.5f, 15, "Block_R", 0.5f);

        // The car starts at z 30, between end1 (z 10) and end2 (z 50); at the agent's default
        // speed of 3.5 it covers 14 units in 4 s.
        var car = Make("car", 20, 30);
        car.AddComponent<NavMeshAgent>();
        var ai = car.AddComponent<trafficai>();
        ai.target1 = Make("end1", 20, 10);
        ai.target2 = Make("end2", 20, 50);
        // Three path points, so the debug drawing gives two segments.
        Make("path").AddComponent<Path2>().pointA = new[] { Make("point1", -20, 0).transform, Make("point2", -20, 10).transform, Make("point3", -30, 10).transform };
        Make("man").AddComponent<ManScript>().man = ahead;
    }
}
