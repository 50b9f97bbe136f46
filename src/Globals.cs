/*
 * Lazily created singleton, not a MonoBehaviour, holding cross-scene state for the match and
 * opponent. It also loads prefabs through a name cache, keeps PlayerPrefs-backed settings and runs
 * a background thread that polls a web page to track connectivity. Other code must assign canvas
 * before Instantiate is called with default parenting, since clones are parented to it. Scores
 * stored elsewhere as UTF-8 byte arrays go through ConvertStringToBytes and ConvertBytesToString.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using MiniJSON;
using System.Threading;

public class Globals
{
    public delegate void Callback();
    public delegate void StatusCallback(bool success);
    public delegate void TextureCallback(Texture texture);
    public delegate void SpriteCallback(Sprite sprite);    
    public GameObject canvas;
    public GameObject panel;

    #region public Lists
    public List<string> friendsIds = new List<string>();

    #endregion


    #region public variables

    /// <summary>
    /// Invoked on the checker thread, not Unity's main thread, and only when availability changes;
    /// handlers that touch Unity objects must hand the work to the main thread.
    /// </summary>
    public static StatusCallback OnInternetReachabilityChanged = null;

    public int opponentScore;
    public string opponentId = string.Empty;
    public string opponentName = string.Empty;
    public bool isFriends_available_leaderboard = true; 
    public bool isChallengeInitiatingPlayer = false;

    public Dictionary<string, string> friendDetailsFromDeepLink = new Dictionary<string, string>();
    public bool dummyChallenge = false;
    public bool canShowPlayWithFriends;

    /// <summary>
    /// Read from the device identifier when the singleton is first built.
    /// </summary>
    public string playerId = SystemInfo.deviceUniqueIdentifier;
    public string deviceToken = string.Empty;
    public string upshotPushPayLoad = string.Empty;
    public bool isExitpanelCreated = false;
    #endregion

    #region enums

    public enum GameModes
    {
        Skillz,
        Social
    }
    public enum SkillzEvent
    {
        SubmitScreen,
        StartGame
    }
    public enum comingFrom
    {
        SplashScreen,
        MainScreen,
        GamePlay,
        SkillzScreen
    }

    #endregion

    #region private variables

    GameModes e_GameMode = GameModes.Social;
    comingFrom screenName;
    SkillzEvent loadScreenEvent = SkillzEvent.StartGame;
    Dictionary<string, GameObject> prefabsDictionary = new Dictionary<string, GameObject>();
    /// <summary>
    /// Starts true, so the app counts as online until a check fails.
    /// </summary>
    bool isInternetAvailable = true;
    bool runInternetCheckingThread;
    Thread checkingThread;
    RectTransform rt;
    private static Globals mInstance;
    #endregion

    private Globals()
    {
    }

    public static Globals Instance
    {
        get
        {
            // Builds the instance on first access and returns the same one afterwards.
            if (mInstance == null)
            {
                mInstance = new Globals();
            }
            return mInstance;
        }
    }

    #region proprties
    public void CreateDirectory(string dir)
    {
        DirectoryInfo info = new DirectoryInfo(dir);
        // Does nothing when the directory already exists.
        if (!info.Exists)
        {
            info.Create();
        }
    }

    public void DeleteDirectory(string dir)
    {
        // Deletes recursively; a missing directory throws.
        Directory.Delete(dir, true);
    }

    public bool IsInternetAvailable
    {
        get
        {
            return isInternetAvailable;
        }
    }

    /// <summary>
    /// Setting true starts a checker thread unless one is still running. Setting false stops the
    /// loop after its current sleep.
    /// </summary>
    public bool RunInternetCheckingThread
    {
        get
        {
            return runInternetCheckingThread;
        }
        set
        {
            runInternetCheckingThread = value;
            if (runInternetCheckingThread && (checkingThread == null || !checkingThread.IsAlive))
            {
                checkingThread = new Thread(CheckingInternet);
                checkingThread.Start();

            }
        }
    }

    #endregion

    public MessageOnlyAlert ShowMessageOnlyAlert()
    {
        return Instantiate<MessageOnlyAlert>("MessageOnlyAlert");
    }

    /// <summary>
    /// The loading canvas, when requested, is created before the load starts; the single yield lets
    /// the calling coroutine resume on a later frame.
    /// </summary>
    public IEnumerator LoadScene(string name, bool showLoadingScreen = false)
    {
        if (showLoadingScreen)
        {
            Instantiate<RectTransform>("LoadingCanvas");
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        yield return null;
    }

    /// <summary>
    /// Loads Resources/Prefabs/&lt;name&gt; once and caches the prefab by name; every call clones
    /// it. With defaultParenting the clone goes under canvas with its local layout kept, otherwise
    /// it has no parent and the caller places it. Returns the clone's T component, or null if it
    /// has none.
    /// </summary>
    public T Instantiate<T>(string name, bool defaultParenting = true) where T:Component
    {
        GameObject go = null;
        if (prefabsDictionary.ContainsKey(name))
        {
            go = prefabsDictionary[name];
        }
        else
        {
            go = Resources.Load("Prefabs/"+name) as GameObject;
            prefabsDictionary.Add(name, go);
        }

        go = GameObject.Instantiate(go);
        
        if (defaultParenting)
        {
            go.transform.SetParent(canvas.transform, false);
        }
        return go.GetComponent<T>();
    }

    void CheckingInternet()
    {
        // One request then a 10-second sleep, so with the 10-second request timeout a cycle takes
        // from about 10 to 20 seconds. The page counts as reachable only when its first 80
        // characters contain the marker text.
        while (runInternetCheckingThread)
        {
            string html = GetHtmlFromUri("http://www.google.com");
            Debug.Log("*****HTML Text is" + html);

            // Availability flips, and the callback fires, only on a change; repeated successes or
            // failures raise nothing.
            if (!string.IsNullOrEmpty(html) && html.Contains("schema.org/WebPage"))
            {
                if (!isInternetAvailable)
                {
                    isInternetAvailable = true;
                    if (OnInternetReachabilityChanged != null)
                    {
                        OnInternetReachabilityChanged(isInternetAvailable);
                    }
                }
            }
            else
            {
                if (isInternetAvailable)
                {
                    isInternetAvailable = false;
                    if (OnInternetReachabilityChanged != null)
                    {
                        OnInternetReachabilityChanged(isInternetAvailable);
                    }
                }
            }
            Thread.Sleep(10000);
        }
    }

    public void LaunchSkillz()
    {
        
        SkillzCrossPlatform.LaunchSkillz(new SkillController());
    }

    public void LaunchLoadingScreen()
    {
        Debug.Log("Loadingscreen");
         // Kept in rt so DestoryLoadingScreen can remove it; a second launch replaces rt, so only
         // the latest canvas is tracked.
         rt = Instantiate<RectTransform>("BlueLoadingCanvas");
        rt.transform.SetParent(Globals.Instance.canvas.transform);
    }
    public void DestoryLoadingScreen()
    {
        Debug.Log("Destorying");
        if (rt != null)
        {
            GameObject.Destroy(rt.gameObject);
        }
    }

    /// <summary>
    /// Returns Whether or not the $ 
    ///  if $ =>returns True
    ///  if P => returns false
    /// </summary>
    /// <param name="moneyValue"></param>
    /// <returns></returns>
    public bool isDollar(string moneyValue)
    {
        if (string.IsNullOrEmpty(moneyValue))
        {
            return false;
        }
        else
        {
            if (moneyValue.Contains("$"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Drops the first character as the currency prefix and parses the rest with a decimal point,
    /// whatever the device's culture. A value with no prefix would lose its first digit.
    /// Unparsable text throws.
    /// </summary>
    public float MatchValue(string moneyValue)
    {
        if (string.IsNullOrEmpty(moneyValue))
        {
            return 0f;
        }
        else
        {
            string iMoneyValue = moneyValue.Remove(0, 1);
            if (!string.IsNullOrEmpty(iMoneyValue))
            {
                return float.Parse(iMoneyValue, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        return 0f;
    }

    public bool CheckAspectRatio(float ratio)
    {
        // True when the screen is at least as narrow as ratio: 1080 by 1920 gives 0.5625, so a
        // ratio of 0.6 returns true.
        float width = UnityEngine.Screen.width;
        float height = UnityEngine.Screen.height;
        if ((width / height) <= ratio)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private static string GetHtmlFromUri(string resource)
    {
        // Returns at most 80 characters of a response with status 200 to 298; any other status or
        // any exception, including the 10-second timeout, yields an empty string.
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        req.Timeout = 10000;
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                bool is200 = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (is200)
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        char[] cs = new char[80];
                        // ReadBlock reads until 80 chars or the end of the body. Unfilled slots
                        // of a shorter body stay '\0' and are still appended.
                        sr.ReadBlock(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch (System.Exception)
        {
            html = string.Empty;
        }
        return html;
    }

    public void ShowExitPopup(bool goToMainScreen,float timescale = 0f)
    {
        
        // With goToMainScreen false and no popup yet, the ExitGame popup is created on top of the
        // canvas and flagged. With true and no popup yet, a Skillz match is aborted. Once the
        // popup has been created, later calls do nothing.
        if (!goToMainScreen && !isExitpanelCreated)
        {
            RectTransform rect = Instance.Instantiate<RectTransform>("ExitGame", false);
            rect.transform.SetParent(Instance.canvas.transform, false);
            rect.transform.SetAsLastSibling();
            isExitpanelCreated = true;
        }
        else
        {
            if (!isExitpanelCreated)
            {
                if (Instance.GameMode == GameModes.Skillz)
                {
                    SkillzCrossPlatform.AbortMatch();
                }
            }
        }
    }

    public void ShowNoInternetAlert(string heading, string body, Globals.Callback callback = null)
    {
        // The alert is created without a parent; when panel is set it is shown and moved in front
        // of its siblings.
        NoInternetConnection instance = Instance.Instantiate<NoInternetConnection>("NoInternetPanel", false);
        instance.heading.text = heading;
        instance.body.text = body;
        instance.callBack = callback;
        if (panel != null)
        {
            panel.SetActive(true);
            panel.transform.SetAsLastSibling();
        }
    }

    public string GetUTF8String(string myString)
    {
        // Encodes to UTF-8 and decodes back, returning the same text for a well-formed string.
        byte[] utf8String = System.Text.Encoding.UTF8.GetBytes(myString);
        return System.Text.Encoding.UTF8.GetString(utf8String);
    }
    #region properites
    public GameModes GameMode
    {
        get { return e_GameMode; }
        set { e_GameMode = value; }
    }
    public comingFrom nameofScreen
    {
        get { return screenName; }
        set { screenName = value; }
    }

    public SkillzEvent loadImagescreen
    {
        get { return loadScreenEvent; }
        set { loadScreenEvent = value; }
    }

    public string ConvertToString(int value)
    {
        return value.ToString ();
    }
    public byte[] ConvertStringToBytes(string value)
    {
        // Pair used for the byte-encoded scores; a string round-trips through these two unchanged.
        return System.Text.Encoding.UTF8.GetBytes(value);
    }

    public string ConvertBytesToString(byte[] bytes)
    {
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// This is to facilitate username storing wherin when you name yourself once it stores the data
    /// </summary>
    public string userName
    {
        get
        {
            // The first read stores an empty name, so the getter returns an empty string until a
            // name is set.
            if (!PlayerPrefs.HasKey("username"))
            {
                PlayerPrefs.SetString("username", string.Empty);
            }

            return PlayerPrefs.GetString("username");
        }
        set
        {
            // Writes the name to Data as well as PlayerPrefs; the getter reads only PlayerPrefs.
            Data.Instance.userName = value;
            PlayerPrefs.SetString("username", value);
        }
    }

    public int canResetPlayWithFriends
    {
        get
        {
            // Stored as 0 under canResetFriends on first read.
            if (!PlayerPrefs.HasKey("canResetFriends"))
            {
                PlayerPrefs.SetInt("canResetFriends", 0);
            }
            return PlayerPrefs.GetInt("canResetFriends");
        }
        set
        {
            PlayerPrefs.SetInt("canResetFriends", value);
        }
    }
    #endregion
}
