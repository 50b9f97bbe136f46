// The start: does the Unity host's part for the game (builds the scenes and prefabs, runs frames,
// delivers taps and keys, shows the screen) and nothing more. Commands come from standard input or
// a file; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the host's run state: the fixed frame step, the pacing speed, the pause flag and the
/// alerts already printed. All of it is static and is used from the command loop in Main.
/// </summary>
static class Program
{
    /// <summary>
    /// Every simulated frame advances the game by exactly this step, one thirtieth of a second,
    /// whatever the wall clock does. Wait turns seconds into a count of these frames.
    /// </summary>
    const float FrameTime = 1f / 30f;
    /// <summary>
    /// Pacing factor for Frames. At 0 or below, frames run back to back with no sleeping; at 1 they
    /// keep to real time; at 2 they run at twice real time.
    /// </summary>
    static float speed;
    /// <summary>
    /// Set by pause and cleared by resume. While it is set, Wait sleeps instead of running frames.
    /// </summary>
    static bool paused;
    /// <summary>
    /// Alert components already printed. An entry stays after its object is hidden, so each
    /// component is printed once for the whole run.
    /// </summary>
    static readonly HashSet<Component> shownAlerts = new HashSet<Component>();

    static int Main(string[] args)
    {
        // Each setting is taken from a command-line option first, then from its environment
        // variable, then from a default.
        var settings = ReadSettings(args);
        string data = Path.GetFullPath(Setting(settings, "data", "GAME_DATA", "example-data"));
        // The data folder is created up front so the game and the local server store can write
        // into it.
        Directory.CreateDirectory(data);
        Host.PersistentDataPath = data;
        Host.StreamingAssetsPath = Path.GetFullPath(Setting(settings, "streaming", "GAME_STREAMING", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")));
        Host.DeviceId = Setting(settings, "device", "GAME_DEVICE", "device-1");
        // Screen size is given as width x height, so "720x1280" gives 720 wide and 1280 high. A
        // value without an x fails when the height is parsed.
        string[] screen = Setting(settings, "screen", "GAME_SCREEN", "1080x1920").Split('x');
        Host.ScreenWidth = int.Parse(screen[0]);
        Host.ScreenHeight = int.Parse(screen[1]);
        // Only the presence of --verbose counts, so any value given with it, even "false", turns
        // verbose output on.
        Host.Verbose = settings.ContainsKey("verbose");
        // Parsed with the invariant culture, so "0.5" reads the same in any locale. See the speed
        // field for what the value means.
        speed = float.Parse(Setting(settings, "speed", "GAME_SPEED", "0"), System.Globalization.CultureInfo.InvariantCulture);
        string rules = Setting(settings, "rules", "GAME_MATCH_RULES", null);
        if (rules != null)
        {
            // The rules path is made absolute and handed on through the environment under the same
            // variable name.
            Environment.SetEnvironmentVariable("GAME_MATCH_RULES", Path.GetFullPath(rules));
        }
        string server = Setting(settings, "server", "GAME_SERVER", null);
        // With no server named, a local server is started with the optional content setting and a
        // store file in the data folder, and the address it returns is used instead.
        if (server == null)
        {
            string content = Setting(settings, "content", "GAME_CONTENT", null);
            server = GameServer.Server.Start(content, Path.Combine(data, "server-store.json"));
        }
        // Every address the game names goes through the server, as through an HTTP proxy.
        Host.Proxy = server;
        HttpClient.DefaultProxy = new WebProxy(server);
        WebRequest.DefaultWebProxy = new WebProxy(server);
        Console.Out.WriteLine("[host] server " + server + ", device " + Host.DeviceId + ", data " + data);

        // Must come before LoadFirstScene, because it installs the scene-name check, the scene
        // builder and the resource loader that the host needs to build the first scene.
        Scenes.Install();
        // Whoever calls Host.OnQuit, including the quit command, ends the process with exit code 0
        // after telling the game and flushing output.
        Host.OnQuit = () =>
        {
            Host.SendQuit();
            Console.Out.Flush();
            Environment.Exit(0);
        };

        // A commands file given as an argument replaces standard input and is read line by line,
        // exactly like typed input.
        TextReader input = settings.TryGetValue("commands", out string file) ? new StreamReader(file) : Console.In;
        Host.LoadFirstScene("SplashScreen");
        string line;
        // The loop ends at end of input, and then the process exits with code 0.
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are comments in a command script.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // Each command is echoed so that the output that follows can be matched to the command
            // that caused it.
            Console.Out.WriteLine("> " + line);
            // Words are split on spaces with empty entries dropped, so "click  X.Y" with two
            // spaces still gives two words. The trimmed line is not empty, so a first word always
            // exists.
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        Console.Out.Flush();
        Environment.Exit(0);
        return 0;
    }

    /// <summary>
    /// Reads "--key value" pairs. A bare "--key", or one followed by another option, becomes
    /// "true". Any other argument is the commands file if such a file exists, otherwise the server
    /// address. For example, "--speed 1 script.txt" gives speed=1 and commands=script.txt when
    /// script.txt exists.
    /// </summary>
    static Dictionary<string, string> ReadSettings(string[] args)
    {
        var settings = new Dictionary<string, string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].StartsWith("--"))
            {
                string key = args[i].Substring(2);
                // ++i uses up the value, so the loop does not read it again as an argument of its
                // own. A value starting with "--" cannot be given this way.
                settings[key] = (i + 1 < args.Length && !args[i + 1].StartsWith("--")) ? args[++i] : "true";
            }
            else if (File.Exists(args[i]))
            {
                settings["commands"] = args[i];
            }
            else
            {
                settings["server"] = args[i];
            }
        }
        return settings;
    }

    /// <summary>
    /// Option, then environment variable, then fallback. A null fallback lets callers tell an
    /// absent setting apart from a given one.
    /// </summary>
    static string Setting(Dictionary<string, string> settings, string key, string env, string fallback)
    {
        if (settings.TryGetValue(key, out string value))
        {
            return value;
        }
        return Environment.GetEnvironmentVariable(env) ?? fallback;
    }

    /// <summary>
    /// Dispatches one command by its first word. Commands that act on the game (click, call, key,
    /// resume) run one frame afterwards, so their effect shows before the next command is read.
    /// </summary>
    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(words[1], words.Skip(2).ToArray());
                Frames(1);
                break;
            case "call":
                Call(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : "");
                Frames(1);
                break;
            case "key":
                // The word is parsed as a KeyCode member name, for example "Escape".
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Frames(1);
                break;
            case "show":
                Show();
                break;
            case "pause":
                // Pause runs no frame, so nothing advances until resume; a wait in between only
                // sleeps.
                paused = true;
                Host.SendPause(true);
                break;
            case "resume":
                paused = false;
                Host.SendPause(false);
                Frames(1);
                break;
            case "quit":
                Host.OnQuit();
                break;
            default:
                Console.Out.WriteLine("[host] unknown command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Turns seconds into whole frames, rounding to the nearest. 1.5 s gives 45 frames and 0.01 s
    /// gives 0, so a wait shorter than half a frame does nothing.
    /// </summary>
    static void Wait(float seconds)
    {
        if (paused)
        {
            // A phone in the background: real time passes, no frames run.
            Thread.Sleep((int)(seconds * 1000));
            return;
        }
        Frames((int)Math.Round(seconds / FrameTime));
    }

    /// <summary>
    /// Runs the frames one after another, scanning for new alerts after each. With a positive speed
    /// it sleeps so that frame i+1 ends no earlier than (i+1)/30/speed seconds after the start.
    /// </summary>
    static void Frames(int count)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < count; i++)
        {
            Host.Frame(FrameTime);
            PrintAlerts();
            if (speed > 0)
            {
                // Due time of this frame minus time already spent. At speed 1 the third frame is
                // due at 100 ms, so if 40 ms have passed it sleeps 60. If the game runs behind,
                // due is zero or negative, there is no sleep, and later frames catch up.
                int due = (int)((i + 1) * FrameTime * 1000 / speed - clock.ElapsedMilliseconds);
                if (due > 0)
                {
                    Thread.Sleep(due);
                }
            }
        }
    }

    // Alerts are what the player reads at once: print each when it appears.
    static void PrintAlerts()
    {
        // Scans the whole tree after every frame and counts only active objects. HashSet.Add
        // returns false for a component already printed, so nothing is printed twice.
        foreach (GameObject go in All())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            var alert = go.GetComponent<MessageOnlyAlert>();
            if (alert != null && shownAlerts.Add(alert))
            {
                Console.Out.WriteLine("[alert] " + alert.messageText.text);
            }
            var noInternet = go.GetComponent<NoInternetConnection>();
            if (noInternet != null && shownAlerts.Add(noInternet))
            {
                // A no-internet panel prints its heading and body on one line, joined by " | ".
                Console.Out.WriteLine("[alert] " + noInternet.heading.text + " | " + noInternet.body.text);
            }
        }
    }

    /// <summary>
    /// Depth-first walk in pre-order. Roots are pushed in reverse and children are pushed last to
    /// first, so objects come out in hierarchy order, each parent before its children. Results are
    /// yielded lazily as the walk goes.
    /// </summary>
    static IEnumerable<GameObject> All()
    {
        var stack = new Stack<Transform>(Host.Roots().Select(r => r.transform).Reverse());
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            // Unity's truth test is false for destroyed objects, so a transform destroyed while it
            // is still on the stack is skipped.
            if (!t)
            {
                continue;
            }
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                stack.Push(t.GetChild(i));
            }
        }
    }

    /// <summary>
    /// Prints what is visible: the active scene, every active prefab instance (a name ending in
    /// "(Clone)"), every non-empty text with its line breaks turned into spaces, the playing music
    /// clip, and each input field even when it is empty.
    /// </summary>
    static void Show()
    {
        Console.Out.WriteLine("[show] scene " + Host.ActiveSceneName);
        // The walk is copied into a list before anything is printed.
        foreach (GameObject go in All().ToList())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            if (go.name.EndsWith("(Clone)"))
            {
                Console.Out.WriteLine("[show] " + PathOf(go.transform));
            }
            var text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                Console.Out.WriteLine("[show] " + PathOf(go.transform) + ": " + text.text.Replace("\n", " "));
            }
            var music = go.GetComponent<Sound_Manager>();
            // Music counts only when its AudioSource is both enabled and playing.
            if (music != null && music.GetComponent<AudioSource>().enabled && music.GetComponent<AudioSource>().isPlaying)
            {
                Console.Out.WriteLine("[show] music: " + music.GetComponent<AudioSource>().clip.name);
            }
            var input = go.GetComponent<InputField>();
            if (input != null)
            {
                Console.Out.WriteLine("[show] " + PathOf(go.transform) + " (input): " + input.text);
            }
        }
    }

    /// <summary>
    /// Joins names from the root down with "/". For example, the text the Main scene puts under its
    /// canvas gives "Canvas/PlayWithFriendsText".
    /// </summary>
    static string PathOf(Transform t)
    {
        return t.parent ? PathOf(t.parent) + "/" + t.gameObject.name : t.gameObject.name;
    }

    // The buttons wired to a method, as field paths on the clicked component ({0}: the argument).
    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        { "OptionManager.OnOptionClicked", "optionsList[{0}]" },
        { "LifeLinesHandler.On5050ButtonClick", "button5050" },
        { "LifeLinesHandler.OnAudiencePollButtonClick", "audiencePoll" },
        { "LifeLinesHandler.OnRetryAnswerClick", "retryAnswer" },
        { "UIController.OnExitButtonClick", "exitButton" },
        { "UIController.AnimtionSkip", "animationSkipbutton" },
        { "GameOver.OnSubmitButtonClick", "submitButton" },
        { "GameOver.OnNextButtonClick", "nextButton" },
        { "TLifelineScript.OnScreenTap", "TapButton" },
        { "ConfirmExit.ExitGame", "yesButton" },
        { "ConfirmExit.Resume", "noButton" },
        { "UserNamePanel.OnCloseButtonClick", "closeButton" },
        { "TPrizeScript.OnButtonClick", "closeButton" },
        { "TPrizeScript.OnPrizeButtonClick", "playforPrizes" },
    };

    // click Type.Method [argument] [tapped object]; Type[n] picks the n-th such object on screen.
    static void Click(string target, string[] args)
    {
        // The method name is whatever follows the last dot, so a type name containing dots keeps
        // them.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int index = 0;
        // "OptionManager[1].OnOptionClicked" gives type OptionManager and index 1, meaning the
        // second matching object in hierarchy order.
        if (typeName.EndsWith("]"))
        {
            int open = typeName.IndexOf('[');
            index = int.Parse(typeName.Substring(open + 1, typeName.Length - open - 2));
            typeName = typeName.Substring(0, open);
        }
        // Types are looked up by full name in the assembly that holds GameController.
        Type type = typeof(GameController).Assembly.GetType(typeName);
        // Only active objects with the component enabled count, taken in the order All yields
        // them; index skips that many.
        MonoBehaviour component = type == null ? null : All().Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent(type) as MonoBehaviour).Where(c => c != null && c.enabled).Skip(index).FirstOrDefault();
        if (component == null)
        {
            Console.Out.WriteLine("[tap] " + target + ": nothing on screen");
            return;
        }
        // A second argument names the tapped object outright. Otherwise the Buttons table supplies
        // it with the first argument filled in, so "OptionManager.OnOptionClicked 2" taps
        // optionsList[2]. With neither, no object is tapped.
        string tapped = args.Length > 1 ? args[1] : null;
        if (tapped == null && Buttons.TryGetValue(typeName + "." + methodName, out string path))
        {
            tapped = string.Format(path, args.Length > 0 ? args[0] : "");
        }
        GameObject tappedObject = tapped == null ? null : Resolve(component, tapped);
        if (tappedObject != null)
        {
            Button button = tappedObject.GetComponent<Button>();
            // A tap on a hidden object or on a button that is not interactable is refused and the
            // method is not called. A tapped object without a Button is only checked for being
            // active.
            if (!tappedObject.activeInHierarchy || (button != null && !button.interactable))
            {
                Console.Out.WriteLine("[tap] " + target + ": " + tapped + " is not on screen or not interactable");
                return;
            }
        }
        // The tapped object, or null when there is none, becomes the selected object before the
        // method runs, so code that asks the event system which object was pressed sees it.
        EventSystem.current.currentSelectedGameObject = tappedObject;
        // Picks the first method with that name that takes one parameter when an argument is
        // given, or none otherwise. Words after the first argument are never passed.
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == Math.Min(args.Length, 1));
        if (method == null)
        {
            Console.Out.WriteLine("[tap] " + target + ": no such method");
            return;
        }
        // "" stands for an empty text.
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i] == "\"\"" ? "" : args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        try
        {
            // A method that returns an IEnumerator is started as a coroutine on the component, so
            // its steps run over the following frames.
            if (method.Invoke(component, values) is IEnumerator routine)
            {
                component.StartCoroutine(routine);
            }
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown inside the method is printed to standard error, and the command
            // loop carries on.
            Console.Error.WriteLine(e.InnerException);
        }
    }

    // call Type.Method [arguments]: what a script (or the phone's Java side) calls, static or on the
    // first such object on screen; the last argument takes the rest of the line. A callback the
    // method takes prints what it is given, and a value it returns is printed.
    static void Call(string target, string line)
    {
        int dot = target.LastIndexOf('.');
        // The method is found by name alone, so when there are several overloads the first one
        // found is used.
        Type type = typeof(GameController).Assembly.GetType(target.Substring(0, dot));
        MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance).FirstOrDefault(m => m.Name == target.Substring(dot + 1));
        // A static method needs no object. An instance method uses the first active object that
        // has the component, whether or not it is enabled.
        object component = method == null || method.IsStatic ? null
            : All().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        if (method == null || (!method.IsStatic && component == null))
        {
            Console.Out.WriteLine("[call] " + target + ": nothing to call");
            return;
        }
        ParameterInfo[] parameters = method.GetParameters();
        // Splitting into at most as many parts as there are non-delegate parameters leaves the
        // rest of the line in the last part. With two text parameters, "7 hello there" gives "7"
        // and "hello there". Delegate parameters take no words.
        string[] args = line.Split(' ', Math.Max(1, parameters.Count(p => !typeof(Delegate).IsAssignableFrom(p.ParameterType))), StringSplitOptions.RemoveEmptyEntries);
        int next = 0;
        try
        {
            // Parameters are filled in order; a delegate gets a printing callback and uses up no
            // word. ToArray runs the selector right away, so next advances in parameter order.
            object[] values = parameters.Select(p => typeof(Delegate).IsAssignableFrom(p.ParameterType) ? Callback(target, p.ParameterType)
                : Convert.ChangeType(args[next++], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            object result = method.Invoke(component, values);
            // A void method prints nothing here. Any other method prints its result through
            // Printed, the same way a callback prints its arguments.
            if (method.ReturnType != typeof(void))
            {
                Printed(target, new[] { result });
            }
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.Out.WriteLine("[call] " + target + ": wrong arguments");
        }
    }

    // A delegate of the given type that prints its arguments.
    static Delegate Callback(string target, Type type)
    {
        // One lambda parameter for each parameter of the delegate's Invoke, with the same types.
        ParameterExpression[] parameters = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        // The body boxes each parameter to object, packs them into an array and calls Printed with
        // the target. A callback of type Action<string, int> called with ("a", 3) prints "[call]
        // target -> a 3".
        Expression body = Expression.Call(typeof(Program).GetMethod(nameof(Printed), BindingFlags.Static | BindingFlags.NonPublic), Expression.Constant(target),
            Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
        // Compiled to the requested delegate type, so it can be passed wherever the method expects
        // that type.
        return Expression.Lambda(type, body, parameters).Compile();
    }

    static void Printed(string target, object[] values)
    {
        // Collections such as arrays, lists and dictionaries print as JSON. Other values print as
        // invariant text, so 1.5 prints "1.5" in any locale.
        Console.Out.WriteLine("[call] " + target + " -> " + string.Join(" ", values.Select(v => v is ICollection ? Sony.MiniJSON.jsonEncode(v)
            : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))));
    }

    /// <summary>
    /// Walks a dotted field path starting at the component. Each part names a field, public or
    /// private, with an optional [n] that then indexes a list or array; "optionsList[2]" reads the
    /// field optionsList and takes element 2.
    /// </summary>
    static GameObject Resolve(Component component, string path)
    {
        object value = component;
        foreach (string part in path.Split('.'))
        {
            string name = part;
            int element = -1;
            if (part.EndsWith("]"))
            {
                int open = part.IndexOf('[');
                element = int.Parse(part.Substring(open + 1, part.Length - open - 2));
                name = part.Substring(0, open);
            }
            // Fields are looked up on the runtime type of the current value, so a path can go on
            // through a field's own fields.
            value = value.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(value);
            if (element >= 0 && value is IList list)
            {
                value = list[element];
            }
        }
        // The end of the path is accepted either as a GameObject or as a component, in which case
        // its object is returned. Anything else gives null.
        return value is GameObject go ? go : (value as Component)?.gameObject;
    }
}
