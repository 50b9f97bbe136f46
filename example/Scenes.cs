// The editor's part of the game: the three scenes, the prefabs under Resources/Prefabs, the
// animation events their clips carry, and blank placeholders for art and sounds. Inspector fields
// left empty are filled with blank child objects of their type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Install puts hooks on Host: the scene-name check, the scene builder, the resource loader and the
/// animation events. BuildScene and the prefab builders create objects with New and then call Fill,
/// so inspector fields the code leaves unset get blank placeholders.
/// </summary>
static class Scenes
{
    /// <summary>
    /// The only scene names SceneName accepts, and the canonical spellings it returns.
    /// </summary>
    static readonly string[] SceneNames = { "SplashScreen", "Main", "Gameplay" };

    /// <summary>
    /// Turned into clips, in this order, for the effect manager's clip list when the SplashScreen
    /// scene is built.
    /// </summary>
    static readonly string[] Sfx =
    {
        "music_tap_playwithfriends", "music_tap_startgame", "sfx_correctanswer", "sfx_incorrect answer",
        "sfx_lifeline_5050", "sfx_lifeline_audience", "sfx_lifeline_x2", "sfx_lockanswer",
        "sfx_money tree move up", "sfx_money tree_2", "sfx_moneytreeappear", "sfx_moneytreedisappear",
        "sfx_scorecalculating", "sfx_tap menu option", "sfx_tap submit score",
    };

    // List sizes the scripts index into.
    static readonly Dictionary<string, int> ListSizes = new Dictionary<string, int>
    {
        { "musicforQuestions", 13 }, { "moneyLevel", 15 }, { "middleImagemoneyTree", 15 }, { "moneyValue", 15 },
        { "moneyQuestionValue", 15 }, { "confetti", 3 }, { "timerDots", GameConstants.DOTS_COUNT },
    };

    // Objects the scripts switch on when their moment comes.
    static readonly HashSet<string> StartInactive = new HashSet<string>
    {
        "panel", "lightBulb", "spotLight", "confetti", "middleImagemoneyTree", "moneyLevel", "tutorialPanel",
        "tutorialoverlaybutton", "highlightPanel", "mTbuttonUsed5050", "mTbuttonAudiencePollused",
        "mTbuttonDoubledipUsed", "tutorialExitArrowButton", "MoneytreeImage", "buttonUsed5050", "buttonAudienceused",
        "retryAnsUsed", "tutorial5050", "tutorialRetry", "tutorialAudience", "tutorial5050Arrow", "tutorialRetryArrow",
        "tutorialAudienceArrow", "submitButton", "nextButton", "TimerGO", "timer", "tutorialArrow", "badge_P1",
        "badge_P2", "UserNamePanel.closeButton", "loadingIndicator", "Glow1", "Glow2", "questionGlow", "border",
        "profileButton", "inviteButton",
    };

    /// <summary>
    /// Must run before the first scene loads. It only assigns hooks and event tables; prefabs are
    /// built when first requested.
    /// </summary>
    public static void Install()
    {
        // Maps a requested name to its canonical spelling, ignoring case, so "main" gives "Main".
        // Any other name gives null.
        Host.SceneName = requested => SceneNames.FirstOrDefault(s => string.Equals(s, requested, StringComparison.OrdinalIgnoreCase));
        Host.BuildScene = BuildScene;
        // Cache of prefabs already built, captured by the loader and kept for the rest of the
        // process. Its keys ignore case, like those of Prefabs.
        var prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        Host.LoadResource = path =>
        {
            // The share logo is the only image loaded this way; each request gets a new blank
            // texture.
            if (path.Equals("Images/shareLogo", StringComparison.OrdinalIgnoreCase))
            {
                return new Texture2D();
            }
            // Only paths under "Prefabs/" (8 characters, any case) name prefabs, so
            // "prefabs/ExitGame" gives "ExitGame". Other paths and unknown names load nothing.
            string name = path.StartsWith("Prefabs/", StringComparison.OrdinalIgnoreCase) ? path.Substring(8) : null;
            if (name == null || !Prefabs.ContainsKey(name))
            {
                return null;
            }
            // Each prefab is built once through the host and then reused, so repeated loads of any
            // spelling return the same prefab object.
            if (!prefabs.TryGetValue(name, out GameObject prefab))
            {
                prefab = Host.MakePrefab(name, () => Prefabs[name](name));
                prefabs[name] = prefab;
            }
            return prefab;
        };
        // The events the clips carry: the question is typed after the bar moves up, the lifelines
        // come after the options move up, the glows when they shine.
        Host.AnimationEvents["Question_bar_moveup"] = new List<(float, string)> { (0.5f, "StartFillingQuestion") };
        // Each entry pairs a point in the clip with the name of the method the event calls there.
        Host.AnimationEvents["option_Moving_Up_bar"] = new List<(float, string)> { (0.5f, "ShowLifelines") };
        Host.AnimationEvents["Question_shine"] = new List<(float, string)> { (0.3f, "PlayAnimation") };
        Host.AnimationEvents["option_shine"] = new List<(float, string)> { (0.3f, "PlayAnimation") };
    }

