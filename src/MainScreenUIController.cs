/*
 * Runs the main menu: on start it sizes the logo to the screen shape, plays menu music, sends
 * analytics user info, and shows either the friends flow or the info button depending on a global
 * flag. Friend and challenge data are fetched through the server controller, and the
 * pending-challenge count becomes a badge on the friends button. Button handlers open prefab
 * screens under the canvas, launch prize play, or start an Android share intent. Sharing an invite
 * leads into a practice challenge against a numbered dummy friend. The flags inStartgame,
 * inSettings and canShowExit decide what the back key does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine.SceneManagement;

public class MainScreenUIController : MonoBehaviour
{
    #region Serialised Field

    /// <summary>
    /// While true, the back key in Update does nothing here; StartGamePlay sets it.
    /// </summary>
    public bool inStartgame;
    /// <summary>
    /// Set by OnSettingsClick; like inStartgame, it blocks the exit popup on the back key.
    /// </summary>
    public bool inSettings;
    public bool isStartgameSettingsclicked;
    public GameObject startGamelogo;
    public GameObject canvas;
    public GameObject playWithprizes;
    public GameObject playWithfriends;
    public GameObject leaderBoardButton;
    public GameObject InfoButton;
    public GameObject settingsButton;
    public Text playWithfriendsText;
    public GameObject panel;
    public bool canShowExit;
    public AudioClip menuMusic;
    public AudioClip playforPrizemusic;
    public AudioClip playwithfriendmusic;
    public AudioClip challengeFriendsclip;
    public GameObject logo;
    public AudioClip friendsviewSound;
    public GameObject chooseGameplayCanvas;
    #endregion
    #region Public Fields
    [HideInInspector]
    public bool isGetChallengesInProgress;
    #endregion
    #region Private Fields
    /// <summary>
    /// Holds the most recent message alert, so ShareCompletionHandler can rewrite its text and
    /// destroy time.
    /// </summary>
    private MessageOnlyAlert script;
    private Notification_Controller notificationView;
    public Notification_Count notificationText;
    #endregion
    #region Notification Method

    private static MainScreenUIController mInstance;
    static Action<bool, List<Friend>> dt;
    /// <summary>
    /// Lazily looks up the scene object named "MainScreenUIController" on first use; if no object
    /// with that name exists, Find returns null and the GetComponent call throws.
    /// </summary>
    public static MainScreenUIController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = GameObject.Find("MainScreenUIController").GetComponent<MainScreenUIController>();
            }
            return mInstance;
        }
    }
    #endregion
    #region Main Canvas logo Size When change the Aspect Ratio

    void Start()
    {
        // Floats avoid integer division: 1080x1920 gives 0.5625, below 0.6, so tall screens get
        // the 1000-unit logo at y 700, while 1536x2048 gives 0.75 and gets 700 units at y 500.
        float width = Screen.width;
        float height = Screen.height;
        if (width / height < 0.6f)
        {
            logo.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);
            logo.transform.localPosition = new Vector3(0, 700, 0);
        }
        else
        {
            logo.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 700);
            logo.transform.localPosition = new Vector3(0, 500, 0);
        }
        // previousClip is recorded alongside playback, so the sound manager knows which track is
        // current.
        Sound_Manager.Instance.previousClip = menuMusic;
        Sound_Manager.Instance.PlaySound(menuMusic, true);
        // Analytics user info is sent only when the menu is reached from the splash screen, not on
        // returning from play.
        if (Globals.Instance.nameofScreen == Globals.comingFrom.SplashScreen)
        {
            InitializeStartValues();
        }
        canShowExit = true;
        // These must be stored before IntializeFriendsValues and StartGamePlay, which parent new
        // panels to Globals.Instance.canvas.
        Globals.Instance.canvas = canvas;
        Globals.Instance.panel = panel;
        // With friends enabled, prize play moves up to y -100 to make room for the friends button;
        // without them it sits at -300 and the info button replaces the leaderboard.
        if (Globals.Instance.canShowPlayWithFriends)
        {
            playWithfriends.SetActive(true);
            playWithprizes.transform.localPosition = new Vector3(0, -100, 0);
            leaderBoardButton.SetActive(true);
            InfoButton.SetActive(false);
            IntializeFriendsValues();
        }
        else
        {
            playWithfriends.SetActive(false);
            playWithprizes.transform.localPosition = new Vector3(0, -300, 0);
            leaderBoardButton.SetActive(false);
            InfoButton.SetActive(true);
        }
        if (Globals.Instance.loadImagescreen == Globals.SkillzEvent.SubmitScreen)
        {
            Globals.Instance.LaunchLoadingScreen();
        }
    }

    /// <summary>
    /// Packs name, player id, device token and the friends flag into a string dictionary,
    /// serializes it to JSON, and sends it as analytics user info.
    /// </summary>
    private void InitializeStartValues()   //Analytics
    {
        PelsaTec.createPageViewEvent("Home", string.Empty);
        PelsaTec.ShowActivity(PelsaTec.ActivityType.Any, "Home");
        Dictionary<string, string> Values = new Dictionary<string, string>();
        Values.Add(USUserInfoConstants._userName, Data.Instance.userName);
        Values.Add("PlayerID", Globals.Instance.playerId);
        Values.Add(USUserInfoConstants._token, Globals.Instance.deviceToken);
        Values.Add("showFriendsButton", Globals.Instance.canShowPlayWithFriends.ToString());
        string bkInfo = MiniJSON.Json.Serialize(Values);
        PelsaTec.SetUserInfo(bkInfo);
    }

    private void IntializeFriendsValues()
    {
        // The same button starts the tutorial until it is done, so its label and maximum font size
        // switch with the tutorial flag.
        if (!Data.Instance.canShowTutorial)
        {
            playWithfriendsText.text = "PLAY WITH FRIENDS";
            playWithfriendsText.resizeTextMaxSize = 125;
        }
        else
        {
            playWithfriendsText.text = "PLAY TUTORIAL";
            playWithfriendsText.resizeTextMaxSize = 140;
        }
        // The name entry panel is placed last under the canvas, so it draws over the menu.
        if (Data.Instance.isFirstlaunch || string.IsNullOrEmpty(Data.Instance.userName))
        {
            RectTransform nameScreen = Globals.Instance.Instantiate<RectTransform>("EnterNamePanel", false);
            nameScreen.transform.SetParent(Globals.Instance.canvas.transform, false);
            nameScreen.transform.SetAsLastSibling();
        }
        // A pending deep-link friend is registered only when exactly two entries are present and
        // the player already has a name; the entries are read under the keys "udid" and "name", so
        // a missing key would throw.
        if (Globals.Instance.friendDetailsFromDeepLink.Count == 2 && !string.IsNullOrEmpty(Data.Instance.userName))
        {
            ServerController.Instance.SetFriendForId(Globals.Instance.friendDetailsFromDeepLink["udid"], Globals.Instance.friendDetailsFromDeepLink["name"]);
        }
        // Data is refetched only when returning from gameplay or the prize screen; other entries
        // show the badge from whatever challenge data is already cached.
        if (Globals.Instance.nameofScreen == Globals.comingFrom.GamePlay || Globals.Instance.nameofScreen == Globals.comingFrom.SkillzScreen)
            RefreshFriendsAndChallenges();
        ShowingChallengeNotifications();
    }

    /// <summary>
    /// Gets Player Friends and Realted challenges 
    /// </summary>
    public void RefreshFriendsAndChallenges()
    {
        // The in-progress flag keeps repeated calls from stacking challenge requests, while the
        // friends request is sent on every call.
        if (!ServerController.Instance.isGetChallengesInProgress)
        {
            ServerController.Instance.isGetChallengesInProgress = true;
            ServerController.Instance.GetPlayerChallenges();
        }
        ServerController.Instance.GetPlayerFriends();
    }

    /// <summary>
    /// Gets the player's friends and stores them in the friends list
    /// </summary>
    void GetPlayerFriends()
    {
        // The friends list is replaced only on success, so a failed request keeps the previous
        // list.
        Action<bool, List<Friend>> callback = (bool success, List<Friend> friends) =>
        {
            if (success)
            {
                ChallengeController.Instance.friendsList.Clear();
                for (int i = 0; i < friends.Count; i++)
                {
                    ChallengeController.Instance.friendsList.Add(friends[i]);
                }
            }
        };
        ServerController.Instance.GetFriends(callback, Globals.Instance.playerId);
    }

    /// <summary>
    /// Gets the player's live challenges and refreshes the notifications
    /// </summary>
    void GetPlayerChallenges()
    {
        // The stored challenges are replaced and refined only when the request succeeds with at
        // least one item; an empty or failed result keeps the old ones.
        Action<bool, List<ServerController.ServerChallengeData>> callback = (bool success, List<ServerController.ServerChallengeData> data) =>
        {
            if (success && data.Count > 0)
            {
                ServerController.Instance.serverChallenges.Clear();
                for (int i = 0; i < data.Count; i++)
                {
                    ServerController.Instance.serverChallenges.Add(data[i]);
                }
                ServerController.Instance.RefineChallengeData();
            }

            // These steps run whatever the result: the old notification scroll view is removed,
            // the badge is redrawn and the in-progress flag is cleared.
            if (notificationView != null)
            {
                Destroy(notificationView.notificationScrollview);
            }
            ShowingChallengeNotifications();
            isGetChallengesInProgress = false;
        };
        ServerController.Instance.GetChallenges(callback, Globals.Instance.playerId, ServerController.ChallengeType.LIVE);
    }

    /// <summary>
    /// Showings the custom notifications.
    /// </summary>
    public void ShowingChallengeNotifications()
    {
        // The count and badge work runs inside a coroutine, so it needs this component to be
        // active.
        StartCoroutine(ShowChallengeNotifications());
    }

    #endregion Notification
    #region OnClick

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!inSettings && !inStartgame)
            {
                // Back key shows the exit popup outside settings, the start menu (it handles its
                // own back key) and tutorial; the argument is !canShowExit.
                if(!Data.Instance.canShowTutorial) Globals.Instance.ShowExitPopup(!canShowExit);
            }
        }
    }
    /// <summary>
    /// Shows the pending challenge count on the friends button
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowChallengeNotifications()
    {

        // The count ends up equal to response.Count; for example, three responses give a badge
        // reading "3".
        bool isViewSpanned = false;
        notificationView = null;
        ChallengeController.Instance.notificationCount = 0;
        if (ChallengeController.Instance.response.Count > 0)
        {
            for (int i = 0; i < ChallengeController.Instance.response.Count; i++)
            {
                ChallengeController.Instance.notificationCount++;
            }
        }
        else
        {
            ChallengeController.Instance.notificationCount = 0;
        }
        // A count above zero adds a badge under the friends button; a zero count destroys the
        // badge held in notificationText, if there is one.
        if (ChallengeController.Instance.notificationCount > 0)
        {
            notificationText = Globals.Instance.Instantiate<Notification_Count>("NotificationImage", false);
            notificationText.transform.SetParent(playWithfriends.transform, false);
            notificationText.notificationCounttext.text = ChallengeController.Instance.notificationCount.ToString();
        }
        else if (notificationText != null)
        {
            Destroy(notificationText.gameObject);
        }
        // The count is also reported to analytics as JSON of the form {"ChallengeCount": n}.
        Dictionary<string, int> bk_userInfo = new Dictionary<string, int>();
        bk_userInfo.Add("ChallengeCount", ChallengeController.Instance.notificationCount);
        string userInfo = MiniJSON.Json.Serialize(bk_userInfo);
        PelsaTec.SetUserInfo(userInfo);
        // All the work above is done synchronously before this single-frame yield.
        yield return null;   
    }

    /// <summary>
    /// Launches prize play at once, then logs a PlayMode event with Type "Prizes".
    /// </summary>
    public void LoadGameWithMoney()
    {
        Globals.Instance.LaunchSkillz();
        Dictionary<string, string> Values = new Dictionary<string, string>();
        Values.Add("Type", "Prizes");
        string bkEventProperties = MiniJSON.Json.Serialize(Values);
        PelsaTec.CreateEvent(bkEventProperties, "PlayMode", false);
    }

    /// <summary>
    /// Launches Skillz View
    /// </summary>
    /// <param name="success"></param>
    /// <param name="go"></param>
    private void LoadingSkillzCallBack(bool success, GameObject go)
    {
        if (success)
        {
            Globals.Instance.LaunchSkillz();
            Dictionary<string, string> Values = new Dictionary<string, string>();
            Values.Add("Type", "Prizes");
            string bkEventProperties = MiniJSON.Json.Serialize(Values);
            PelsaTec.CreateEvent(bkEventProperties, "PlayMode", false);
        }
        else
        {
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("There was an issue with server! Try again.");
            script.SetSize(new Vector2(1024, 640));
            script.SetDestroyTime(2f);
        }
        Destroy(go);
    }

    /// <summary>
    /// Plays the tap sound and logs a PlayMode event with Type "Friends" before choosing a route in
    /// StartingGamePlay.
    /// </summary>
    public void PlayWithFriends()
    {
        SoundSFXManager.Instance.PlaySfx("music_tap_playwithfriends", false);
        Dictionary<string, string> Values = new Dictionary<string, string>();
        Values.Add("Type", "Friends");
        string bkEventProperties = MiniJSON.Json.Serialize(Values);
        PelsaTec.CreateEvent(bkEventProperties, "PlayMode", false);
        StartingGamePlay();
    }

    /// <summary>
    /// Returns true when at least one friend is loaded.
    /// </summary>
    bool checkWaitingData()
    {
        if (!(ChallengeController.Instance.friendsList.Count <= 0))
        {
            return true;
        }
        else
        {
            return false;

        }
    }


    void StartingGamePlay()
    {
        // Tutorial players go straight to the start screen; others first need every question
        // available, and when questions are missing the loading panel appears and LoadingCallBack
        // continues the flow.
        if (!Data.Instance.canShowTutorial)
        {
            if (ClueManager.Instance.CheckIfAllQuestionsAvailable())
            {
                OnLoadingQuestions();
            }
            else
            {
                panel.SetActive(true);
                StartCoroutine(ClueManager.Instance.LoadLoadingImage(LoadingCallBack, false));
            }
        }
        else
        {
            StartGamePlay();
        }
    }

    void OnLoadingQuestions()
    {
        // With no friends the player is sent to the invite share; otherwise to the challenge
        // screen.
        if (ChallengeController.Instance.friendsList.Count < 1)
        {
            ShowInviteScreen();
        }
        else
        {
            GoToChallengeScreen();
        }
    }

    private void LoadingCallBack(bool success, GameObject go)
    {
        if (success)
        {
            OnLoadingQuestions();
        }
        else
        {
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("There was an issue with server! Try again.");
            script.SetSize(new Vector2(1024, 640));
            script.SetDestroyTime(2f);
        }

        // go is checked for null before it is destroyed.
        if (go != null)
        {
            Destroy(go);
        }
    }

    private void GoToChallengeScreen()
    {
        RectTransform Challengescreen = Globals.Instance.Instantiate<RectTransform>("Challenge_Friends", false);
        Challengescreen.transform.SetParent(canvas.transform, false);
        // Clearing canShowExit means later back-key presses pass true to ShowExitPopup.
        canShowExit = false;

    }

    /// <summary>
    /// Counts friends whose playerId is not in waitingAndresponedIds; for example, five friends
    /// with two of their ids listed gives 3.
    /// </summary>
    private int GetChallengeableFriendsCount()
    {
        int count = 0;
        for (int i = 0; i < ChallengeController.Instance.friendsList.Count; i++)
        {
            if (ChallengeController.Instance.waitingAndresponedIds.Contains(ChallengeController.Instance.friendsList[i].playerId))
            {
                // Do Nothing
            }
            else
            {
                count++;
            }
        }
        return count;
    }

    public void OnLeaderBoardClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        PelsaTec.ShowActivity(PelsaTec.ActivityType.Any, "leaderboard_button");
        // When the leaderboard is unavailable, an alert explains why: no friends yet, or otherwise
        // a "Please Wait" message.
        if (Globals.Instance.isFriends_available_leaderboard == true)
        {
            RectTransform leaderBoard = Globals.Instance.Instantiate<RectTransform>("LeaderBoard", false);
            leaderBoard.transform.SetParent(canvas.transform, false);
        }
        else if ((ChallengeController.Instance.friendsList.Count < 1))
        {
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("Challenge your friends and see how you rank against them");
            script.SetSize(new Vector2(1024, 640));
            script.SetDestroyTime(2f);
        }
        else
        {
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("Please Wait");
            script.SetSize(new Vector2(1024, 640));
            script.SetDestroyTime(2f);
        }

    }

    public void ShowInviteScreen()
    {
        // The user name is escaped with EscapeDataString, so spaces and symbols in it don't break
        // the link's query string; the player id is appended unescaped.
        StartCoroutine(AndroidSharing(true, "Come join me in the new Who Wants to Be a Millionaire game. Challenge friends and play for cash prizes. Tap here to play!\n\nhttp://cdn.studio-games.example/games/wwtbam/en-us/content/prod/index.html?a=" + System.Uri.EscapeDataString(Data.Instance.userName) + "&b=" + Globals.Instance.playerId));
        PelsaTec.CreateEvent(" ", "Invite", false);
    }

    public void OnShareSimpleText(string str)
    {
        // Text-only share: it writes no image and starts no dummy challenge.
        StartCoroutine(AndroidSharing(false, str));
    }

    IEnumerator ShareTextWithImage()
    {
        string path = Application.dataPath + "/Raw/shareLogo.png";
        Instance.ShowLoadingAnimation();
        yield return new WaitForEndOfFrame();
    }

    IEnumerator AndroidSharing(bool isShareimage, string message)
    {
        // Waiting for the end of the frame first lets the current frame finish rendering before
        // the native share sheet opens.
        yield return new WaitForEndOfFrame();
        string path = string.Empty;
        if (isShareimage)
        {
            // The logo is loaded from Resources, encoded to PNG and written to the persistent data
            // path, because the intent needs a file; EncodeToPNG needs a readable texture.
            Texture2D logo = Resources.Load<Texture2D>("Images/shareLogo");
            byte[] bytes = logo.EncodeToPNG();
            path = Application.persistentDataPath + "/MyImage.png";
            File.WriteAllBytes(path, bytes);
        }
        // create the Android share intent
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", isShareimage ? "image/*" : "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Millionaire");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Millionaire ");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");

        if (isShareimage)
        {
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
            var uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
            bool fileExist = fileObject.Call<bool>("exists");
            Debug.Log("File exist : " + fileExist);
            // The image stream is attached only if the file really exists; otherwise the intent
            // still goes out with text only.
            if (fileExist)
            {
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            }
        }

        // The intent is started from the current Unity activity, and the game mode is switched to
        // Social right after.
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        Globals.Instance.GameMode = Globals.GameModes.Social;

        // For an invite, the dummy challenge begins as soon as the share sheet is launched,
        // without waiting for the share to finish.
        if (isShareimage)
        {
            InitiateDummyChallenge();
        }
    }

    /// <summary>
    /// Return the response of the share class 
    /// </summary>
    /// <param name="result">Result.</param>
    public void ShareCompletionHandler(string result)
    {

        // Only the exact string "YES" counts as success; any other result reloads the Main scene
        // marked as coming from gameplay, so Start refetches friends and challenges.
        if (result == "YES")
        {
            if (script != null)
            {
                script.SetMessage("Successfully invited.");
                script.SetDestroyTime(1f);
            }
            InitiateDummyChallenge();
        }
        else
        {
            if (script != null)
            {
                script.SetMessage("Please invite a friend to play the game.");
                script.SetDestroyTime(2f);
            }
            Globals.Instance.nameofScreen = Globals.comingFrom.GamePlay;
            SceneManager.LoadScene("Main", LoadSceneMode.Single);
        }
    }
    #region ResetButton

    /// <summary>
    /// Turns the tutorial back on if it was off, then loads the GamePlay scene.
    /// </summary>
    public void OnResetButtonClick()
    {
        if (!Data.Instance.canShowTutorial)
        {
            Data.Instance.canShowTutorial = true;
        }
        SceneManager.LoadScene("GamePlay", LoadSceneMode.Single);
    }

    #endregion

    #region  StartScreen OnClick

    public void StartGamePlay()
    {
        // Setting inStartgame before the screen opens stops Update from showing the exit popup
        // while the start screen is up.
        inStartgame = true;
        RectTransform startgameScreen = Globals.Instance.Instantiate<RectTransform>("StartGame", false);
        startgameScreen.transform.SetParent(Globals.Instance.canvas.transform, false);
    }
    public void OnSettingsClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        RectTransform settings = Globals.Instance.Instantiate<RectTransform>("SettingsPanel", false);
        // inSettings blocks the exit popup on the back key while settings are open.
        inSettings = true;
        PelsaTec.CreateEvent(" ", "Settings", false);
        settings.transform.SetParent(canvas.transform, false);
    }

    /// <summary>
    /// Logs the event first, then opens the privacy page in the browser.
    /// </summary>
    public void OnPrivacyButtonClick()
    {
        PelsaTec.CreateEvent(" ", "PrivacyPolicy", false);
        Application.OpenURL("https://www.studio.example/corp/privacy.html");
    }
    /// <summary>
    /// Logs the event first, then opens the terms page in the browser.
    /// </summary>
    public void OnTermofSerivceClick()
    {
        PelsaTec.CreateEvent(" ", "TermsAndConditions", false);
        Application.OpenURL("https://www.studio.example/corp/tos.html");
    }

    #endregion
    #region Initiate ChallengeForTutorial
    public void InitiateDummyChallenge()
    {
        // Marks this player as the initiator of a practice challenge; the counter is read before
        // it is incremented, so with dummyPlayer at 3 the opponent id is "3", the name is "Friend
        // 3", and the counter becomes 4.
        Globals.Instance.GameMode = Globals.GameModes.Social;
        Globals.Instance.isChallengeInitiatingPlayer = true;
        Globals.Instance.dummyChallenge = true;
        Globals.Instance.opponentId = Data.Instance.dummyPlayer.ToString();
        Globals.Instance.opponentName = "Friend " + Data.Instance.dummyPlayer;
        Data.Instance.dummyPlayer++;
        StartGamePlay();
    }
    #endregion

    #region animation
    public void ShowLoadingAnimation()
    {
        // Only shown outside the tutorial.
        if (!Data.Instance.canShowTutorial)
        {
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("Please wait...").StartAnimation();
            script.StopAnimation();
        }
    }
    #endregion
    #region InfoButtn
    /// <summary>
    /// Opens the FAQ page in the browser.
    /// </summary>
    public void OnInfoButtonClick()
    {
        Application.OpenURL("http://cdn.studio-games.example/games/wwtbam/en-us/content/prod/FAQ.html");
    }
    #endregion
    #endregion
}
