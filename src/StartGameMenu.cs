/*
 * Runs the pre-match start screen. Start sizes the logo for the screen shape, shows or hides the
 * home and settings buttons by game mode, reports a page view, marks the screen as open on
 * MainScreenUIController and starts looping menu music. OnStartButtonClick swaps the music for a
 * looping start sound, counts the match, reports a start event, and loads the GamePlay scene,
 * either directly or once ClueManager has loaded its loading image. The startButtonclicked flag it
 * sets stops Escape from backing out during the launch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class StartGameMenu : MonoBehaviour
{
    public GameObject homeButton;
    public GameObject settingsButton;
    public GameObject logo;
    public bool startButtonclicked;
    RectTransform touchDisabledLayer;

    // Use this for initialization
    void Start()
    {
        startButtonclicked = false;
        // The ratio is width over height: 1080x2340 gives 0.46, under 0.6, so tall screens get the
        // larger, higher logo.
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float ratio = screenWidth / screenHeight;
        if (ratio < 0.6f)
        {
            logo.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 1000f);
            logo.transform.localPosition = new Vector3(0f, 740f, 0f);
        }
        else
        {
            logo.GetComponent<RectTransform>().sizeDelta = new Vector2(700f, 700f);
            logo.transform.localPosition = new Vector3(0, 500f, 0);
        }
        // In Skillz mode home and settings are hidden, so Escape is the only way back, and it
        // aborts the match instead of destroying the panel.
        if (Globals.Instance.GameMode == Globals.GameModes.Skillz)
        {
            homeButton.SetActive(false);
            settingsButton.SetActive(false);
        }
        else
        {
            homeButton.SetActive(true);
            settingsButton.SetActive(true);
        }
        // Page views are sent only when the tutorial is not showing, and the screen name depends
        // on the mode.
        if (!Data.Instance.canShowTutorial)
        {
            if (Globals.Instance.GameMode == Globals.GameModes.Skillz)
            {
                PelsaTec.createPageViewEvent("Skillz_StartGame", string.Empty);

                PelsaTec.ShowActivity(PelsaTec.ActivityType.NONE, "Skillz_StartGame");
            }
            else
            {
                PelsaTec.createPageViewEvent("Friends_StartGame", string.Empty);
                PelsaTec.ShowActivity(PelsaTec.ActivityType.NONE, "Friends_StartGame");
            }
        }
        MainScreenUIController.Instance.inStartgame = true;
        // Sound_Manager plays this looping track only if music is enabled.
        Sound_Manager.Instance.PlaySound(MainScreenUIController.Instance.menuMusic, true);
    }

    void Update()
    {
        // Escape switches to the looping challenge-friends music. Skillz mode then aborts the
        // match and leaves this panel in place; other modes destroy the panel.
        if (Input.GetKeyDown(KeyCode.Escape) && !startButtonclicked)
        {
            MainScreenUIController.Instance.inStartgame = false;
            Sound_Manager.Instance.PlaySound(MainScreenUIController.Instance.challengeFriendsclip, true);
            if (Globals.Instance.GameMode == Globals.GameModes.Skillz)
            {
                SkillzCrossPlatform.AbortMatch();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
    public void OnStartButtonClick()
    {
        startButtonclicked = true;
        touchDisabledLayer = Globals.Instance.Instantiate<RectTransform>("TouchDisableLayer", true);

        Sound_Manager.Instance.StopSound();
        SoundSFXManager.Instance.PlaySfx("music_tap_startgame", true);
        Data.Instance.matchCount++;
        if (!Data.Instance.canShowTutorial)
        {
            if (Globals.Instance.GameMode == Globals.GameModes.Skillz)
            {
                
                // Skillz starts carry ClueManager's match name and fee. Friend starts pass empty
                // strings, which BKStartEvent records as empty fee fields.
                BKStartEvent("Skillz", ClueManager.Instance.matchName, ClueManager.Instance.matchFee);
            }
            else
            {
                BKStartEvent("Friends", string.Empty, string.Empty);
            }
        }
        // Starts at once when every question is present or the tutorial runs; otherwise the
        // loading image is loaded first.
        if (!ClueManager.Instance.CheckIfAllQuestionsAvailable() && !Data.Instance.canShowTutorial)
        {
            StartCoroutine(ClueManager.Instance.LoadLoadingImage(LoadingSkillzCallBack, false));
        }
        else
        {
            StartingGame();
        }
    }
    /// <summary>
    /// On failure it first stops the coroutines this menu started and then starts another load
    /// attempt. The loaded object is destroyed either way.
    /// </summary>
    void LoadingSkillzCallBack(bool success, GameObject go)
    {
        if (success)
        {
            StartingGame();
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(ClueManager.Instance.LoadLoadingImage(LoadingSkillzCallBack, false));
        }
        Destroy(go);
    }
    void StartingGame()
    {
        StartCoroutine(Globals.Instance.LoadScene("GamePlay", true));
    }
    /// <summary>
    /// Builds the start payload as a dictionary and serializes it to JSON with MiniJSON. A
    /// non-empty fee is converted by Globals.MatchValue, and Globals.isDollar picks "Dollar" or
    /// "Points" for its type. An empty fee gives empty MatchFee and MatchFeeType values.
    /// </summary>
    void BKStartEvent(string playmode,string matchName,string matchFee)
    {
        Dictionary<string, object> BKStart = new Dictionary<string, object>();
        BKStart.Add("PlayMode", playmode);
        BKStart.Add("MatchName", matchName);

        if (!string.IsNullOrEmpty(matchFee))
        {
            BKStart.Add("MatchFee", Globals.Instance.MatchValue(matchFee));
            BKStart.Add("MatchFeeType", Globals.Instance.isDollar(matchFee)?"Dollar":"Points");            
        }
        else
        {
            BKStart.Add("MatchFee", string.Empty);
            BKStart.Add("MatchFeeType", string.Empty);
        }
        
        
        // Invite games are tagged "Invite_Game". Otherwise the field holds
        // isChallengeInitiatingPlayer as "True" or "False".
        if (Globals.Instance.dummyChallenge)
        {
            BKStart.Add("IsChallengeGame", "Invite_Game");
        }
        else
        {
          BKStart.Add("IsChallengeGame", Globals.Instance.isChallengeInitiatingPlayer.ToString());  
        }
        string json = MiniJSON.Json.Serialize(BKStart);

        PelsaTec.CreateEvent(json , "StartGame", false);

    }
    public void OnSettingsClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        // The settings panel keeps the canvas layout because worldPositionStays is false. The flag
        // and the logo reference let SettingsPanel's exit button show the logo hidden here again.
        GameObject settingsPanel =Instantiate(Resources.Load("Prefabs/SettingsPanel") as GameObject);
        settingsPanel.transform.SetParent(Globals.Instance.canvas.transform, false);
        MainScreenUIController.Instance.isStartgameSettingsclicked = true;
        MainScreenUIController.Instance.startGamelogo = logo;
        logo.SetActive(false);
    }
    public void LoadMainGame()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        // Records GamePlay as the screen being left before loading Main.
        Globals.Instance.nameofScreen = Globals.comingFrom.GamePlay;
        SceneManager.LoadScene("Main");
    }
    public void OnPrivacyButtonClick()
    {
        PelsaTec.CreateEvent(" ", "PrivacyPolicy", false);
        Application.OpenURL("https://www.publisher.example/corp/privacy.html");
    }
    public void OnTermofSerivceClick()
    {
        PelsaTec.CreateEvent(" ", "TermsAndConditions", false);
        Application.OpenURL("https://www.publisher.example/corp/tos.html");
    }
}