    /// <summary>
    /// Builds the root objects of the named scene. Any name other than SplashScreen or Main builds
    /// Gameplay.
    /// </summary>
    static void BuildScene(string scene)
    {
        if (scene == "SplashScreen")
        {
            // SplashScreen puts a canvas and the manager objects at the top level, each carrying
            // its own component.
            GameObject canvas = New("Canvas", null, typeof(Canvas));
            New("ServerController", null, typeof(ServerController));
            New("ClueManager", null, typeof(ClueManager));
            New("SoundManager", null, typeof(AudioSource), typeof(Sound_Manager));
            var sfx = New("SoundManagerSFX", null, typeof(AudioSource), typeof(SoundSFXManager)).GetComponent<SoundSFXManager>();
            // Clip names from Sfx become clips in their listed order.
            sfx.audioclips = Sfx.Select(Clip).ToList();
            var ui = New("SplashScreenUI", null, typeof(SplashScreenUI)).GetComponent<SplashScreenUI>();
            // The real canvas is set here; otherwise Fill would give this field a blank object of
            // its own.
            ui.canvas = canvas;
            New("UnityDeeplinks", null, typeof(UnityDeeplinks));
        }
        else if (scene == "Main")
        {
            GameObject canvas = New("Canvas", null, typeof(Canvas));
            var main = New("MainScreenUIController", null, typeof(MainScreenUIController)).GetComponent<MainScreenUIController>();
            main.canvas = canvas;
            // Placed under the canvas, so Show prints it as Canvas/PlayWithFriendsText.
            main.playWithfriendsText = New("PlayWithFriendsText", canvas.transform, typeof(Text)).GetComponent<Text>();
        }
        else
        {
            GameObject canvas = New("Canvas", null, typeof(Canvas));
            // Gameplay puts both controllers and the timer at the top level; the two controllers
            // share one canvas.
            var game = New("GameController", null, typeof(GameController)).GetComponent<GameController>();
            var ui = New("UIController", null, typeof(UIController)).GetComponent<UIController>();
            New("Timer", null, typeof(Timer));
            game.canvas = canvas;
            ui.canvas = canvas;
            // Created and switched off here. Fill leaves fields that are already set alone, so the
            // StartInactive entry for this name never reaches this object.
            game.highlightPanel = New("highlightPanel", canvas.transform, typeof(Canvas));
            game.highlightPanel.SetActive(false);
            game.tutorialoverlaybutton = New("tutorialoverlaybutton", canvas.transform, typeof(Button), typeof(overlay));
            game.tutorialoverlaybutton.SetActive(false);
            ui.counterDowntimer = New("counterDowntimer", null, typeof(CoreCountDownTimer));
            ui.waveAnimation = New("waveAnimation", null, typeof(Spine.Unity.SkeletonAnimation), typeof(WaveAnim));
            game.moneyLevel = new List<GameObject>();
            game.moneyValue = new List<Text>();
            game.moneyQuestionValue = new List<Text>();
            // Fifteen rungs of the money tree, placed 100 apart from y = -700 for rung 1 up to y =
            // 700 for rung 15, all hidden at start.
            for (int i = 0; i < 15; i++)
            {
                var rung = New("Rung" + (i + 1), null, typeof(MoneyTreeValues), typeof(Animator));
                rung.transform.localPosition = new Vector3(0, i * 100 - 700, 0);
                rung.SetActive(false);
                // Filled first so that the rung's number and value texts exist. The number shows 1
                // to 15, and both texts go into the controller's lists in rung order.
                Fill(rung.GetComponent<MoneyTreeValues>());
                rung.GetComponent<MoneyTreeValues>().number.text = (i + 1).ToString();
                game.moneyLevel.Add(rung);
                game.moneyValue.Add(rung.GetComponent<MoneyTreeValues>().value);
                game.moneyQuestionValue.Add(rung.GetComponent<MoneyTreeValues>().number);
            }
            // Thirteen question clips, question_1 to question_13, which matches the size ListSizes
            // gives this field.
            game.musicforQuestions = Enumerable.Range(1, 13).Select(i => Clip("question_" + i)).ToList();
            // Runs after the assignments above, so only fields that are still empty get blanks.
            Fill(game);
            Fill(ui);
            // The countdown timer object is a root of its own and is filled here directly.
            Fill(ui.counterDowntimer.GetComponent<CoreCountDownTimer>());
        }
        // Every behaviour on every root is then filled. Fields already filled are no longer empty,
        // so filling them again adds nothing. The components are copied into a list before filling
        // starts.
        foreach (var behaviour in Host.Roots().SelectMany(r => r.GetComponents<MonoBehaviour>()).ToList())
        {
            Fill(behaviour);
        }
    }

