/*
 * Drives the end-of-game screen. On Start it sends end-game analytics and fills the points, bonus
 * and penalty labels from GameController's byte-encoded scores. After a delay it counts the total
 * score up and shows the buttons that fit the mode. In Skillz mode, Update then runs a submit
 * countdown that reports the final score when it runs out. In the social mode, the submit button
 * sends a challenge to the server, and OnScoreSubmit or the Next button replace the border with
 * the prize popup, while a tutorial game instead gets its buttons from TutorialGameoverScreen and
 * returns to Main on submit.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using MiniJSON;

public class GameOver : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Filled by CalculateGameOver: points and bonus use N0 grouping, and penalty gets a leading
    /// minus unless it is zero. scoreText is animated separately by ShowButtons.
    /// </summary>
    public Text scoreText, pointScoreText, bonusScoreText, penalityScoreText;
    public Text timerText;
    public Button submitButton;
    public Button nextButton;
    public Animator gameOveranim;
    public GameObject TimerGO;
    public GameObject border;
    public GameObject Panel;
    public GameObject earningsGO;
    public GameObject bonusGO;
    public GameObject penalityGO;
    public GameObject tutorialArrow;
    public Image timer;
    #endregion
    #region Private Variables

    /// <summary>
    /// Decoded, N0-formatted score values; penalityScore is also compared with "0" to pick the
    /// penalty label.
    /// </summary>
    string score;
    string pointsScore;
    string bonusScore;
    string penalityScore;
    GameObject temp;
    /// <summary>
    /// Gates the countdown in Update; ShowButtons sets it in Skillz mode once the score tween
    /// completes.
    /// </summary>
    public bool canShowSubmitTimer;
    /// <summary>
    /// Seconds left to submit, starting at ClueManager's submit_timer and reduced each frame by
    /// Update.
    /// </summary>
    float countDownTimer;
    #endregion

    void Start()
    {
        // CalculateGameOver runs now, while ShowButtons, which reads finalScore, is only invoked
        // two seconds later, so the GetFinalScore call inside CalculateGameOver has already run
        // when the total is shown.
        Sound_Manager.Instance.PlaySound(GameController.Instance.scoreCaluclationmusic, false);
        countDownTimer = ClueManager.Instance.submit_timer;
        if (!Data.Instance.canShowTutorial)
        {
            // Tutorial games skip this; CalculateGameOver schedules TutorialGameoverScreen for
            // them instead.
            Invoke("ShowButtons", 2f);
        }
        CalculateGameOver();

        // Only the question list is cleared; questionIds is left alone, so GetQuestionIds can
        // still read it when submitting.
        ClueManager.Instance.questionList.Clear();

        // Both buttons start enabled; each click handler disables its button to stop repeat taps.
        submitButton.interactable = true;
        nextButton.interactable = true;
    }

    public void ShowButtons()
    {
        // The final score is a UTF-8 byte array, decoded to digits, parsed, and tweened from 0
        // over 1.5 seconds; 12500 ends as 12,500 where commas group. The buttons appear only when
        // the tween completes.
        string s = Globals.Instance.ConvertBytesToString(GameController.Instance.finalScore);
        DOTween.To((x) => { scoreText.text = ((int)x).ToString("N0"); }, 0, System.Convert.ToInt32(s), 1.5f).OnComplete(
            () =>
            {
                // Skillz shows only submit, placed low, plus the timer; setting canShowSubmitTimer
                // starts the countdown in Update.
                if (Globals.Instance.GameMode == Globals.GameModes.Skillz)
                {
                    submitButton.gameObject.SetActive(true);
                    submitButton.transform.localPosition = new Vector3(0, -750);
                    TimerGO.SetActive(true);
                    timer.gameObject.SetActive(true);
                    canShowSubmitTimer = true;
                }
                else
                {
                    // A dummy challenge offers only Next, and the flag is cleared once it has been
                    // used here.
                    if (Globals.Instance.dummyChallenge)
                    {
                        nextButton.gameObject.SetActive(true);
                        nextButton.transform.localPosition = new Vector3(0, -750);
                        Globals.Instance.dummyChallenge = false;
                    }
                    else
                    {
                        // A normal social game offers both: Next, and submit relabelled CHALLENGE.
                        nextButton.gameObject.SetActive(true);
                        submitButton.gameObject.SetActive(true);
                        submitButton.transform.GetComponentInChildren<Text>().text = "CHALLENGE";
                    }
                }
            });
    }

	/// <summary>
	/// Non-tutorial games send analytics and fill the score labels; tutorial games set
	/// istutorialPoints and schedule TutorialGameoverScreen four seconds later.
	/// </summary>
	void CalculateGameOver()
    {
       
        if (!Data.Instance.canShowTutorial)
        {
            if (Globals.Instance.GameMode == Globals.GameModes.Skillz)
            {
                PelsaTec.createPageViewEvent("Skillz_EndGame", string.Empty);
                PelsaTec.ShowActivity(PelsaTec.ActivityType.Any, "Skillz_EndGame");
                // The Skillz event carries match name and fee; the social event sends empty name
                // and fee and is skipped for dummy challenges.
                BKEndGameEvent("Skillz", ClueManager.Instance.matchName, ClueManager.Instance.matchFee);
            }
            else
            {
                PelsaTec.createPageViewEvent("Friends_EndGame", string.Empty);
                PelsaTec.ShowActivity(PelsaTec.ActivityType.Any, "Friends_EndGame");
                if (!Globals.Instance.dummyChallenge)
                {
                    BKEndGameEvent("Friends", string.Empty, string.Empty);
                }
            }
            // Only the count of answered questions is stored as user info.
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("AnsweredQuestions", Data.Instance.answeredQuestionscount);

            string json = Json.Serialize(dict);
            PelsaTec.SetUserInfo(json);
        }
        if (!Data.Instance.canShowTutorial)
        {
            // The analytics above read GameController's score fields before GetFinalScore is
            // called here.
            GameController.Instance.GetFinalScore ();
			GameController.Instance.isConfirmanswerFirst = false;
            
			// Each score is decoded from UTF-8 bytes, parsed as an int and re-formatted with group
			// separators, so 1500 becomes 1,500 where commas group; non-numeric text throws in
			// Convert.ToInt32.
			string scoreString = Globals.Instance.ConvertBytesToString (GameController.Instance.score);
			score = Convert.ToInt32(scoreString).ToString("N0");
			string bonusString = Globals.Instance.ConvertBytesToString(GameController.Instance.timeBonus);
			bonusScore = Convert.ToInt32(bonusString).ToString("N0");

			string penaltyString = Globals.Instance.ConvertBytesToString(GameController.Instance.penality);
			penalityScore = Convert.ToInt32(penaltyString).ToString("N0");

			// A zero penalty shows plain 0; otherwise the decoded digits get a minus sign, so 250
			// shows -250, without the grouping applied to the other labels.
			if(penalityScore=="0")
			{
				penalityScoreText.text ="0";
			}else{
				penalityScoreText.text = "-"+Globals.Instance.ConvertBytesToString(GameController.Instance.penality);
			}
			pointScoreText.text = score;
			bonusScoreText.text = bonusScore;
        }

        else
        {
            GameController.Instance.istutorialPoints = true;
            Invoke("TutorialGameoverScreen", 4f);
        }
    }
    void Update()
    {
        // Ticks only while canShowSubmitTimer is set and time remains; once countDownTimer reaches
        // zero the outer test fails, so the expiry branch runs once.
        if (canShowSubmitTimer && countDownTimer > 0)
        {
            countDownTimer -= Time.deltaTime;
            // With submit_timer 30 and 12 seconds left, fillAmount is 0.4 and the label reads 12.
            timer.fillAmount = countDownTimer / ClueManager.Instance.submit_timer;
            timerText.text = Mathf.Round(countDownTimer).ToString();

            // Time running out acts like pressing submit: non-tutorial games report to Skillz,
            // tutorial games clear the tutorial flag and go back to Main.
            if (countDownTimer <= 0)
            {
                if (!Data.Instance.canShowTutorial)
                {
                    SubmitScoreToSkillz();
                }
                else
                {
                    if (Data.Instance.canShowTutorial)
                        Data.Instance.canShowTutorial = false;
                    Globals.Instance.nameofScreen = Globals.comingFrom.GamePlay;
                    SceneManager.LoadScene("Main");
                }
            }
        }
    }

    /// <summary>
    /// Reuses the submit button as a Next button, hides Next and raises the tutorial lifeline panel
    /// above its siblings; with istutorialPoints set, it points the tutorial arrow and text at the
    /// earnings row.
    /// </summary>
    void TutorialGameoverScreen()
    {
        submitButton.gameObject.SetActive(true);
        TimerGO.SetActive(true);
        timer.gameObject.SetActive(true);
        submitButton.transform.GetComponentInChildren<Text>().text = "Next";
        nextButton.gameObject.SetActive(false);
        submitButton.transform.localPosition = new Vector3(0, -800);

        GameController.Instance.tutorialLifelinepanel.SetActive(true);
        GameController.Instance.tutorialLifelinepanel.transform.SetAsLastSibling();
        if (GameController.Instance.istutorialPoints)
        {
            GameController.Instance.tutorialLifelinescript.lifelinetext.text = "Points earned for correct answers.";
            GameController.Instance.tutorialLifelinescript.Background.transform.localPosition = new Vector3(0, -330, 0);
            GameController.Instance.tutorialGameoverScript.tutorialArrow.SetActive(true);
            GameController.Instance.tutorialGameoverScript.tutorialArrow.transform.localPosition = new Vector3(0, 560, 0);
            GameController.Instance.tutorialLifelinescript.TapButton.gameObject.SetActive(true);
            GameController.Instance.tutorialGameoverScript.Panel.SetActive(true);
            // Sets the earnings row's draw order among its siblings; in Unity UI later siblings
            // render over earlier ones.
            GameController.Instance.tutorialGameoverScript.earningsGO.transform.SetSiblingIndex(13);
            GameController.Instance.tutorialLifelinescript.TapText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Marks Main to open on the submit screen, starts loading it, then reports the decoded final
    /// score if a Skillz match is still in progress; LoadScene does not end this method, so the
    /// report still runs in this call.
    /// </summary>
    void SubmitScoreToSkillz()
    {
        Globals.Instance.loadImagescreen = Globals.SkillzEvent.SubmitScreen;
        SceneManager.LoadScene("Main");
        if (SkillzCrossPlatform.IsMatchInProgress())
        {
            
            SkillzCrossPlatform.ReportFinalScore(System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.finalScore)));
        }
    }

    public void OnSubmitButtonClick()
    {
        // Submit is disabled first so a second tap cannot send twice. Offline, only the loading
        // indicator is hidden and the button stays disabled; the tutorial path clears the tutorial
        // flag and returns to Main.
        SoundSFXManager.Instance.PlaySfx("sfx_tap submit score", false);

        submitButton.interactable = false;
        if (!Data.Instance.canShowTutorial)
        {
            if (Globals.Instance.IsInternetAvailable)
            {
                if (Globals.Instance.GameMode == Globals.GameModes.Skillz)
                {
                    SubmitScoreToSkillz();
                }
                else
                {

                    // Only the initiating player posts the challenge; other social games go
                    // straight to the best-score refresh.
                    if (Globals.Instance.isChallengeInitiatingPlayer)
                    {
                        // Next waits for the server's answer, which opens the prize popup.
                        nextButton.interactable = false;
                        string questionids = GetQuestionIds(ClueManager.Instance.questionIds.Count);
                        // If the opponent already appears in the waiting list, its stored epochID
                        // goes with the request; a new opponent sends 0. The status is always
                        // Waiting and the score is the decoded final score.
                        if (isUpatingChallenge(Globals.Instance.opponentId))
                        {
                            ServerController.Instance.SetChallenge(OnScoreSubmit, true, Globals.Instance.playerId, Globals.Instance.opponentId, Data.Instance.userName, Globals.Instance.opponentName, "Waiting", System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.finalScore)), questionids, GetEpochID(Globals.Instance.opponentId));
                        }
                        else
                        {
                            ServerController.Instance.SetChallenge(OnScoreSubmit, true, Globals.Instance.playerId, Globals.Instance.opponentId, Data.Instance.userName, Globals.Instance.opponentName, "Waiting", System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.finalScore)), questionids, 0);
                        }
                        // Cleared once the request is issued; OnNextButtonClick clears it the same
                        // way.
                        Globals.Instance.isChallengeInitiatingPlayer = false;
                    }
                    ChallengeController.Instance.GetBestScore();

                    if (Globals.Instance.dummyChallenge)
                    {
                        Globals.Instance.dummyChallenge = false;
                    }
                    if (GameController.Instance.iswalkwayClicked)
                    {
                        GameController.Instance.iswalkwayClicked = false;
                    }
                }
            }
            else
            {
                GameController.Instance.loadingIndicator.SetActive(false);
            }
        }
        else
        {
            if (Data.Instance.canShowTutorial)
                Data.Instance.canShowTutorial = false;
            Globals.Instance.nameofScreen = Globals.comingFrom.GamePlay;
            SceneManager.LoadScene("Main");
        }
    }

    /// <summary>
    /// True when any waiting entry's udid equals opponentID; GetEpochID scans the same list and
    /// takes the first match.
    /// </summary>
    bool isUpatingChallenge(string opponentID)
    {
        for (int i = 0; i < ChallengeController.Instance.waiting.Count; i++)
        {
            Waiting_Details user = ChallengeController.Instance.waiting[i];
            if (opponentID == user.udid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when no entry matches, the same value sent for a new challenge.
    /// </summary>
    int GetEpochID(string opponentID)
    {
        for (int i = 0; i < ChallengeController.Instance.waiting.Count; i++)
        {
            Waiting_Details user = ChallengeController.Instance.waiting[i];
            if (opponentID == user.udid)
            {
                return user.epochID;
            }
        }
        return 0;
    }


    /// <summary>
    /// Joins the first count ids with commas and no trailing comma: ids 4, 17, 9 with count 3 give
    /// "4,17,9", and count 0 gives an empty string. count must not exceed ClueManager's
    /// questionIds.Count or the indexer throws.
    /// </summary>
    string GetQuestionIds(int count)
    {
        string questions = string.Empty;

        for (int i = 0; i < count; i++)
        {
            string val = ClueManager.Instance.questionIds[i].ToString();
            if (i == count - 1)
            {
                questions = questions + val;
            }
            else
            {
                questions = questions + val + ",";
            }
        }
        return questions;
    }

    /// <summary>
    /// Packs end-of-game analytics into a dictionary and sends it as the EndGame event, mixing
    /// strings (bools via ToString), ints and a float fee.
    /// </summary>
    void BKEndGameEvent(string Playmode, string MatchName, string MatchFee)
    {
        // add events based on the condition and button clicks
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("PlayMode", Playmode);
        dict.Add("MatchName", MatchName);
        // A fee such as $2.50 becomes MatchFee 2.5 with type Dollar; a fee without $ is typed
        // Points, and MatchValue still drops its first character. No fee sends empty strings for
        // both.
        if (!string.IsNullOrEmpty(MatchFee))
        {
            dict.Add("MatchFee", Globals.Instance.MatchValue(MatchFee));
            dict.Add("MatchFeeType", Globals.Instance.isDollar(MatchFee) ? "Dollar" : "Points");
        }
        else
        {
            dict.Add("MatchFee", string.Empty);
            dict.Add("MatchFeeType", string.Empty);
        }
        dict.Add("IsChallengeGame", Globals.Instance.isChallengeInitiatingPlayer.ToString());
        dict.Add("Fifty_Fifty", GameController.Instance.question5050);
        dict.Add("Audience", GameController.Instance.questionAudiencePoll);
        dict.Add("DoubleDip", GameController.Instance.questionDoubledip);
        dict.Add("IsLifelineUsed", GameController.Instance.islifelineUsed.ToString());
        dict.Add("AnsweredQuestions", GameController.Instance.questionCount);
        // IsWon is always sent empty from here.
        dict.Add("IsWon", string.Empty);
        // Score fields are decoded from GameController's UTF-8 byte arrays and parsed to ints.
        dict.Add("BonusScore", System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.timeBonus)));
        dict.Add("TotalScore", System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.finalScore)));
        dict.Add("PenaltyScore", System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.penality)));
        dict.Add("QuestionsScore", System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.score)));
        dict.Add("WalkAway", GameController.Instance.iswalkwayClicked.ToString());
        dict.Add("OpponentId", Globals.Instance.opponentId);
        // When every question was answered, exactly questionCount ids are sent; otherwise one
        // more, so with 7 of 15 answered the first 8 ids go out.
        int questionIdCount = GameController.Instance.questionCount == ClueManager.Instance.questionsCount ? GameController.Instance.questionCount : GameController.Instance.questionCount + 1;
        dict.Add("QuestionIds", GetQuestionIds(questionIdCount));
        string json = Json.Serialize(dict);
        PelsaTec.CreateEvent(json, "EndGame",false);
    }

    /// <summary>
    /// Builds the push request: userInfo targets the opponent's PlayerID and tag names the channel.
    /// pushPayload carries the message with the sender's name, the current UTC time as validTill
    /// and the epochID, all as strings.
    /// </summary>
    void SendPushNotificationFromUpshot(string opponentId, int score, int epochID)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        Dictionary<string, string> userInfo = new Dictionary<string, string>();
        userInfo.Add("PlayerID", opponentId);
        dict.Add("userInfo", userInfo);
        dict.Add("tag", "challenge-android");

        Dictionary<string, string> pushPayload = new Dictionary<string, string>();
        pushPayload.Add("message", Data.Instance.userName + " has challenged you to beat their score in Who Wants to be a Millionaire. Up for it? Play now!");
        pushPayload.Add("validTill", DateTime.UtcNow.ToString());
        pushPayload.Add("epochID", epochID.ToString());
        dict.Add("pushPayload", pushPayload);

        string json = Json.Serialize(dict);
        PelsaTec.GenerateInstantPushPayload(json);
    }
    /// <summary>
    /// Callback passed to SetChallenge. On success, a normal challenge is added to
    /// ChallengeController's waiting list with the server's epochID, so a later challenge to the
    /// same opponent sends it again; it is also reported as a Challenge event and a push. A dummy
    /// challenge only goes to Data's dummy list. Either way the border is destroyed and the prize
    /// popup is shown; on failure the loader is hidden and the connection state set to failed.
    /// </summary>
    void OnScoreSubmit(bool success, int epochID)
    {

        if (success)
        {
            if (!Globals.Instance.dummyChallenge)
            {
                Waiting_Details w = new Waiting_Details();
                w.name = Globals.Instance.opponentName;
                w.udid = Globals.Instance.opponentId;
                w.epochID = epochID;
                ChallengeController.Instance.waiting.Add(w);

                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("OpponentId", Globals.Instance.opponentId);
                dict.Add("OpponentName", Globals.Instance.opponentName);
                dict.Add("PlayerName", Globals.Instance.userName);
                dict.Add("PlayerId", Globals.Instance.playerId);
                dict.Add("epochID", epochID.ToString());
                string json = Json.Serialize(dict);
                PelsaTec.CreateEvent(json, "Challenge",false);
                if (!Globals.Instance.dummyChallenge)
                {
                    SendPushNotificationFromUpshot(Globals.Instance.opponentId, System.Convert.ToInt32(Globals.Instance.ConvertBytesToString(GameController.Instance.finalScore)), epochID);
                }
            }
            else
            {
                Dummy_Waiting_Details w1 = new Dummy_Waiting_Details();
                w1.name = Globals.Instance.opponentName;
                w1.udid = Globals.Instance.opponentId;
                Data.Instance.dummyWaitingdetails.Add(w1);
            }

            Destroy(border.gameObject);
            // Default parenting is skipped; the next line parents the popup to the canvas while
            // keeping its local layout.
            RectTransform rect = Globals.Instance.Instantiate<RectTransform>("Play4PrizesPupup", false);
            rect.transform.SetParent(Globals.Instance.canvas.transform, false);
        }
        else
        {
            GameController.Instance.loadingIndicator.SetActive(false);
            ServerController.Instance.ConnectionState = ServerController.ConnectionStates.ConnectionFailed;
        }
    }

    /// <summary>
    /// Shows the same prize popup as a successful submit without contacting the server, disabling
    /// Next against repeat taps and clearing the challenge and walk-away flags.
    /// </summary>
    public void OnNextButtonClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap submit score", false);
        nextButton.interactable = false;
        Destroy(border.gameObject);
        RectTransform rect = Globals.Instance.Instantiate<RectTransform>("Play4PrizesPupup", false);
        rect.transform.SetParent(Globals.Instance.canvas.transform, false);
        if (Globals.Instance.isChallengeInitiatingPlayer)
        {
            Globals.Instance.isChallengeInitiatingPlayer = false;
        }
        if (GameController.Instance.iswalkwayClicked)
        {
            GameController.Instance.iswalkwayClicked = false;
        }
    }
}
