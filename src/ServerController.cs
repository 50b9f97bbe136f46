/*
 * Runs the game's startup sequence and all of its server traffic from one persistent
 * MonoBehaviour. Each assignment to ConnectionState runs that state's step, and the coroutine or
 * callback of that step sets the next state. The usual order is game info, content tables of
 * contents, the player record, live challenges, friends, and then Connected, which loads a scene.
 * Failed downloads and failed player loads set ConnectionFailed instead. Player, challenge and
 * friend requests are hand-built JSON POST bodies, each signed with an MD5 of an id, a shared
 * constant and the current epoch-second time. Results land in the shared Data, Globals and
 * ChallengeController singletons and in files under the persistent data path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MiniJSON;
using Sony;
using System.IO;
using System.Text;
using System.Threading;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.Networking;

public class ServerController : MonoBehaviour {

    #region API Parameters Declaration

    /// <summary>
    /// Holds the text of streaming-assets data.json once GetDataForAndroid finishes loading it; it
    /// stays null until then.
    /// </summary>
    private string androidData;

    private const string LAMBDA_INVOC_URL = "https://api.gamebackend.example/prod";
    /// <summary>
    /// GenerateSignature places this constant between the player id and the time, so every request
    /// signature depends on all three values.
    /// </summary>
    private const string LAMBDA_SEC_SIG = "YOUR_SIGNATURE_SECRET";

    private const string getPlayerDataEP = "/Millionaire_GetPlayerData";    // To get player info
    private const string savePlayerDataEP = "/Millionaire_SetPlayerData";   // To saves user info
    private const string getChallengesEP = "/Millionaire_GetChallenges";    // Retrieves live and Archived challenges
    private const string setChallengesEP = "/Millionaire_SetChallenge";     // Add & Deletes current live challenges and also updates archived challenges
    private const string getFriendsEP = "/Millionaire_GetFriends";          // To Get the list of registered facebook Friends
    private const string setFriendsEP = "/Millionaire_SetFriend";           // Adds one facebook friend to the current list up to 15 


    #endregion

    #region Unified Content Constants

    /// <summary>
    /// RefineGameInfo reads two things from this document: the play-with-friends flag and the
    /// comma-separated list of supported client versions.
    /// </summary>
    private const string gameInfoURL = "http://cdn.gamecontent.example/games/wwtbam/en-us/content/prod/public.json";
    /// <summary>
    /// The master table of contents. GettingLatestMasterTOC saves it as "MatserTOC" and compares it
    /// against the saved copy to find grades whose content changed.
    /// </summary>
    private const string masterTOC = "https://cdn.gamecontent.example/games/wwtbam/en-us/content/prod/TOC.json";
    private const string cluesURL = "https://cdn.gamecontent.example/games/wwtbam/en-us/content/prod/G1/Q56731.json";

    /// <summary>
    /// Compared by exact string match with each entry of supportedVersions_Android. With no match,
    /// startup stops at the update prompt.
    /// </summary>
    private const string gameVersion = "1.0";

    #endregion

    /// <summary>
    /// Steps of the startup sequence. Assigning a value through ConnectionState starts its step at
    /// once, so the order comes only from which callback assigns which state next.
    /// </summary>
    public enum ConnectionStates {
        NotConnected,
        DownLoadGameInfo,
        DownLoadContent,
        CheckForPlayerData,
        AddUser,
        LoadPlayerData,
        GetPlayerChallenges,
        GetFriends,
        Connected,
        ConnectionFailed
    };

    /// <summary>
    /// Written only by the ConnectionState setter, so every change of state also runs that state's
    /// work.
    /// </summary>
    [HideInInspector] private ConnectionStates e_ConnectionState = ConnectionStates.NotConnected;

    /// <summary>
    /// GetChallenges sends these to the server as "all", "live" or "archived". ALL is also the
    /// result for any value that is neither LIVE nor ARCHIVED.
    /// </summary>
    public enum ChallengeType
    {
        ALL = 0,
        LIVE,
        ARCHIVED
    }

    /// <summary>
    /// One challenge row as returned by the challenges endpoint. RefineChallengeData sorts these
    /// rows into waiting, result and respond lists.
    /// </summary>
    [Serializable]
    public class ServerChallengeData
    {
        public string p1FacebookId;
        public string p2FacebookId;
        public string p1Name;
        public string p2Name;
        public System.DateTime createdOn;
        public int p1Score;
        public int p2Score;
        public string p1Status;
        public string p2Status;
        public System.DateTime lastUpdatedOn;
        public string initiator;
        public string questionIds;
        public int epochId;
        public int isArchived;

        /// <summary>
        /// The server keys p1Id and p2Id fill p1FacebookId and p2FacebookId. A missing string or
        /// date key makes ToString throw, while Convert.ToInt32 turns a missing number into 0.
        /// DateTime.Parse reads dates with the current culture.
        /// </summary>
        public ServerChallengeData(Hashtable challengeTable)
        {
            p1FacebookId = challengeTable["p1Id"].ToString();
            p2FacebookId = challengeTable["p2Id"].ToString();
            createdOn = System.DateTime.Parse(challengeTable["createdOn"].ToString());
            p1Score = Convert.ToInt32(challengeTable["p1Score"]);
            p2Score = Convert.ToInt32(challengeTable["p2Score"]);
            p1Status = challengeTable["p1Status"].ToString();
            p2Status = challengeTable["p2Status"].ToString();
            p1Name = challengeTable["p1Name"].ToString();
            p2Name = challengeTable["p2Name"].ToString();
            questionIds = challengeTable["questionIds"].ToString();
            epochId = Convert.ToInt32(challengeTable["epochId"]);
            isArchived = Convert.ToInt32(challengeTable["isArchived"]);

            // lastUpdatedOn is the only optional field. If it is absent or cannot be parsed, the
            // exception is swallowed and the field keeps the default DateTime.
            try
            {
                lastUpdatedOn = System.DateTime.Parse(challengeTable["lastUpdatedOn"].ToString());
            }
            catch (System.Exception)
            {
            }
        }
    }

    #region Initial Setup

    /// <summary>
    /// The Unix epoch in UTC. It is the base for cur_time and for the pause and resume timestamps
    /// in OnApplicationPaused.
    /// </summary>
    private System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    /// <summary>
    /// Both paths end in "/", so WriteFile and the readers append a file name directly to them.
    /// </summary>
    private string directoryCDNPath = string.Empty;
    private string directoryPlayerData = string.Empty;
    /// <summary>
    /// Whole seconds since the Unix epoch as a string, with the fraction dropped by the int cast;
    /// for example, 90.7 seconds gives "90". Each read takes the clock again, so a request that
    /// reads it twice gets two separate readings.
    /// </summary>
    private string cur_time
    {
        get
        {
            return ((int)(System.DateTime.UtcNow - epochStart).TotalSeconds).ToString();
        }
    }

    private ServerController() { }

    private static ServerController mInstance;

    /// <summary>
    /// Finds the scene object named "ServerController" on first use and caches its component. If no
    /// such object exists, GameObject.Find returns null and the GetComponent call throws.
    /// </summary>
    public static ServerController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = GameObject.Find("ServerController").GetComponent<ServerController>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Marks this object to survive scene loads, so its coroutines and state keep running after
    /// SplashScreen gives way to Main or GamePlay. Also turns off multi-touch, sets the two storage
    /// folders, raises the internet-checking flag and starts the PelsaTec engine.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Input.multiTouchEnabled = false;
        directoryCDNPath = Application.persistentDataPath + "/Content/";
        directoryPlayerData = Application.persistentDataPath + "/PlayerData/";

        Globals.Instance.RunInternetCheckingThread = true;
        PelsaTec.StartPelsaTecEngine();
        Debug.Log("ServerController");
    }

	// Use this for initialization
	void Start () {

        // Start creates both folders, begins reading data.json, and queues StartingGame, whose
        // two-second wait comes before the first download. It then initialises the Facebook SDK
        // with default arguments.
        Globals.Instance.CreateDirectory(directoryCDNPath);
        Globals.Instance.CreateDirectory(directoryPlayerData);

        StartCoroutine(GetDataForAndroid(Application.streamingAssetsPath + "/data.json"));
        StartCoroutine(StartingGame());

        FB.Init();
    }

    /// <summary>
    /// Only the exact string "YES" turns push on; "yes", an empty string or null all count as off.
    /// The flag goes out through bool.ToString, so the JSON value is "True" or "False".
    /// </summary>
    public void OnReceivingPushPrefernce(string status)
    {
        bool canReceivePush = false;

        if (status == "YES")
        {
            canReceivePush = true;
        }
        else
        {
            canReceivePush = false;
        }
        Dictionary<string, string> userInfoDetails = new Dictionary<string, string>();
        userInfoDetails.Add("PushPreference", canReceivePush.ToString());
        string userInfoData = Json.Serialize(userInfoDetails);

        PelsaTec.SetUserInfo(userInfoData);
    }

    /// <summary>
    /// Stores the raw payload in Globals and passes it unchanged to PelsaTec.
    /// </summary>
    public void OnReceivingPush(string jsonData)
    {
        Globals.Instance.upshotPushPayLoad = jsonData;
        PelsaTec.SendPushPayload(jsonData);
    }

    /// <summary>
    /// Sends the current device token under the USUserInfoConstants._token key. Update calls this
    /// right after asking the Android plugin for a token.
    /// </summary>
    public void UploadDeviceTokenToServer()
    {
        Dictionary<string, string> userInfoDetails = new Dictionary<string, string>();
        userInfoDetails.Add(USUserInfoConstants._token, Globals.Instance.deviceToken);
        string userInfoData = Json.Serialize(userInfoDetails);

        PelsaTec.SetUserInfo(userInfoData);
    }

    private void Update()
    {
        // While no token is known, every frame asks the plugin class for one and uploads whatever
        // comes back. If the plugin keeps returning an empty string, the query and upload repeat
        // each frame.
        if(string.IsNullOrEmpty(Globals.Instance.deviceToken)){
            using(AndroidJavaClass pluginClass = new AndroidJavaClass("com.sonypicturestelevision.millionaireultimatechallenge.push.MyFirebaseInstanceIDService")){
                Globals.Instance.deviceToken = pluginClass.CallStatic<string>("getToken");
            }
            UploadDeviceTokenToServer();
        }

        // With internet available and no exit panel open, time runs at normal speed. Otherwise the
        // alert is raised again every frame until timeScale becomes 0.
        if (Globals.Instance.IsInternetAvailable && !Globals.Instance.isExitpanelCreated)
        {
            Time.timeScale = 1.0f;
        }
        else if(Time.timeScale != 0.0f)
        {
            Globals.Instance.ShowNoInternetAlert("No Internet!", "This game requires a network connection to play. Please connect and try again.", null);
        }
    }

    /// <summary>
    /// Records the friendship in both directions with two SetFriend calls that share one callback.
    /// canUpdateBkevent lets the AcceptFriendRequest event fire only once, on the first successful
    /// reply, even when both replies succeed.
    /// </summary>
    public void SetFriendForId(string udid, string name)
    {
        bool canUpdateBkevent = true;

        Action<bool> senderCallback = (bool success) =>
        {
            if (success && canUpdateBkevent)
            {
                Dictionary<string, object> userInfoDetails = new Dictionary<string, object>();
                userInfoDetails.Add("ChallengerName", name);
                userInfoDetails.Add("ChallengerId", udid);
                userInfoDetails.Add("AccepterId", Data.Instance.playerId);
                userInfoDetails.Add("AccepterName", Data.Instance.userName);
                string userInfoData = Json.Serialize(userInfoDetails);

                PelsaTec.CreateEvent(userInfoData, "AcceptFriendRequest", false);
                canUpdateBkevent = false;
            }
            // Runs on every reply, success or failure: deep-link friend details are cleared only
            // when they hold exactly two entries.
            if (Globals.Instance.friendDetailsFromDeepLink.Count == 2)
            {
                Globals.Instance.friendDetailsFromDeepLink.Clear();
            }
            return;
        };
        // The first call stores the friend under the local player with the URI-unescaped name. The
        // second stores the local player under the friend with the local user name. The event
        // payload above uses name exactly as it was received.
        SetFriend(senderCallback, Globals.Instance.playerId, udid, Uri.UnescapeDataString(name));
        SetFriend(senderCallback, udid, Globals.Instance.playerId, Data.Instance.userName);
    }

    /// <summary>
    /// The two-second delay is the only gap before DownLoadGameInfo starts the chain: game info,
    /// then content, then player data.
    /// </summary>
    IEnumerator StartingGame() {
        yield return new WaitForSeconds(2f);
        ConnectionState = ConnectionStates.DownLoadGameInfo;
    }

    /// <summary>
    /// On regaining reachability the handler removes itself from
    /// Globals.OnInternetReachabilityChanged, so it reacts once per subscription. Losing
    /// reachability does nothing.
    /// </summary>
    void OnInternetReachabilityChanged(bool reachability)
    {
        if (reachability)
        {
            Globals.OnInternetReachabilityChanged -= OnInternetReachabilityChanged;
        }
        else
        {

        }
    }

    /// <summary>
    /// The setter stores the value, then runs that state's step with no check against the current
    /// value, so assigning the same state twice repeats the work. Steps start coroutines whose
    /// callbacks assign the next state later. Example: LoadPlayerData finds the player,
    /// canShowPlayWithFriends is true, and the chain continues GetPlayerChallenges, GetFriends,
    /// Connected.
    /// </summary>
    public ConnectionStates ConnectionState
    {
        get
        {
            return e_ConnectionState;
        }
        set
        {
            e_ConnectionState = value;
            switch (e_ConnectionState)
            {
                case ConnectionStates.NotConnected:
                    break;
                case ConnectionStates.DownLoadGameInfo:
                    GetLatestGameInfo();
                    break;
                case ConnectionStates.DownLoadContent:
                    GetLatestMasterTOC();
                    break;
                case ConnectionStates.CheckForPlayerData:
                    LoadPlayerData();
                    break;
                // Writes Data.Instance to the PlayerData file, reads that file back, parses it and
                // uploads the result. On success the new record is fetched through the normal
                // LoadPlayerData path. On failure the state stays AddUser and nothing further is
                // scheduled.
                case ConnectionStates.AddUser:
                    SaveDataToLocally();
                    Action<bool> callback = (bool success) =>
                    {
                        if (success)
                        {
                            ConnectionState = ConnectionStates.LoadPlayerData;
                        }
                        return;
                    };
                    Data newPlayerData = GetDataFromText(ReadFile(directoryPlayerData + "PlayerData"));
                    SavePlayer(callback, newPlayerData);
                    break;
                case ConnectionStates.LoadPlayerData:
                    LoadPlayerData();
                    break;
                case ConnectionStates.GetPlayerChallenges:
                    GetPlayerChallenges();
                    break;
                case ConnectionStates.GetFriends:
                    GetPlayerFriends();
                    break;
                case ConnectionStates.Connected:
                    // ClueManager.LoadGrades decides whether local content is usable. If it is,
                    // friend leaderboard loading starts and the tutorial flag chooses GamePlay or
                    // Main. If it is not, the state returns to DownLoadContent to fetch the tables
                    // of contents again.
                    bool isDataAvialable = ClueManager.Instance.LoadGrades();
                    if (isDataAvialable)
                    {
                        LoadLeaderBoardData();
                        ClueManager.Instance.setGameParameters();
                        if (Data.Instance.canShowTutorial)
                        {
                            SceneManager.LoadScene("GamePlay");
                        }
                        else
                        {
                            Globals.Instance.nameofScreen = Globals.comingFrom.SplashScreen;
                            SceneManager.LoadScene("Main");
                        }
                    }
                    else
                    {
                        ConnectionState = ConnectionStates.DownLoadContent;
                    }
                    break;
                case ConnectionStates.ConnectionFailed:
                    // OnConnectionFailedError is passed as the alert's callback, and it quits the
                    // application.
                    Globals.Instance.ShowNoInternetAlert("Connection Failed", "The game will close as we are unable to establish contact with the server. Please try again later.", OnConnectionFailedError);
                    break;
            }
        }
    }

    void SetFCallBack(bool s)
    {
    }

    
    #endregion

    #region For Local Operations

    /// <summary>
    /// Serialises the whole Data singleton with JsonUtility into PlayerData. LoadPlayerData later
    /// prefers this file over the server copy when it parses.
    /// </summary>
    public void SaveDataToLocally() {
        string dataAsJson = JsonUtility.ToJson(Data.Instance);
        WriteFile(directoryPlayerData, "PlayerData", null, dataAsJson);
    }

    void OnConnectionFailedError(){
        Application.Quit();
    }

    #endregion

    #region CDN Content

    void GetLatestGameInfo(){
        StartCoroutine(GettingLatestGameInfo());
    }

    /// <summary>
    /// Success needs a completed request with non-empty text. A supported version moves to
    /// DownLoadContent. An unsupported one shows the update alert, and the state machine goes no
    /// further. A failed or empty download sets ConnectionFailed.
    /// </summary>
    IEnumerator GettingLatestGameInfo()
    {
        WWWRequest request = new WWWRequest(new WWW(gameInfoURL), 10f);
        yield return StartCoroutine(request);
        if (request.IsCompleted && !string.IsNullOrEmpty(request.Text))
        {
            
                        if (RefineGameInfo(request.Text))
            {
                ConnectionState = ConnectionStates.DownLoadContent;
            }
            else
            {
                Globals.Instance.ShowNoInternetAlert("Good News!", "There is a new version available. Click OK to Update.", onUpdateButtonClicked);
            }
            
            
        }
        else
        {
            ConnectionState = ConnectionStates.ConnectionFailed;
        }
    }

    /// <summary>
    /// Opens a fixed URL and then quits, so the player cannot continue on this version.
    /// </summary>
    void onUpdateButtonClicked()
    {
		Application.OpenURL("https://itunes.apple.com/us/app/millionaire-tv-cash-prizes/id1318010253?ls=1&mt=8");
        Application.Quit();
    }

    /// <summary>
    /// Also sets canShowPlayWithFriends, which later decides whether player loading goes through
    /// challenges and friends or straight to Connected. Example: "0.9,1.0" splits to ["0.9","1.0"]
    /// and returns true. " 1.0" with a space would not match. A missing list becomes "" through
    /// Convert.ToString, splits to [""], and returns false.
    /// </summary>
    bool RefineGameInfo(string data)
    {
        Hashtable gameInfo = (Hashtable)Sony.MiniJSON.jsonDecode(data);

        Globals.Instance.canShowPlayWithFriends = Convert.ToBoolean(gameInfo["playWirhFriends_Android"]);
        string supportedVersions = Convert.ToString(gameInfo["supportedVersions_Android"]);

        string[] verSet = supportedVersions.Split(',');
        for (int i = 0; i < verSet.Length; i++)
        {
            if (verSet[i] == gameVersion)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When Globals reports no internet, the download is skipped and the state goes straight to
    /// ConnectionFailed.
    /// </summary>
    void GetLatestMasterTOC() {
        if(Globals.Instance.IsInternetAvailable){
			StartCoroutine(GettingLatestMasterTOC());
		}else{
			ConnectionState = ConnectionStates.ConnectionFailed;
		}
    }

    IEnumerator GettingLatestMasterTOC()
    {
        WWWRequest request = new WWWRequest(new WWW(masterTOC), 10f);
        yield return StartCoroutine(request);
        if (request.IsCompleted && !string.IsNullOrEmpty(request.Text))
        {
            // Each grade whose GradeTOC file is missing gets its own download before any
            // comparison of the master TOC.
            CheckForGradeTOC();
            // On first run no master copy exists, so the response is saved as-is with no
            // comparison. Later runs compare it and re-download only the grades whose
            // lastUpdatedOn changed.
            if (File.Exists(directoryCDNPath + "MatserTOC"))
            {
                List<int> gradesToUpdate = CheckForChangesInMasterTOC(request.Text);
                for (int i = 0; i < gradesToUpdate.Count; i++)
                {
                    GetGradeTOC(gradesToUpdate[i]);
                }
            }
            else
            {
                WriteFile(directoryCDNPath, "MatserTOC", request.Bytes, null);
            }

            // The state advances without waiting for the grade downloads started above. Those
            // coroutines keep running, and any of them that fails sets ConnectionFailed later on
            // its own.
            ConnectionState = ConnectionStates.LoadPlayerData;
        }
        else {
            ConnectionState = ConnectionStates.ConnectionFailed;
        }
        request.Reset();
    }

    /// <summary>
    /// Checks the files GradeTOC1 to GradeTOC15 and starts one download per missing file. It
    /// returns true if any download started. Example: if only GradeTOC4 is missing, one request
    /// goes out for grade 4 and the method returns true.
    /// </summary>
    bool CheckForGradeTOC() {
        string localFilePath = directoryCDNPath + "GradeTOC";
        bool downLoadOfGradeTocRequired = false;
        for (int i = 1; i <= 15; i++)
        {
            localFilePath = directoryCDNPath + "GradeTOC";
            localFilePath += i.ToString();
            if (!File.Exists(localFilePath))
            {
                GetGradeTOC(i);
                downLoadOfGradeTocRequired = true;
            }
        }
        return downLoadOfGradeTocRequired;
    }

    /// <summary>
    /// Takes the first value in the saved object's value collection as the grade list and collects
    /// each entry's lastUpdatedOn, skipping entries without one. If the response has a "grades"
    /// key, its first value is walked index by index up to the shorter list, and each differing
    /// time adds that entry's "grade". Example: saved times [A,B,C] against server [A,B2,C,D]
    /// returns only index 1's grade, because index 3 is never compared.
    /// </summary>
    List<int> CheckForChangesInMasterTOC(string responseText) {
        string localFilePath = directoryCDNPath + "MatserTOC";
        List<int> gradesToUpdate = new List<int>();
        List<DateTime> lastUpdatedTimes = new List<DateTime>();

        if (File.Exists(localFilePath))
        {
            StreamReader fileReader = new StreamReader(localFilePath);
            string fileText = fileReader.ReadToEnd();
            fileReader.Close();
            if (!string.IsNullOrEmpty(fileText))
            {
                Hashtable grdsListTable = Sony.MiniJSON.jsonDecode(fileText) as Hashtable;
                if (grdsListTable != null && grdsListTable.Values.Count > 0)
                {
                    ArrayList glist = new ArrayList(grdsListTable.Values);
                    ArrayList gradeWithQuestions = (ArrayList)glist[0];

                    foreach (Hashtable gList in gradeWithQuestions)
                    {
                        if (gList["lastUpdatedOn"] != null)
                        {
                            lastUpdatedTimes.Add(Convert.ToDateTime(gList["lastUpdatedOn"] as string));
                        }
                    }
                }
            }
        }

        Hashtable table = Sony.MiniJSON.jsonDecode(responseText) as Hashtable;
        if (table.Contains("grades"))
        {
            ArrayList dataList = new ArrayList(table.Values);
            ArrayList grdList = (ArrayList)dataList[0];
            for (int i = 0; i < grdList.Count && i < lastUpdatedTimes.Count; ++i)
            {
                Hashtable gt = (Hashtable)grdList[i];
                DateTime serverUpdatedTime = Convert.ToDateTime(gt["lastUpdatedOn"] as string);
                if (lastUpdatedTimes[i] != serverUpdatedTime)
                {
                    gradesToUpdate.Add(Convert.ToInt32(gt["grade"]));
                }
            }
        }

        // Overwrites the saved master copy with this response, so the next launch compares against
        // it.
        WriteFile(directoryCDNPath, "MatserTOC", null, responseText);

        return gradesToUpdate;

    }

    /// <summary>
    /// Offline, the grade download is not attempted and the state becomes ConnectionFailed.
    /// </summary>
    void GetGradeTOC(int grade)
    {
        if (Globals.Instance.IsInternetAvailable)
        {
            StartCoroutine(GettingGradeTOC(grade));
        }
        else {
            ConnectionState = ConnectionStates.ConnectionFailed;
        }
    }

    /// <summary>
    /// The grade number selects the folder in the request path, and the bytes are saved as GradeTOC
    /// followed by that number, for example GradeTOC7. A failed download sets ConnectionFailed.
    /// </summary>
    IEnumerator GettingGradeTOC(int grade)
    {
        string url = "https://cdn.gamecontent.example/games/wwtbam/en-us/content/prod/G" + grade.ToString() + "/TOC.json";
        WWWRequest request = new WWWRequest(new WWW(url), 10f);
        yield return StartCoroutine(request);
        if (request.IsCompleted && !string.IsNullOrEmpty(request.Text))
        {
            WriteFile(directoryCDNPath, "GradeTOC" + grade.ToString(), request.Bytes, null);
        }
        else
        {
            ConnectionState = ConnectionStates.ConnectionFailed;
        }
        request.Reset();
    }

    /// <summary>
    /// Downloads the fixed clues document into the Clues file. A failure sets ConnectionFailed like
    /// the other content downloads.
    /// </summary>
    void GetClues() {
        StartCoroutine(GettingClues());
    }
    IEnumerator GettingClues()
    {
        WWWRequest request = new WWWRequest(new WWW(cluesURL), 10f);
        yield return StartCoroutine(request);
        if (request.IsCompleted && !string.IsNullOrEmpty(request.Text))
        {
            WriteFile(directoryCDNPath, "Clues", request.Bytes, null);
        }
        else
        {
            ConnectionState = ConnectionStates.ConnectionFailed;
        }
    }

    /// <summary>
    /// Pass exactly one of bytes or text. If bytes are null, the text is written; if text is null,
    /// the bytes are written; if both are set, nothing is written. Any IO exception is swallowed,
    /// so callers never learn that a write failed.
    /// </summary>
    void WriteFile(string filePath, string fileName, byte[] fileBytes, string fileText)
    {
        try
        {
            if (fileBytes == null)
            {
                File.WriteAllText(filePath + fileName, fileText);
            }
            else if (fileText == null)
            {
                File.WriteAllBytes(filePath + fileName, fileBytes);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns the whole file, or null when the file does not exist. Callers treat null or empty
    /// text as "no local data".
    /// </summary>
    string ReadFile(string filePath) {
        if (File.Exists(filePath))
        {
            StreamReader grdReader = new StreamReader(filePath);
            string fileText = grdReader.ReadToEnd();
            grdReader.Close();
            return fileText;
        }
        return null;
    }
    #endregion

    #region Live Server Paths - For API Calls

    //Leaderboard
    public void LoadLeaderBoardData()
    {
        // Clears the ready flag, then requests each friend's record. Every callback counts up, and
        // when the count equals the number of friends the flag is set. Only successful,
        // uncorrupted loads add a "userName,playerId" key with that friend's best score. Example:
        // with 3 friends and one not found, there are 3 callbacks, 2 entries, and the flag is set.
        // With no friends, nothing is requested and the flag stays false.
        Globals.Instance.isFriends_available_leaderboard = false;
        int count = 0;
        Action<bool, bool, bool, Data> callback = (
            bool success, bool notFound, bool isCorrupted, Data loadedData) => {
                if(notFound){
                }else if (success && !isCorrupted) {
                    ChallengeController.Instance.FriendBestScores.Add(loadedData.userName + "," + loadedData.playerId, loadedData.playerBestscore);
                } else {
                }
                count++;
                if(count == ChallengeController.Instance.friendsList.Count)
                {
                    Globals.Instance.isFriends_available_leaderboard = true;
                }
                return;
            };

        for (int i = 0; i < ChallengeController.Instance.friendsList.Count; i++)
        {
            LoadPlayerByPlayerId(callback, ChallengeController.Instance.friendsList[i].playerId);
        }
    }

    ///Local Data Load functions

    // Get player info
    void LoadPlayerData()
    {
        // Fetches this player's server record and then picks which copy becomes the session. A
        // parseable local PlayerData file wins: it is uploaded again and applied. Otherwise the
        // server copy is applied. Either way the next state is challenges or Connected, depending
        // on canShowPlayWithFriends.
        Action<bool, bool, bool, Data> callback = (
                bool success, bool notFound, bool isCorrupted, Data loadedData) => {
                    if (success && !isCorrupted) {
                        if(File.Exists(directoryPlayerData + "PlayerData")){
                            string fileText = ReadFile(directoryPlayerData + "PlayerData");
                            if(!string.IsNullOrEmpty(fileText)){
                                Data localData = GetDataFromText(fileText);
                                if(localData != null){
                                    SavePlayer(SavingCallBack, localData);
                                    RefineSession(localData);
                                }else{
                                    RefineSession(loadedData);
                                }
                            }else{
                                RefineSession(loadedData);
                            }
                        }else{
                            RefineSession(loadedData);
                        }
                        if(Globals.Instance.canShowPlayWithFriends)
                        {
                            ConnectionState = ConnectionStates.GetPlayerChallenges;
                        }
                        else
                        {
                            ConnectionState = ConnectionStates.Connected;
                        }
                    } else if(File.Exists(directoryPlayerData + "PlayerData")){
                        string fileText = ReadFile(directoryPlayerData + "PlayerData");
                        Data localData = GetDataFromText(fileText);
                        SavePlayer(SavingCallBack, localData);
                        RefineSession(localData);

                        if (Globals.Instance.canShowPlayWithFriends)
                        {
                            ConnectionState = ConnectionStates.GetPlayerChallenges;
                        }
                        else
                        {
                            ConnectionState = ConnectionStates.Connected;
                        }
                    }
                    else if (notFound)
                    {
                        ConnectionState = ConnectionStates.AddUser;
                    } else {
                        ConnectionState = ConnectionStates.ConnectionFailed;
                    }
                    return;
            };
        LoadPlayerByPlayerId(callback, Globals.Instance.playerId);
    }

    /// <summary>
    /// Decodes the text with MiniJSON, re-encodes it, and overwrites a fresh Data from the result,
    /// so Data keeps its defaults for any missing keys. Returns null when the text does not decode
    /// to a JSON object.
    /// </summary>
    Data GetDataFromText(string data){
        Data deserializedPlayerdata = new Data();
        Hashtable userData = Sony.MiniJSON.jsonDecode(data) as Hashtable;
        if (userData != null)
        {
            string pData = Sony.MiniJSON.jsonEncode(userData);
            JsonUtility.FromJsonOverwrite(pData, deserializedPlayerdata);
            return deserializedPlayerdata;
        }
        return null;
    }

    public void LoadPlayerByPlayerId(Action<bool, bool, bool, Data> callback, string playerId)
    {
        StartCoroutine(LoadPlayerByPlayerIdCoroutine(callback, playerId));
    }

    /// <summary>
    /// Posts {"signature":...,"playerData":{"time":...,"playerid":...}} as ASCII and reports the
    /// outcome as (success, notFound, isCorrupted, data). A network error gives all three flags
    /// false. Any "result" key gives notFound. A record with a playerId gives success. Anything
    /// else gives isCorrupted.
    /// </summary>
    IEnumerator LoadPlayerByPlayerIdCoroutine(Action<bool, bool, bool, Data> callback, string playerId ) {
        
        // These locals shadow the field and property of the same names and compute the same
        // epoch-second string once, so the signature and body share one reading.
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        string cur_time = ((int)(System.DateTime.UtcNow - epochStart).TotalSeconds).ToString();
        
        string playerdata = "{\"time\":\"" + cur_time + "\"," 
                            + "\"playerid\":\"" + playerId + "\"}";

        string body = "{\"signature\":\"" + GenerateSignature(playerId, cur_time) + "\"," 
                        + "\"playerData\":" + playerdata + "}";
        
        byte[] encodedBody = System.Text.Encoding.ASCII.GetBytes(body);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        WWW request = new WWW(LAMBDA_INVOC_URL + getPlayerDataEP, encodedBody, headers);

        yield return request;
        if (!string.IsNullOrEmpty(request.error)) {
            Debug.LogWarning("WWW error... " + request.error);
            callback(false, false, false, null);
            yield break;
        }

        Hashtable response = Sony.MiniJSON.jsonDecode(request.text) as Hashtable;
        Data loadedPlayerData = new Data();
        if (response.ContainsKey("playerData"))
        {
            // The "playerData" value is itself JSON text and is decoded a second time. When it
            // does not decode to an object, loadedPlayerData stays empty and the result is
            // reported as corrupted below.
            Hashtable playerRequestResult = Sony.MiniJSON.jsonDecode(response["playerData"].ToString()) as Hashtable;
            if (playerRequestResult == null)
            {
                // 404 (Not found)
            }
            else if (playerRequestResult.ContainsKey("playerdata"))
            {
                string playerData = Sony.MiniJSON.jsonEncode(playerRequestResult["playerdata"]);
                JsonUtility.FromJsonOverwrite(playerData, loadedPlayerData);
            }
        }
        else if (response.ContainsKey("result"))
        {
            if (response["result"].ToString().Contains("404"))
            {
                Debug.LogWarning("No player record found for ID: " + playerId + ".\nThe record is likely on another environment, or has been deleted.");
            }
            callback(false, true, false, null);
            yield break;
        }

        // A null playerId after the overwrite is what marks the reply as corrupted rather than
        // successful.
        if (loadedPlayerData.playerId != null)
        {
            callback(true, false, false, loadedPlayerData);
            yield break;
        }
        callback(false, false, true, null);
        yield break;
    }

    public void SavePlayer(Action<bool> callback, Data playerData )
    {
        StartCoroutine(SavePlayerCoroutine(callback, playerData));
    }

    /// <summary>
    /// The payload embeds the complete JsonUtility form of playerData and is sent as UTF-8. The
    /// only reply counted as success is the exact text "{}".
    /// </summary>
    IEnumerator SavePlayerCoroutine( Action<bool> callback, Data playerData ) {
        string playerDataAsJson = JsonUtility.ToJson(playerData);
        string playerDataPayload = "{\"time\":\"" + cur_time + "\","
                                    + "\"playerid\":\"" + playerData.playerId + "\","
                                    + "\"playerdata\":" + playerDataAsJson + "}";

        string body = "{\"signature\":\"" + GenerateSignature(playerData.playerId, cur_time) + "\"," 
                        + "\"playerData\":" + playerDataPayload + "}";
        
        byte[] encodedBody = System.Text.Encoding.UTF8.GetBytes(body);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        WWW request = new WWW(LAMBDA_INVOC_URL + savePlayerDataEP, encodedBody, headers);

        yield return request;
        if (!string.IsNullOrEmpty(request.error)) {
            callback(false);
            yield break;
        } else {
            if (request.text == "{}")
            {
                callback(true);
                yield break;
            }
        }
        callback(false);
        yield break;
    }

    /// <summary>
    /// Lowercase hex of the MD5 of UTF-8(playerid + constant + time), 32 characters long.
    /// BitConverter gives "AB-0C-…", and the hyphens are removed before lowercasing, so bytes
    /// {0xAB,0x0C} become "ab0c".
    /// </summary>
    string GenerateSignature(string playerid, string time) {
        string inputString = playerid + LAMBDA_SEC_SIG + time;

        byte[] encodedPassword = new UTF8Encoding().GetBytes(inputString);
        byte[] hash = new MD5CryptoServiceProvider().ComputeHash(encodedPassword);

        string md5Hash = BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
        return md5Hash;
    }

    /// <summary>
    /// GetPlayerChallenges replaces this list whole on each successful fetch, and
    /// RefineChallengeData reads it.
    /// </summary>
    [HideInInspector]
    public List<ServerChallengeData> serverChallenges = new List<ServerChallengeData>();
    public void GetPlayerChallenges() {

        // On success the list is replaced and re-sorted. On failure the old list stays as it was.
        Action<bool, List<ServerChallengeData>> callback = (bool success, List<ServerChallengeData> data) =>
        {
            if (success)
            {
                Instance.serverChallenges.Clear();
                for (int i = 0; i < data.Count; i++)
                {
                    Instance.serverChallenges.Add(data[i]);
                }
                RefineChallengeData();
            }
            // Even when the fetch fails, the splash-screen flow still moves on to GetFriends; on
            // the Main screen the notifications are refreshed instead.
            if(SceneManager.GetActiveScene().name == "SplashScreen"){
                ConnectionState = ConnectionStates.GetFriends;
            }else if(SceneManager.GetActiveScene().name == "Main")
            {
                MainScreenUIController.Instance.ShowingChallengeNotifications();
            }
            isGetChallengesInProgress = false;
            return;
        };

        GetChallenges(callback, Globals.Instance.playerId, ChallengeType.LIVE);
    }

    /// <summary>
    /// The status comes from GetStatus(playerScore, opponentScore), with the local player's score
    /// first.
    /// </summary>
    void AddResultDetails(string opponentName, string p2Id, string p1Id, int opponentScore, int playerScore, int epochID)
    {
        Result_Details resultDetails = new Result_Details();
        resultDetails.opponentName = opponentName;
        resultDetails.p2Id = p2Id;
        resultDetails.p1Id = p1Id;
        resultDetails.opponentScore = opponentScore;
        resultDetails.playerScore = playerScore;
        resultDetails.status = GetStatus(playerScore, opponentScore);
        resultDetails.epochID = epochID;
        ChallengeController.Instance.result.Add(resultDetails);
    }

    /// <summary>
    /// Records a challenge the local player sent that still awaits the opponent.
    /// </summary>
    void AddWaitingDetails(string name, string id, int epochID)
    {
        Waiting_Details waitingDetails = new Waiting_Details();
        waitingDetails.name = name;
        waitingDetails.udid = id;
        waitingDetails.epochID = epochID;
        ChallengeController.Instance.waiting.Add(waitingDetails);
    }

    /// <summary>
    /// Records a challenge the local player still has to answer, keeping the question ids and the
    /// challenger's score.
    /// </summary>
    void AddRespondDetails(string name, string status, string p1Id, string p2Id, int score, string questionIds, int epochID)
    {
        Respond_Details respondDetails = new Respond_Details();
        respondDetails.name = name;
        respondDetails.userStatus = status;
        respondDetails.p1Id = p1Id;
        respondDetails.p2Id = p2Id;
        respondDetails.score = score;
        respondDetails.questionIds = questionIds;
        respondDetails.epochID = epochID;
        ChallengeController.Instance.response.Add(respondDetails);
    }

    /// <summary>
    /// Rebuilds the three ChallengeController lists from serverChallenges. Expired challenges are
    /// also sent back to the server as a "LOST" score of 0 and then archived, and their replies are
    /// ignored. The age is DateTime.Now minus createdOn in whole seconds, compared with
    /// GameConstants.TWO_DAYS.
    /// </summary>
    public void RefineChallengeData()
    {
        ChallengeController.Instance.response.Clear();
        ChallengeController.Instance.waiting.Clear();
        ChallengeController.Instance.result.Clear();
        for (int i = 0; i < serverChallenges.Count; i++)
        {
            ServerChallengeData data = serverChallenges[i];
            // A challenge the local player sent with no reply yet. It becomes a result once older
            // than TWO_DAYS; at exactly TWO_DAYS it stays waiting, because the test is strictly
            // greater.
            if (data.p1FacebookId == Globals.Instance.playerId && string.IsNullOrEmpty(data.p2Status))
            {
                // For waiting data
                int seconds = (int)(DateTime.Now - data.createdOn).TotalSeconds;
                if (seconds > GameConstants.TWO_DAYS)
                {
                    AddResultDetails(data.p2Name, data.p2FacebookId, data.p1FacebookId, data.p2Score, data.p1Score, data.epochId);
                    SetChallenge(OnScoreSubmit, false, data.p1FacebookId, data.p2FacebookId, data.p1Name, data.p2Name, "LOST", 0, "", data.epochId);
                    ArchiveChallenge(DeleteCallback, true, data.p1FacebookId, data.p2FacebookId, data.epochId);
                }
                else
                {
                    AddWaitingDetails(data.p2Name, data.p2FacebookId, data.epochId);
                }
            }
            else if (getCondition(data))
            {
                // For result data
                AddResultDetails(data.p1FacebookId == Globals.Instance.playerId ? data.p2Name : data.p1Name, data.p2FacebookId, data.p1FacebookId, data.p2Score, data.p1Score, data.epochId);
            }
            else
            {
                // For respond data
                if (data.p2FacebookId == Globals.Instance.playerId && string.IsNullOrEmpty(data.p2Status))
                {
                    int seconds = (int)(DateTime.Now - data.createdOn).TotalSeconds;
                    if (seconds < GameConstants.TWO_DAYS)
                    {
                        AddRespondDetails(data.p1Name, data.p2Status, data.p1FacebookId, data.p2FacebookId, data.p1Score, data.questionIds, data.epochId);
                    }
                    else
                    {
                        // The expired challenge is submitted as p2 with a "LOST" status and a
                        // score of 0, then archived. It is also stored locally as a ChallengeData
                        // with the local player's score at 0.
                        SetChallenge(OnScoreSubmit, false, data.p1FacebookId, data.p2FacebookId, data.p1Name, Data.Instance.userName, "LOST", 0, "", data.epochId);
                        ArchiveChallenge(DeleteCallback, true, data.p1FacebookId, data.p2FacebookId, data.epochId);
                        ChallengeData challenge = new ChallengeData();
                        challenge.p1ChallengeScores = data.p1Score;
                        challenge.p2ChallengeScores = 0;
                        challenge.opponentNames = data.p1Name;
                        challenge.p1Id = data.p1FacebookId;
                        challenge.p2Id = Globals.Instance.playerId;
                        Data.Instance.challengeData.Add(challenge);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty handlers passed to SetChallenge and ArchiveChallenge from RefineChallengeData, so the
    /// outcome of those requests is dropped.
    /// </summary>
    void DeleteCallback(bool success, int epochID)
    {
    }

    void OnScoreSubmit(bool success, int epcohID)
    {
    }

    void OnScoreSubmitP1()
    {
    }
    void SetScores(ServerChallengeData serverChallenge)
    {
        int p1Score = 0;
        int p2Score = 0;
        if (serverChallenge.p1FacebookId == Globals.Instance.playerId)
        {
            p1Score = serverChallenge.p1Score;
            p2Score = serverChallenge.p2Score;
        }
        else
        {
            p1Score = serverChallenge.p2Score;
            p2Score = serverChallenge.p1Score;
        }
    }

    /// <summary>
    /// Decides whether a row is a finished result. If the local player is p1, p1Status must be
    /// "Waiting" and p2Status non-empty. Otherwise p1Status must be non-empty and not "Waiting",
    /// and p2Status must be non-empty.
    /// </summary>
    bool getCondition(ServerChallengeData data)
    {
        if (data.p1FacebookId == Globals.Instance.playerId)
        {
            if (!string.IsNullOrEmpty(data.p1Status) && data.p1Status == "Waiting" && !string.IsNullOrEmpty(data.p2Status))
            {
                return true;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(data.p1Status) && data.p1Status != "Waiting" && !string.IsNullOrEmpty(data.p2Status))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first score is compared against the second: 7 against 5 gives "WON", 5 against 7 gives
    /// "LOST", and equal scores give "TIE".
    /// </summary>
    string GetStatus(int p1Score, int p2Score)
    {
        if (p1Score > p2Score)
        {
            return "WON";
        }
        else if (p1Score < p2Score)
        {
            return "LOST";
        }
        else
        {
            return "TIE";
        }
    }

    public void GetChallenges(Action<bool, List<ServerChallengeData>> callback, string facebookId, ChallengeType challengeType) {
        string challengeParam = "all";
        if (challengeType == ChallengeType.ARCHIVED)
        {
            challengeParam = "archived";
        }
        else if (challengeType == ChallengeType.LIVE)
        {
            challengeParam = "live";
        }
        StartCoroutine(GetChallengesCoroutine( callback, facebookId, challengeParam ));
    }

    /// <summary>
    /// The body carries the signature, time, player id and type, sent as ASCII. Only "result" equal
    /// to "OK" together with a "challenges" array counts as success. Each array element becomes a
    /// ServerChallengeData, which throws on a missing required key.
    /// </summary>
    IEnumerator GetChallengesCoroutine( Action<bool, List<ServerChallengeData>> callback, string playerId, string challengeType) {
        string body = "{\"signature\":\"" + GenerateSignature(playerId, cur_time) + "\"," 
                        + "\"time\":\"" + cur_time + "\"," 
                        + "\"playerid\":\"" + playerId + "\"," 
                        + "\"ofType\":\"" + challengeType + "\"}";
        
        byte[] encodedBody = System.Text.Encoding.ASCII.GetBytes( body  );
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        WWW request = new WWW(LAMBDA_INVOC_URL + getChallengesEP, encodedBody, headers);

        yield return request;
        if (!string.IsNullOrEmpty(request.error)) {
            Debug.LogError("GetChallenges error...\n" + request.error);
            callback(false, null);
            yield break;
        } else {
            Hashtable ht = Sony.MiniJSON.jsonDecode(request.text) as Hashtable;
            if (ht.ContainsKey("result"))
            {
                if (ht["result"].ToString() == "OK" && ht.ContainsKey("challenges"))
                {
                    List<ServerChallengeData> challengeDataList = new List<ServerChallengeData>();
                    ArrayList arrayChallenges = ht["challenges"] as ArrayList;
                    for (int i = 0; i < arrayChallenges.Count; i++)
                    {
                        ServerChallengeData challengeData = new ServerChallengeData(arrayChallenges[i] as Hashtable);
                        challengeDataList.Add(challengeData);
                    }
                    callback(true, challengeDataList);
                    yield break;
                }
                callback(false, null);
            }
            else
            {
                Debug.LogError("GetChallenges Unsuccessful\n" + request.text);
                callback(false, null);
                yield break;
            }
        }
    }

    /// <summary>
    /// Sends a new challenge as the initiating player with status "Waiting", a score of 100, empty
    /// question ids and epoch 0. The reply is ignored.
    /// </summary>
    public void ChallengePlayer()
    {
        Action<bool, int> callback = (bool success, int epoch) =>
        {
            return;
        };
        SetChallenge(callback, true, Globals.Instance.playerId, "00000000-0000-0000-0000-000000000000", Data.Instance.userName, Globals.Instance.opponentName, "Waiting", 100, "", 0);
    }
    public void SetChallenge(
        Action<bool, int> callback, bool isInitiatingPlayer, string p1Id, string p2Id, string p1Name,
        string p2Name, string status, int score, string questionIds, int epochId
    )
    {
        StartCoroutine(SetChallengeCoroutine(callback, isInitiatingPlayer, p1Id, p2Id, p1Name, p2Name, status, score, questionIds, epochId));
    }
    /// <summary>
    /// The names go through jsonEncode, so their quotes are escaped and a null name becomes "". The
    /// other values are placed in the body as they are, and score and epochId are sent as strings.
    /// The signature always uses p1Id, even when "iam" is "p2". On "OK", the epochId from the reply
    /// is passed to the callback, or 0 when it is missing.
    /// </summary>
    IEnumerator SetChallengeCoroutine(
        Action<bool, int> callback, bool isInitiatingPlayer, string p1Id, string p2Id, string p1Name, 
        string p2Name, string status, int score, string questionIds, int epochId)
    {
        string body = "{\"signature\":\"" + GenerateSignature(p1Id, cur_time) + "\"," 
                        + "\"time\":\"" + cur_time + "\"," 
                        + "\"iam\":\"" + (isInitiatingPlayer ? "p1" : "p2") + "\"," 
                        + "\"p1Id\":\"" + p1Id + "\"," 
                        + "\"p2Id\":\"" + p2Id + "\"," 
                        + "\"p1Name\":" + Sony.MiniJSON.jsonEncode(p1Name ?? "") + "," 
                        + "\"p2Name\":" + Sony.MiniJSON.jsonEncode(p2Name ?? "") + "," 
                        + "\"status\":\"" + status + "\"," 
                        + "\"score\":\"" + score.ToString() + "\"," 
                        + "\"questionIds\":\"" + questionIds + "\"," 
                        + "\"epochId\":\"" + epochId.ToString() + "\"}";

        byte[] encodedBody = System.Text.Encoding.UTF8.GetBytes( body  );
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");


        WWW request = new WWW(LAMBDA_INVOC_URL + setChallengesEP, encodedBody, headers);

        yield return request;
        if (!string.IsNullOrEmpty(request.error)) {
            Debug.LogError("SetChallenges error...\n" + request.error);
            callback(false, 0);
            yield break;
        } else {
            Hashtable ht = Sony.MiniJSON.jsonDecode(request.text) as Hashtable;
            if (ht.ContainsKey("result"))
            {
                if (ht["result"].ToString() == "OK")
                {
                    callback(true, Convert.ToInt32(ht["epochId"]));
                    yield break;
                }
                callback(false, 0);
            }else{
                Debug.LogError("SetChallenges Unsuccessful\n" + request.text);
                callback(false, 0);
                yield break;
            }
                
        }
    }

    /// <summary>
    /// Posts to the same set-challenge endpoint with a score of "0", a fixed status value and no
    /// epochId. The callback is true only for a reply whose "result" is "OK".
    /// </summary>
    public void DeleteChallenge(
        Action<bool> callback, bool isInitiatingPlayer, string p1Id, string p2Id
    )
    {
        StartCoroutine(DeleteChallengeCoroutine(callback, isInitiatingPlayer, p1Id, p2Id));
    }
    IEnumerator DeleteChallengeCoroutine(
        Action<bool> callback, bool isInitiatingPlayer, string p1Id, string p2Id
    )
    {
        string body = "{\"signature\":\"" + GenerateSignature(p1Id, cur_time) + "\"," 
                        + "\"time\":\"" + cur_time + "\"," 
                        + "\"score\":\"0\"," 
                        + "\"iam\":\"" + (isInitiatingPlayer ? "p1" : "p2") + "\"," 
                        + "\"p1Id\":\"" + p1Id + "\"," 
                        + "\"p2Id\":\"" + p2Id + "\"," 
                        + "\"status\":\"AlphaBravo\"}";
        
        byte[] encodedBody = System.Text.Encoding.ASCII.GetBytes( body  );
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");


        WWW request = new WWW(LAMBDA_INVOC_URL + setChallengesEP, encodedBody, headers);

        yield return request;
        if (!string.IsNullOrEmpty(request.error)) {
            callback(false);
            yield break;
        } else {
            Hashtable ht = Sony.MiniJSON.jsonDecode(request.text) as Hashtable;
            if (ht.ContainsKey("result"))
            {
                if (ht["result"].ToString() == "OK")
                {
                    callback(true);
                    yield break;
                }
                callback(false);
            }else{
                callback(false);
                yield break;
            }
                
        }
    }

    /// <summary>
    /// Reuses SetChallengeCoroutine with empty names, status and question ids and a score of 0.
    /// Only the ids, the side and the epoch carry information.
    /// </summary>
    public void ArchiveChallenge(
        Action<bool, int> callback, bool isInitiatingPlayer, string p1Id, string p2Id, int epochId
    )
    {
        StartCoroutine(SetChallengeCoroutine(callback, isInitiatingPlayer, p1Id, p2Id, "", "", "", 0, "", epochId));
    }

    /// <summary>
    /// doDelete switches "op" from "add" to "delete". The name is JSON-encoded, so a null name is
    /// sent as "".
    /// </summary>
    public void SetFriend(Action<bool> callback, string p1Id, string p2Id, string p2Name, bool doDelete = false)
    {
        StartCoroutine(SetFriendCoroutine(callback, p1Id, p2Id, p2Name, doDelete));
    }
    IEnumerator SetFriendCoroutine(Action<bool> callback, string p1Id, string p2Id, string p2Name, bool doDelete )
    {
        string body = "{\"signature\":\"" + GenerateSignature(p1Id, cur_time) + "\"," 
                        + "\"time\":\"" + cur_time + "\"," 
                        + "\"p1Id\":\"" + p1Id + "\"," 
                        + "\"p2Id\":\"" + p2Id + "\"," 
                        + "\"p2Name\":" + Sony.MiniJSON.jsonEncode(p2Name ?? "") + "," 
                        + "\"op\":\"" + (doDelete ? "delete" : "add") + "\"}";

        byte[] encodedBody = System.Text.Encoding.UTF8.GetBytes( body  );
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        WWW request = new WWW(LAMBDA_INVOC_URL + setFriendsEP, encodedBody, headers);

        yield return request;
        if (!string.IsNullOrEmpty(request.error)) {
            callback(false);
            yield break;
        } else {
            Hashtable ht = Sony.MiniJSON.jsonDecode(request.text) as Hashtable;
            if (ht.ContainsKey("result"))
            {
                if (ht["result"].ToString() == "OK")
                {
                    callback(true);
                    yield break;
                }
                callback(false);
            }else{
                callback(false);
                yield break;
            }
        }
    }

    /// <summary>
    /// On success the friend list is replaced. On the splash screen, Connected follows whether or
    /// not the fetch succeeded.
    /// </summary>
    public void GetPlayerFriends() {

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
            if(SceneManager.GetActiveScene().name == "SplashScreen"){
                ConnectionState = ConnectionStates.Connected;
            }
            return;
        };

        GetFriends(callback, Globals.Instance.playerId);
    }


    public void GetFriends(Action<bool, List<Friend>> callback, string playerId ) {
        StartCoroutine( GetFriendsCoroutine( callback, playerId ) );
    }
    /// <summary>
    /// Success is reported only when at least one friend comes back. An empty list therefore leaves
    /// the previous friendsList in place, because the caller clears it only on success.
    /// </summary>
    IEnumerator GetFriendsCoroutine( Action<bool, List<Friend>> callback, string playerId ) {
        string body = "{\"signature\":\"" + GenerateSignature(playerId, cur_time) + "\"," 
                        + "\"time\":\"" + cur_time + "\"," 
                        + "\"playerid\":\"" + playerId + "\"}";
        
        byte[] encodedBody = System.Text.Encoding.ASCII.GetBytes( body  );
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");


        WWW request = new WWW(LAMBDA_INVOC_URL + getFriendsEP, encodedBody, headers);

        yield return request;
        if (!string.IsNullOrEmpty(request.error)) {
            callback(false, null);
            yield break;
        } else {
            Hashtable ht = Sony.MiniJSON.jsonDecode(request.text) as Hashtable;
            if (ht.ContainsKey("friends"))
            {
                List<Friend> friends = new List<Friend>();
                ArrayList arrayFriends = ht["friends"] as ArrayList;
                for (int i = 0; i < arrayFriends.Count; i++)
                {
                    Friend friendData = new Friend(arrayFriends[i] as Hashtable);
                    friends.Add(friendData);
                }
                callback(friends.Count > 0, friends);
                yield break;
            }else{
                callback(false, null);
                yield break;
            }
        }
    }
    #endregion

    #region Sessions Data

    /// <summary>
    /// Copies the settings, progress and score fields from the loaded record into Data.Instance.
    /// The user name goes to Globals instead, and playerId is not copied.
    /// </summary>
    void RefineSession(Data loadedData) {
        Data.Instance.isMusicOn = loadedData.isMusicOn;
        Data.Instance.isSoundsOn = loadedData.isSoundsOn;
        Data.Instance.isVibrationOn = loadedData.isVibrationOn;
        Data.Instance.canShowTutorial = loadedData.canShowTutorial;
        Data.Instance.isFirstlaunch = loadedData.isFirstlaunch;
        Globals.Instance.userName = loadedData.userName;

        Data.Instance.answeredQuestionscount = loadedData.answeredQuestionscount;
        Data.Instance.playerScores = loadedData.playerScores;
        Data.Instance.challengeData = loadedData.challengeData;
        Data.Instance.playerBestscore = loadedData.playerBestscore;
        Data.Instance.leaderboardRank = loadedData.leaderboardRank;
        Data.Instance.matchCount = loadedData.matchCount;
    }
    #endregion

    /// <summary>
    /// Reads the given URL in full and stores its text in androidData. Errors are not checked, so a
    /// failed read stores whatever text the request reports.
    /// </summary>
    public IEnumerator GetDataForAndroid( string url ){
        WWW request = new WWW(url);
        yield return request;
        Debug.Log("\nResponse: ********" + request.text);
        androidData = request.text;
    }

    /// <summary>
    /// Works only while Connected; in any other state nothing is requested and the callback never
    /// runs.
    /// </summary>
    public void GetQuestion(int qId,int gIndex, Action<Hashtable> callback) {
        if (ConnectionState == ConnectionStates.Connected)
        {
            StartCoroutine(GettingQuestion(qId,gIndex, callback));
        }
    }

    /// <summary>
    /// The path is built from the grade index and the question id, so qIndex 3 with qId 42 ends in
    /// G3/Q42.json. On a request error the callback is never called. Otherwise it receives the
    /// decoded table, which is null if the text is not a JSON object.
    /// </summary>
    IEnumerator GettingQuestion(int qId,int qIndex, Action<Hashtable> callback)
    {
        string url = "https://cdn.gamecontent.example/games/wwtbam/en-us/content/test/G" + qIndex.ToString() + "/Q" + qId.ToString() + ".json";
        WWW request = new WWW(url);
        yield return request;
        if (!string.IsNullOrEmpty(request.error))
        {
            request.Reset();
            yield break;
        }
        if (request.isDone)
        {
            Hashtable table = Sony.MiniJSON.jsonDecode(request.text) as Hashtable;
            callback(table);
        }
    }

    /// <summary>
    /// Local player data is saved only once startup reached Connected. The internet-checking flag
    /// is cleared in every case.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (ConnectionState == ConnectionStates.Connected)
        {
            SaveDataToLocally();
        }
        Globals.Instance.RunInternetCheckingThread = false;
    }

    void SavingCallBack(bool success){
    }

    /// <summary>
    /// Does nothing before Connected. Pausing saves player data locally. Resuming refreshes friends
    /// and challenges, but only on the Main screen and only when play-with-friends is enabled.
    /// </summary>
    void OnApplicationPause(bool isPaused){
        if (ConnectionState == ConnectionStates.Connected)
        {
            OnApplicationPaused(isPaused);
            if (isPaused)
            {
                SaveDataToLocally();
            }
            else
            {
                if (Globals.Instance.canShowPlayWithFriends)
                {
                    if (SceneManager.GetActiveScene().name == "Main")
                    {
                        MainScreenUIController.Instance.RefreshFriendsAndChallenges();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Measures the time spent in the background during an active countdown. Pausing stores the
    /// epoch second, and resuming stores the difference; a pause at 1000 and a resume at 1045 sets
    /// backGroundTime to 45.
    /// </summary>
    public void OnApplicationPaused(bool isPaused) {
        if ( isPaused ) {
            if (SceneManager.GetActiveScene().name == "Gameplay" && Timer.Instance.canStartCountDownTimer) {
                GameController.Instance.lastTimeStamp = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
            }
        } else {
            if (SceneManager.GetActiveScene().name == "Gameplay" && Timer.Instance.canStartCountDownTimer) {
                int curTimeStamp = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
                GameController.Instance.backGroundTime = curTimeStamp - GameController.Instance.lastTimeStamp;
            }
        }
    }

    /// <summary>
    /// Cleared by the GetPlayerChallenges callback each time a challenge reply arrives.
    /// </summary>
    [HideInInspector]
    public bool isGetChallengesInProgress;
}