    // Prefab builders by the name the scripts load them with.
    static readonly Dictionary<string, Func<string, GameObject>> Prefabs = new Dictionary<string, Func<string, GameObject>>(StringComparer.OrdinalIgnoreCase)
    {
        { "FriendStatus_Challenge", n => Prefab(n, typeof(ChallengeFriend)) },
        { "FriendStatus_Respond", n => Prefab(n, typeof(ChallengeRespond)) },
        { "FriendStatus_Result", n => Prefab(n, typeof(ChallengeResult)) },
        { "FriendStatus_Waiting", n => Prefab(n, typeof(RemindFriend)) },
        { "LeaderBoard_Details", n => Prefab(n, typeof(LeaderBoardDetails)) },
        { "MessageOnlyAlert", n => Prefab(n, typeof(MessageOnlyAlert)) },
        { "NoInternetPanel", n => Prefab(n, typeof(NoInternetConnection)) },
        { "NotificationImage", n => Prefab(n, typeof(Notification_Count)) },
        { "BlueLoadingCanvas", LoadingCanvas },
        { "LoadingCanvas", LoadingCanvas },
        { "TouchDisableLayer", n => Prefab(n) },
        { "TutorialArrow", n => Prefab(n) },
        { "TutorialQuestionPanel", n => Prefab(n) },
        { "TutorialSubmitAnswerPanel", n => Prefab(n) },
        { "TutorialEndPanel", n => Prefab(n) },
        { "MyBestBoard", n => Prefab(n, typeof(MyBestBoard)) },
        { "TutorialChallenge", n => Prefab(n, typeof(TPrizeScript)) },
        { "Play4PrizesPupup", n => Prefab(n, typeof(TPrizeScript)) },
        { "Challenge_Friends", n => Prefab(n, typeof(ChallengeFriendsView)) },
        { "EnterNamePanel", NamePanel },
        { "ExitGame", n => Prefab(n, typeof(ExitGame)) },
        { "LeaderBoard", n => Prefab(n, typeof(LeaderBoard)) },
        { "Question", n => Prefab(n, typeof(Animator), typeof(DisplayQuestion)) },
        { "SettingsPanel", n => Prefab(n, typeof(SettingsPanel)) },
        { "StartGame", n => Prefab(n, typeof(StartGameMenu)) },
        { "options", Options },
        { "ResultPanel", n => Prefab(n, typeof(ResultPanel)) },
        { "ConfirmAnswer", n => Prefab(n, typeof(ConfirmAnswer)) },
        { "ConfirmExit", ConfirmExitPanel },
        { "GameOverScreen", n => Prefab(n, typeof(GameOver)) },
        { "LifeLine", LifeLine },
        { "MillionaireScreen", n => Prefab(n, typeof(MillonaireScreen)) },
        { "TutorialLifelinepanel", n => Prefab(n, typeof(Canvas), typeof(TLifelineScript)) },
    };

