/*
 * Runs the game's MonoBehaviour scripts without an engine. It builds a scene's GameObjects and
 * components by name, then steps frames in which Awake, Start, Update, coroutines and OnGUI are
 * called by reflection, and it turns typed commands into mouse, touch, key and plug-in events. Run
 * passes each input line to Execute, which applies one command, runs frames until no level change
 * is pending and returns the screen text from Show. State lives in the static UnityEngine, GUI,
 * Input and Application classes, so order matters: input set before a frame is read during it, and
 * one-frame flags are cleared at its end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Prime31;
using QGame.Const;
using QGame.Impl;
using Quixo.Controller;
using Quixo.Model;
using Quixo.View;
using UnityEngine;

namespace CubeGame.Host
{
    /// <summary>
    /// Does Unity's part for the game and no more: builds each scene by name, runs the frame loop at
    /// 30 frames a simulated second, and plays typed commands, printing the screen after each.
    /// </summary>
    public class SceneHost
    {
        /// <summary>
        /// Simulated time per frame is 1/30 s, and Wait turns seconds into frames with it: 2
        /// seconds run 60 frames.
        /// </summary>
        public const int FramesPerSecond = 30;
        /// <summary>Frames run faster than real time, but not so fast that the game's own threads (the
        /// robot, the promotion's web and disk work) are left behind: a frame takes this much at least.</summary>
        const int realMillisecondsPerFrame = 3;
        /// <summary>
        /// Printed above the face grid; its symbols are the ones cell returns.
        /// </summary>
        const string legend = "faces: a b = player one's / two's stone, A B = winning stone, (x) green mark, <x> red mark, . free cell, # not on this face";
        /// <summary>
        /// A scene's index here is its level number. Load maps int levels through this array, and
        /// Start loads index 0. Load refuses names not listed here.
        /// </summary>
        static readonly string[] buildScenes = { "MainMenu", "MainSinglePlayer", "MainMultiPlayer", "GameManual", "About" };
        /// <summary>
        /// Computed once, when the type is initialized, from the Screen size; every gesture starts
        /// from this point.
        /// </summary>
        static readonly Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);

        /// <summary>
        /// Measures the real time since the last frame began, so Frame can wait out the minimum.
        /// </summary>
        readonly Stopwatch pace = Stopwatch.StartNew();
        /// <summary>
        /// Together with started, records which scripts have already had Awake or Start, so each
        /// gets them once per scene; Load clears both sets.
        /// </summary>
        readonly HashSet<Component> awoken = new HashSet<Component>();
        readonly HashSet<Component> started = new HashSet<Component>();
        /// <summary>
        /// Rule over a fresh board, used by cell only to ask whether a layer, row and column lie on
        /// the cube at all, whatever the game's state.
        /// </summary>
        readonly Rule emptyCubeRule = new Rule(new CubeBoard());
        /// <summary>
        /// Controls from the most recent OnGUI pass; click checks its target against them, and Show
        /// prints them.
        /// </summary>
        List<GUI.Control> lastControls = new List<GUI.Control>();

        public string Scene { get; private set; }
        public bool HasQuit { get; private set; }

        public SceneHost(string dataDir, string player)
        {
            // Creates the data directory, or leaves it as it is if it exists, before it becomes
            // the save path.
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = dataDir;
            if (player != null)
                PlayGameServices.localPlayer = player;
            Time.deltaTime = 1f / FramesPerSecond;
            // Clears Application's static quit flag, so Frame only sees a quit asked for after
            // this point.
            Application.quitRequested = false;
        }

        public void Run(TextReader input, TextWriter output)
        {
            output.Write(Start());
            string line;
            // Stops at the end of input, or once a command or the game has quit.
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                // Blank lines echo nothing and run no frame. Execute needs at least one word.
                if (line.Trim().Length == 0)
                    continue;
                output.WriteLine("> " + line.Trim());
                output.Write(Execute(line));
            }
        }

        /// <summary>Loads the first scene of the build and runs its first frame.</summary>
        public string Start()
        {
            Load(buildScenes[0]);
            settle();
            return Show();
        }

        public string Execute(string line)
        {
            // Rest is the trimmed text after the command word, with inner spacing kept: "click New
            // Game" gives "New  Game".
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Trim().Substring(words[0].Length).Trim();
            string note = null;
            try
            {
                // A missing argument throws IndexOutOfRangeException and a non-numeric one
                // FormatException. Both are caught below, and frames still settle afterwards.
                switch (words[0])
                {
                    case "click": note = click(rest); break;
                    case "tap": note = tap(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3])); break;
                    case "swipe": swipe(number(words[1]), number(words[2])); break;
                    case "twist": twist(number(words[1])); break;
                    case "drag": drag(number(words[1]), number(words[2])); break;
                    case "key":
                        // Escape is the only key supported; keysDown is read by the next frame and
                        // cleared at its end.
                        if (rest != "escape") note = "unknown key: " + rest;
                        else Input.keysDown.Add(KeyCode.Escape);
                        break;
                    case "text": GUI.typedText = rest; break;
                    case "wait": Wait(number(words[1])); break;
                    // Rival events are handed to Later.Run instead of being called here, so they
                    // run from Later.RunDue at the start of a frame, inside the frame loop.
                    case "rival": Later.Run(() => GPGMultiplayerManager.rivalSends(rest)); break;
                    case "invite": Later.Run(GPGMultiplayerManager.invitationArrives); break;
                    case "rivalleaves": Later.Run(GPGMultiplayerManager.rivalLeaves); break;
                    // Quit returns at once, with no frame and no screen.
                    case "quit": HasQuit = true; return "bye\n";
                    default: note = "unknown command: " + words[0]; break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                note = "bad command: " + line.Trim();
            }
            // Settles even after an unknown or bad command, so the returned screen is always
            // current.
            settle();
            return (note == null ? string.Empty : note + "\n") + Show();
        }

        /// <summary>One frame, and one more after each change of level, so the screen is the new scene's.</summary>
        void settle()
        {
            // Frame returns true after a level change, so frames keep running until one ends
            // without a load. A scene that loads another at once is followed through, and at least
            // one frame always runs.
            while (Frame() && !HasQuit) { }
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same in every locale.
        /// </summary>
        static float number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        public void Wait(float seconds)
        {
            // Rounds seconds times 30: 0.1 s runs 3 frames, 0.01 s runs none. Level changes during
            // the wait are loaded by Frame but not settled.
            for (int i = 0; i < Math.Round(seconds * FramesPerSecond) && !HasQuit; i++)
                Frame();
        }

        /// <summary>
        /// One frame: plug-in work handed to this frame, Awake and Start for new scripts, Update,
        /// coroutines, one OnGUI pass, end-of-frame coroutines, then a level change or quit. True when
        /// the level changed.
        /// </summary>
        public bool Frame()
        {
            // Sleeps until at least 3 ms have passed since the previous frame began, then restarts
            // the clock.
            while (pace.ElapsedMilliseconds < realMillisecondsPerFrame)
                Thread.Sleep(1);
            pace.Restart();
            Time.time += Time.deltaTime;
            Later.RunDue();
            // Both the live list and the scripts are snapshotted once, so objects created by this
            // frame's messages get nothing until the next frame.
            List<MonoBehaviour> scripts = GameObject.live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts)
                if (awoken.Add(script)) send(script, "Awake");
            foreach (MonoBehaviour script in scripts)
                if (script && started.Add(script)) send(script, "Start");
            foreach (MonoBehaviour script in scripts)
                if (script && script.enabled) send(script, "Update");
            // Coroutines not waiting for the end of the frame resume after Update.
            stepCoroutines(false);

            GUI.controls = new List<GUI.Control>();
            foreach (MonoBehaviour script in scripts)
            {
                GUI.ResetState();
                if (script && script.enabled) send(script, "OnGUI");
            }
            // Show numbers the controls by their 1-based place in this list, and click's #number
            // uses the same place.
            lastControls = GUI.controls;
            stepCoroutines(true);

            // mouseDown, mouseUp and keysDown last one frame; mouseHeld and touches stay until a
            // gesture changes them.
            Input.mouseDown[0] = Input.mouseUp[0] = false;
            Input.keysDown.Clear();
            if (Application.quitRequested)
                HasQuit = true;
            // The pending level is taken and cleared so it loads once, after every script has
            // finished this frame. A quit wins over a pending load.
            object level = Application.levelToLoad;
            Application.levelToLoad = null;
            if (level == null || HasQuit)
                return false;
            Load(level);
            return true;
        }

        void Load(object level)
        {
            // An int level out of range gives null and is refused below; a string is used as it
            // is.
            string name = level is int ? buildScenes.ElementAtOrDefault((int)level) : (string)level;
            // The current scene stays, but Frame still returns true, so settle runs one more
            // frame.
            if (!buildScenes.Contains(name))
            {
                Console.WriteLine("[error] level " + level + " is not in the build");
                return;
            }
            // Every script gets OnDisable before any object is destroyed.
            foreach (MonoBehaviour script in GameObject.live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()))
                send(script, "OnDisable");
            foreach (GameObject go in GameObject.live.ToList())
                UnityEngine.Object.Destroy(go);
            // Dropping coroutines and both sets means the new scene's scripts get Awake and Start
            // on the next frame, not during build.
            MonoBehaviour.running.Clear();
            awoken.Clear();
            started.Clear();
            // Clears input left over from a gesture in progress, so it does not carry into the new
            // scene.
            Physics.pointed = null;
            Input.touchList = new Touch[0];
            Input.mouseHeld[0] = false;

            build(name);
            Scene = name;
            Application.loadedLevel = Array.IndexOf(buildScenes, name);
            Application.loadedLevelName = name;
        }

        /// <summary>The objects, tags, components and inspector references each scene holds; skins and
        /// textures are blank placeholders.</summary>
        static void build(string name)
        {
            // One skin object is shared by every component of the scene.
            GUISkin guiSkin = new GUISkin { name = "guiSkin" };
            switch (name)
            {
                case "MainMenu":
                    camera("Main Camera");
                    GameObject menu = new GameObject("Menu");
                    MainMenu mainMenu = menu.AddComponent<MainMenu>();
                    mainMenu.guiSkin = guiSkin;
                    mainMenu.blackTexture = new Texture2D(4, 4) { name = "blackTexture" };
                    menu.AddComponent<BuildFactory>();
                    break;
                case "MainSinglePlayer":
                    GameObject single = camera("Main Camera");
                    single.AddComponent<GameControllerSinglePlayer>();
                    single.AddComponent<InGameGuiSinglePlayer>();
                    single.AddComponent<ResetLevel>();
                    Record record = single.AddComponent<Record>();
                    record.recIcon = new Texture2D(4, 4) { name = "recIcon" };
                    record.recWhiteMedal = new Texture2D(4, 4) { name = "recWhiteMedal" };
                    record.guiSkin = guiSkin;
                    record.emptySkin = new GUISkin { name = "emptySkin" };
                    single.AddComponent<BackToMenu>();
                    // Show finds the cube by the Player tag and reads Stone components from its
                    // children.
                    new GameObject("Cube") { tag = "Player" };
                    break;
                case "MainMultiPlayer":
                    GameObject multi = camera("MainCamera");
                    GameControllerMultiPlayer controller = multi.AddComponent<GameControllerMultiPlayer>();
                    multi.AddComponent<InGameGuiMultiPlayer>();
                    GameObject game = new GameObject("_Game");
                    game.AddComponent<GameHide>();
                    new GameObject("Cube") { tag = "Player" }.transform.parent = game.transform;
                    Chat chat = new GameObject("Chat").AddComponent<Chat>();
                    chat.guiSkin = guiSkin;
                    chat.emptySkin = new GUISkin { name = "emptySkin" };
                    chat.skin = new GUISkin { name = "skin" };
                    controller.guiSkin = guiSkin;
                    controller.chat = chat;
                    break;
                case "GameManual":
                    GameObject manual = camera("Main Camera");
                    manual.AddComponent<ManualInfo>().guiSkin = guiSkin;
                    manual.AddComponent<BackToMenu>();
                    break;
                case "About":
                    camera("Main Camera").AddComponent<AboutInfo>().guiSkin = guiSkin;
                    break;
            }
        }

        static GameObject camera(string name)
        {
            GameObject go = new GameObject(name) { tag = "MainCamera" };
            go.AddComponent<Camera>();
            return go;
        }

        static void send(MonoBehaviour script, string message)
        {
            // Finds a parameterless instance method of any access; a script without one is skipped
            // silently.
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
                return;
            try
            {
                method.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a script is logged and swallowed, so the rest of the frame
                // still runs.
                Console.WriteLine("[exception] " + script.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        static void stepCoroutines(bool endOfFrame)
        {
            // Iterates a copy, since stepping a coroutine may start or stop others. A coroutine
            // whose owner is gone is dropped. Otherwise it steps in the pass that matches whether
            // it waits for the end of the frame, and it is removed once it finishes. No other
            // yielded value is waited on here.
            foreach (Coroutine co in MonoBehaviour.running.ToList())
            {
                if (!co.owner)
                    MonoBehaviour.running.Remove(co);
                else if ((co.routine.Current is WaitForEndOfFrame) == endOfFrame && !co.routine.MoveNext())
                    MonoBehaviour.running.Remove(co);
            }
        }

        // ---- input: what a finger or the mouse does over several frames ----

        /// <summary>Presses the button on the next OnGUI pass, by caption or by its #number.</summary>
        string click(string target)
        {
            int number;
            if (target.StartsWith("#") && int.TryParse(target.Substring(1), out number))
            {
                // The number must name a button from the last pass.
                if (number < 1 || number > lastControls.Count || lastControls[number - 1].kind != "button")
                    return "no button " + target;
                // The press is set for one frame and then cleared, so only the next OnGUI pass
                // sees it.
                GUI.pressNumber = number;
            }
            else
            {
                if (!lastControls.Any(c => c.kind == "button" && c.text == target))
                    return "no button \"" + target + "\"";
                GUI.pressCaption = target;
            }
            Frame();
            GUI.pressCaption = null;
            GUI.pressNumber = 0;
            return null;
        }

        /// <summary>The mouse goes down, then up, over the collider of that cell (1-based, as
        /// PlayerPosition prints it).</summary>
        string tap(int layer, int row, int col)
        {
            if (layer < 1 || layer > 6 || row < 1 || row > 5 || col < 1 || col > 5)
                return "no cell " + layer + " " + row + " " + col;
            // Arguments are 1-based and PlayCubePosition takes row, column, layer: tap 2 1 3 gives
            // (0, 2, 1).
            Vector3 cell = LayerTransformer.calculateStonePosition(new PlayCubePosition(row - 1, col - 1, layer - 1));
            // Finds the collider whose Stone sits at exactly the cell's computed position.
            GameObject target = GameObject.live.FirstOrDefault(g => g.tag == "cubeCollider" && g.GetComponent<Stone>().stonePosition == cell);
            if (target == null)
                return "no cube on the screen";
            // The pointed object stands in for the raycast hit. The press takes one frame and the
            // release the next.
            Physics.pointed = target;
            mouse(true, true, false, centre);
            Frame();
            mouse(false, false, true, centre);
            Frame();
            Physics.pointed = null;
            return null;
        }

        /// <summary>One finger drags over ten frames and lifts; the mouse follows it, as on a phone.</summary>
        void swipe(float dx, float dy)
        {
            // Each of the ten moves goes a tenth of the way: swipe 100 0 moves 10 px a frame and
            // ends at centre plus (100, 0), over twelve frames in all.
            Vector2 step = new Vector2(dx / 10, dy / 10), at = centre;
            Input.touchList = new[] { finger(0, TouchPhase.Began, at, Vector2.zero) };
            mouse(true, true, false, at);
            Frame();
            for (int i = 0; i < 10; i++)
            {
                at += step;
                Input.touchList = new[] { finger(0, TouchPhase.Moved, at, step) };
                mouse(false, true, false, at);
                Frame();
            }
            Input.touchList = new[] { finger(0, TouchPhase.Ended, at, Vector2.zero) };
            mouse(false, false, true, at);
            Frame();
            // Touches are cleared after the Ended frame.
            Input.touchList = new Touch[0];
        }

        /// <summary>Two fingers on opposite sides of the screen centre turn round it over ten frames.</summary>
        void twist(float degrees)
        {
            TouchPhase phase = TouchPhase.Began;
            // Twelve frames: i = 0 is Began at angle 0, 1 to 10 are Moved, and 11 is Ended at the
            // same angle as 10. For twist 90 at i = 5, the angle is 45° and the offset is about
            // (141, 141) on a 200 px radius.
            for (int i = 0; i <= 11; i++)
            {
                double a = Math.Min(i, 10) * degrees / 10 * Math.PI / 180;
                Vector2 offset = new Vector2((float)(200 * Math.Cos(a)), (float)(200 * Math.Sin(a)));
                if (i == 11) phase = TouchPhase.Ended;
                Input.touchList = new[] { finger(0, phase, centre + offset, Vector2.zero), finger(1, phase, centre - offset, Vector2.zero) };
                // The mouse follows finger 0: down on the first frame, held until the last, up on
                // the last.
                mouse(i == 0, i < 11, i == 11, centre + offset);
                Frame();
                phase = TouchPhase.Moved;
            }
            Input.touchList = new Touch[0];
        }

        /// <summary>The mouse is held and moved over ten frames; the Horizontal and Vertical axes follow
        /// the move, a full axis for ten pixels a frame.</summary>
        void drag(float dx, float dy)
        {
            Vector2 step = new Vector2(dx / 10, dy / 10), at = centre;
            mouse(true, true, false, at);
            Frame();
            // The axis is the step over 10, clamped to ±1: drag 50 0 gives a step of 5 and
            // Horizontal 0.5, and drag 200 0 gives 1. The axes are set after the press frame and
            // cleared before the release frame.
            Input.axes["Horizontal"] = Mathf.Clamp01(Math.Abs(step.x) / 10) * Math.Sign(step.x);
            Input.axes["Vertical"] = Mathf.Clamp01(Math.Abs(step.y) / 10) * Math.Sign(step.y);
            for (int i = 0; i < 10; i++)
            {
                at += step;
                mouse(false, true, false, at);
                Frame();
            }
            Input.axes.Clear();
            mouse(false, false, true, at);
            Frame();
        }

        static Touch finger(int id, TouchPhase phase, Vector2 at, Vector2 delta)
        {
            return new Touch { fingerId = id, phase = phase, position = at, deltaPosition = delta, deltaTime = Time.deltaTime };
        }

        /// <summary>
        /// Slot 0 is the left button.
        /// </summary>
        static void mouse(bool down, bool held, bool up, Vector2 at)
        {
            Input.mouseDown[0] = down;
            Input.mouseHeld[0] = held;
            Input.mouseUp[0] = up;
            Input.mousePosition = at;
        }

        // ---- the screen ----

        /// <summary>The scene, every control of the last OnGUI pass numbered, and in a game the six faces
        /// and the cube's rotation.</summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            if (HasQuit)
                sb.AppendLine("[quit]");
            sb.AppendLine("== " + Scene);
            for (int i = 0; i < lastControls.Count; i++)
            {
                GUI.Control c = lastControls[i];
                // Indents 2 spaces plus 4 for each nesting depth.
                sb.Append(' ', 2 + 4 * c.depth).AppendFormat("#{0} {1}", i + 1, c.kind);
                // Textures show their name unquoted, scroll views no text, and newlines in
                // captions print as " / ".
                if (c.kind == "texture")
                    sb.Append(' ').Append(c.text);
                else if (c.kind != "scroll view")
                    sb.Append(" \"").Append(c.text.Replace("\n", " / ")).Append('"');
                sb.AppendLine();
            }
            GameObject cube = GameObject.FindWithTag("Player");
            Stone[] stones = cube == null ? new Stone[0] : cube.GetComponentsInChildren(typeof(Stone)).Cast<Stone>().ToArray();
            // The face grid prints only when the cube has a child Stone tagged cubeCollider;
            // otherwise the screen is just the controls.
            if (!stones.Any(s => s.tag == "cubeCollider"))
                return sb.ToString();

            sb.AppendLine(legend);
            for (int l = 0; l < 6; l++)
                sb.Append(("  layer " + (l + 1)).PadRight(17));
            sb.AppendLine();
            // Each printed line holds row r of all six layers side by side: 2 spaces plus five
            // 3-character cells make 17, the header's width.
            for (int r = 0; r < 5; r++)
            {
                for (int l = 0; l < 6; l++)
                {
                    sb.Append("  ");
                    for (int c = 0; c < 5; c++)
                        sb.Append(cell(stones, l, r, c));
                }
                sb.AppendLine();
            }
            sb.AppendLine("rotation: " + cube.transform.rotation.eulerAngles);
            return sb.ToString();
        }

        string cell(Stone[] stones, int layer, int row, int col)
        {
            // Cells that are not on the face print " # ", whatever stones are there.
            // PlayerPosition takes layer first.
            if (!emptyCubeRule.IsValidPosition(new PlayerPosition(layer, row, col, PlayerId.PLAYER_NONE)))
                return " # ";
            Vector3 at = LayerTransformer.calculateStonePosition(new PlayCubePosition(row, col, layer));
            // Matches stones at exactly this position by their prefab's name.
            Func<string, bool> here = prefab => stones.Any(s => s.stonePosition == at && s.gameObject.prefab != null && s.gameObject.prefab.name == prefab);
            char mark = '.';
            if (here("Cubby8Prefab")) mark = 'a';
            if (here("Cubby4Prefab")) mark = 'b';
            // Later checks override earlier ones, so a win prefab beats the plain stone at the
            // same spot.
            if (here("Cubby8WinPrefab")) mark = 'A';
            if (here("Cubby4WinPrefab")) mark = 'B';
            // The base mark is checked first, so "(x)" wins over "<x>"; a free cell with a red
            // mark prints "<.>".
            if (here("MarkBaseCubbyPrefab")) return "(" + mark + ")";
            if (here("MarkCubbyPrefab")) return "<" + mark + ">";
            return " " + mark + " ";
        }
    }
}