    /// <summary>
    /// Creates a root with the given components, then fills each of its behaviours. Children that
    /// Fill creates are not filled themselves.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject root = New(name, null, components);
        foreach (var behaviour in root.GetComponents<MonoBehaviour>())
        {
            Fill(behaviour);
        }
        return root;
    }

    // The name field calls GetName when its text changes, as the panel's prefab wires it.
    static GameObject NamePanel(string name)
    {
        GameObject root = Prefab(name, typeof(UserNamePanel));
        var panel = root.GetComponent<UserNamePanel>();
        // Fill has already filled this field if it was empty, so the field exists by the time the
        // listener is added.
        panel.userinput.onValueChanged.AddListener(panel.GetName);
        return root;
    }

    static GameObject LoadingCanvas(string name)
    {
        // A bare canvas with one child spinner; the spinner's behaviour is not filled.
        GameObject root = New(name, null, typeof(Canvas));
        New("Spinner", root.transform, typeof(LoadingIndicator));
        return root;
    }

    static GameObject ConfirmExitPanel(string name)
    {
        GameObject root = New(name, null, typeof(ConfirmExit));
        var exit = root.GetComponent<ConfirmExit>();
        // Both buttons are built with their Text child and set before Fill runs, which then leaves
        // them alone. The Buttons table in Program taps them by these field names.
        exit.yesButton = ButtonObject("yesButton", root.transform);
        exit.noButton = ButtonObject("noButton", root.transform);
        Fill(exit);
        return root;
    }

    static GameObject LifeLine(string name)
    {
        GameObject root = New(name, null, typeof(LifeLinesHandler));
        var lifelines = root.GetComponent<LifeLinesHandler>();
        // The three lifeline buttons are set before Fill for the same reason, under the field
        // names the Buttons table uses.
        lifelines.button5050 = ButtonObject("button5050", root.transform);
        lifelines.audiencePoll = ButtonObject("audiencePoll", root.transform);
        lifelines.retryAnswer = ButtonObject("retryAnswer", root.transform);
        Fill(lifelines);
        return root;
    }

    // Four answer buttons; each holds its label (first text), letter, colon, glow, poll bar and
    // text, and the seventh child that the 50:50 path lights on the right answer.
    static GameObject Options(string name)
    {
        GameObject root = New(name, null, typeof(Animator), typeof(OptionManager));
        var options = root.GetComponent<OptionManager>();
        for (int i = 0; i < 4; i++)
        {
            // Buttons are named OptionA to OptionD and start out not interactable.
            GameObject button = ButtonObject("Option" + "ABCD"[i], root.transform);
            button.GetComponent<Button>().interactable = false;
            // Each button's children, in order: Text (added by ButtonObject) at 0, Letter 1, Colon
            // 2, SelectionGlow 3, PollBar 4, PollText 5, RightAnswer 6. The GetChild(1) and
            // GetChild(2) calls below depend on this order.
            New("Letter", button.transform, typeof(Text)).GetComponent<Text>().text = "ABCD"[i].ToString();
            New("Colon", button.transform, typeof(Text)).GetComponent<Text>().text = ":";
            GameObject glow = New("SelectionGlow", button.transform, typeof(Animator));
            GameObject bar = New("PollBar", button.transform, typeof(Image));
            GameObject percent = New("PollText", button.transform, typeof(Text));
            New("RightAnswer", button.transform).SetActive(false);
            glow.SetActive(false);
            bar.SetActive(false);
            percent.SetActive(false);
            // optionsList is written by index, so it must already hold four slots; the other lists
            // are appended to.
            options.optionsList[i] = button.GetComponent<Button>();
            options.optionABCD.Add(button.transform.GetChild(1).GetComponent<Text>());
            options.colon.Add(button.transform.GetChild(2).GetComponent<Text>());
            options.selectionGlow.Add(glow.GetComponent<Animator>());
            options.audiencePoll.Add(bar);
            options.audiencePolltext.Add(percent);
        }
        // Fill runs last so the lists set above are kept and only their empty entries would be
        // replaced.
        Fill(options);
        return root;
    }

    static GameObject ButtonObject(string name, Transform parent)
    {
        // A button is an Image and a Button with a single child named "Text" that holds a Text.
        GameObject button = New(name, parent, typeof(Image), typeof(Button));
        New("Text", button.transform, typeof(Text));
        return button;
    }

    /// <summary>
    /// Components are added in the order given. With a parent, SetParent(parent, false) keeps the
    /// local position rather than the world one.
    /// </summary>
    static GameObject New(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static AudioClip Clip(string name)
    {
        // A clip with a name and nothing else. The name is what Show prints for playing music.
        return new AudioClip { name = name };
    }

    // Fills the empty inspector fields of a behaviour with blank children of their type.
    static void Fill(MonoBehaviour behaviour)
    {
        // Only fields Unity would serialize count: public ones and those marked SerializeField.
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                continue;
            }
            Type type = field.FieldType;
            object value = field.GetValue(behaviour);
            // Arrays and List<T> get a size from ListSizes only when their element is an asset
            // type; otherwise the size is 0. A missing array is created at that size, an existing
            // one keeps its length, and a list is padded with nulls up to it.
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                int size = 0;
                if (IsAsset(element))
                {
                    ListSizes.TryGetValue(field.Name, out size);
                }
                IList list = value as IList;
                if (list == null)
                {
                    list = type.IsArray ? Array.CreateInstance(element, size) : (IList)Activator.CreateInstance(type);
                    field.SetValue(behaviour, list);
                }
                if (!type.IsArray)
                {
                    while (list.Count < size)
                    {
                        list.Add(null);
                    }
                }
                // Empty entries, including destroyed Unity objects that compare equal to null,
                // become blanks named after the field and index, such as moneyLevel0.
                for (int i = 0; i < list.Count && IsAsset(element); i++)
                {
                    if (list[i] == null || list[i].Equals(null))
                    {
                        list[i] = Blank(field.Name + i, element, behaviour.transform, field.DeclaringType.Name + "." + field.Name);
                    }
                }
            }
            else if (IsAsset(type) && (value == null || value.Equals(null)))
            {
                // A single empty asset field becomes one blank named after the field.
                field.SetValue(behaviour, Blank(field.Name, type, behaviour.transform, field.DeclaringType.Name + "." + field.Name));
            }
        }
    }

    // Unity's own types get blank placeholders; the game's own behaviours are left to the scripts.
    static bool IsAsset(Type type)
    {
        // True for UnityEngine.Object types defined in the same assembly as GameObject. Types
        // defined elsewhere give false, and fields of those types are left empty.
        return typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly;
    }

    // field: "Type.field"; StartInactive names a field plainly or with its type.
    static object Blank(string name, Type type, Transform parent, string field)
    {
        if (type == typeof(AudioClip))
        {
            // Clips and images become bare named assets, with no object in the scene.
            return Clip(name);
        }
        if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D))
        {
            var asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        // A Button gets a full button object. GameObject and transform fields get an empty object.
        // Any other type gets an object carrying that component. All of these are placed under the
        // behaviour's object.
        GameObject go = type == typeof(Button) ? ButtonObject(name, parent)
            : New(name, parent, type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform) ? Type.EmptyTypes : new[] { type });
        // Matched as "Type.field" or as plain "field". "UserNamePanel.closeButton" hides only that
        // panel's close button, while TPrizeScript's closeButton stays active.
        if (StartInactive.Contains(field) || StartInactive.Contains(field.Substring(field.IndexOf('.') + 1)))
        {
            go.SetActive(false);
        }
        if (type == typeof(GameObject))
        {
            return go;
        }
        // Returns what the field's type needs: the object itself, its transform, or the component.
        return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.GetComponent(type);
    }
}
