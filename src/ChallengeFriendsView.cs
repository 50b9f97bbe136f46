/*
 * Builds a four-tab friends challenge screen, with one panel per tab under a single scroll view.
 * Start fills the tabs with rows made from prefabs, and each On…Tab handler shows its own panel
 * and points the scroll view at it. The rows come from Data.Instance (saved results and
 * placeholder waiting entries) and from ChallengeController (new results, waiting challenges,
 * responses and friends). Each new result is shown, copied into Data.Instance.challengeData and
 * archived on the server, and a successful archive then saves the player so the copy persists.
 * Leaving by Escape or by GoToMainScreen restores the menu music, allows the exit prompt again and
 * destroys the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeFriendsView : MonoBehaviour 
{
    public ScrollRect scrollView;
    public RectTransform contentChallenge;
    public RectTransform contentResult;
    public RectTransform contentWaiting;
    public RectTransform contentRespond;
    public GameObject inviteButton;
    int resultCount = 0;
    /// <summary>
    /// This is captured once, when the component is created. The tab-building code reads the
    /// controller's lists through this reference, while the best-score and rank calls go through
    /// ChallengeController.Instance directly.
    /// </summary>
    ChallengeController challengeController = ChallengeController.Instance;

    // Use this for initialization
    void Start () 
	{
		Sound_Manager.Instance.PlaySound(MainScreenUIController.Instance.friendsviewSound,true);
        PelsaTec.createPageViewEvent("Friends_Challenge", string.Empty);
        PelsaTec.ShowActivity(PelsaTec.ActivityType.NONE, "Friends_Challenge");
        // A coroutine runs synchronously up to its first yield, so every row and the analytics
        // payload are built inside Start, before the invite button is hidden.
        StartCoroutine(InitialisingTabs());
        inviteButton.SetActive(false);
    }

    // Update is called once per frame
    void Update () 
	{
	    // Escape is ignored while a game is starting.
	    if(Input.GetKeyDown(KeyCode.Escape) && !MainScreenUIController.Instance.inStartgame)
        {
			Sound_Manager.Instance.PlaySound(MainScreenUIController.Instance.menuMusic,true);
            MainScreenUIController.Instance.canShowExit = true;
            // Unlike GoToMainScreen, this path neither hides the main screen panel nor refreshes
            // friends and challenges.
            Destroy(this.gameObject);
        }
	}

    IEnumerator InitialisingTabs()
    {
        // This is rebuilt on every open, so it holds only the ids of the currently waiting and
        // respondable challenges.
        challengeController.waitingAndresponedIds.Clear();
        // The saved list is walked before this opening appends new results to it. A result
        // archived now is therefore shown once, and on later openings it is shown from here.
        if(Data.Instance.challengeData.Count > 0)   
        {
            // Results saved from earlier sessions are shown only; passing no delete flag means
            // they are not archived again.
            for(int i = 0; i < Data.Instance.challengeData.Count; i++)
            {
                SetResultTabContent(Data.Instance.challengeData[i].p1ChallengeScores, Data.Instance.challengeData[i].p2ChallengeScores, Data.Instance.challengeData[i].opponentNames, Data.Instance.challengeData[i].p1Id, Data.Instance.challengeData[i].p2Id, 0);
            }
        }

    #region SettingData
        // Set Data to results
        for (int i = 0; i < challengeController.result.Count; i++)
        {
            // The trailing true archives the result. The two lines after it remove the entry and
            // step the index back, so the list drains to empty and each entry is handled once. For
            // example, with two results, index 0 is shown and removed, i drops to -1, and the
            // loop's increment brings it back to 0, which now holds the former second entry.
            SetResultTabContent(challengeController.result[i].playerScore, challengeController.result[i].opponentScore, challengeController.result[i].opponentName, challengeController.result[i].p1Id, challengeController.result[i].p2Id, challengeController.result[i].epochID, true);
            challengeController.result.RemoveAt(i);
            i--;
        }

        // Set Data to waiting 
        for (int i = 0; i < challengeController.waiting.Count; i++)
        {
            challengeController.waitingAndresponedIds.Add(challengeController.waiting[i].udid);
            SetWaitingTabContent(challengeController.waiting[i].name, challengeController.waiting[i].udid);
        }
        // Rows from dummyWaitingdetails are shown, but their ids are not added to
        // waitingAndresponedIds.
        for (int i = 0; i < Data.Instance.dummyWaitingdetails.Count; i++)
        {
            SetWaitingTabContent(Data.Instance.dummyWaitingdetails[i].name, Data.Instance.dummyWaitingdetails[i].udid);
        }

        // Set Data to Respond panel
        for(int i = 0; i < challengeController.response.Count; i++)
        {
            // Only challenges with no status recorded yet can be responded to.
            if(string.IsNullOrEmpty(challengeController.response[i].userStatus))
            {
                // For a response, the challenger's id is p1Id. It is recorded here and also
                // becomes the row's udid.
                challengeController.waitingAndresponedIds.Add(challengeController.response[i].p1Id);
                SetRespondTabContent(challengeController.response[i]);
            }
        }

        // Set Data to Challenge panel
        for(int i = 0; i < challengeController.friendsList.Count; i++)
        {
            SetChallegeTab(challengeController.friendsList[i]);
        }
    #endregion

        // These calls come before the analytics payload is built, which reads the best score and
        // rank from Data.
        ChallengeController.Instance.GetBestScore();
        ChallengeController.Instance.GetLeaderBoardRank();
        // Waiting counts only the controller's waiting entries, not the rows added from
        // dummyWaitingdetails.
        var bk_userInfo = new Dictionary<string, object>()
        {
            { "userId", Globals.Instance.playerId },
            { "Rank", Data.Instance.leaderboardRank },
            { "BestScore", Data.Instance.playerBestscore },
            { "Waiting",  challengeController.waiting.Count},
            { "Friends",  challengeController.friendsList.Count},
            { "MatchesPlayed",  Data.Instance.matchCount}
        };
        var json = MiniJSON.Json.Serialize(bk_userInfo);
        PelsaTec.SetUserInfo(json);

        yield return new WaitForEndOfFrame();   
    }

    public void OnChallengeTab(bool flag)
    {
         SoundSFXManager.Instance.PlaySfx("sfx_tap menu option",false);
        // The tap sound plays for either value of flag. Only true switches panels and logs the
        // page view.
        if(flag)
        {
            PelsaTec.createPageViewEvent("Friends_Challenge", string.Empty);
            contentWaiting.gameObject.SetActive(false);
            contentChallenge.gameObject.SetActive(true);
            contentResult.gameObject.SetActive(false);
            contentRespond.gameObject.SetActive(false);
            
            // Hiding the other three panels and retargeting scrollView.content keeps scrolling
            // bound to the visible list. The other tab handlers follow the same pattern with their
            // own panel and page name.
            scrollView.content = contentChallenge;
        }
    }

    void SetChallegeTab(Friend friend)
    {
        ChallengeFriend challengeFriend = Globals.Instance.Instantiate<ChallengeFriend>("FriendStatus_Challenge", false);
        challengeFriend.udid = friend.playerId;
        challengeFriend.opponentname = friend.name;
        // Friend rows keep the friend's id and name so the row can start a challenge against that
        // player.
        challengeFriend.name.text = friend.name;

        // Passing false keeps the prefab's local position, rotation and scale, so the row is
        // placed relative to the content panel instead of keeping its world placement.
        challengeFriend.gameObject.transform.SetParent(contentChallenge.transform, false);
    }

    public void OnResultTab(bool flag)
    {
         SoundSFXManager.Instance.PlaySfx("sfx_tap menu option",false);
        if(flag)
        {
            PelsaTec.createPageViewEvent("Friends_Result", string.Empty);
            contentWaiting.gameObject.SetActive(false);
            contentChallenge.gameObject.SetActive(false);
            contentResult.gameObject.SetActive(true);
            contentRespond.gameObject.SetActive(false);

            scrollView.content = contentResult;
        }
    }

    /// <summary>
    /// The scores are reordered so that the first one is always the local player's, whichever slot
    /// they held in the challenge. For example, if p1Id is the opponent and the scores are 300 and
    /// 500, the local player shows 500 and wins.
    /// </summary>
    void SetResultTabContent(int player1Score, int player2Score, string opponentName, string p1Id, string p2Id, int epochID, bool deleteChallenge = false)
    {
        ChallengeResult challengeResult = Globals.Instance.Instantiate<ChallengeResult>("FriendStatus_Result", false);
        resultCount++;
        int p1Score = 0;
        int p2Score = 0;
        // If neither id matches the local player, the else branch still runs, and the local player
        // is treated as p2 with the scores swapped.
        if (p1Id == Globals.Instance.playerId)   
        {
            p1Score = player1Score;
            p2Score = player2Score;
        }         
        else    
        {
            p1Score = player2Score;
            p2Score = player1Score;
        }

        challengeResult.opponentName.text = opponentName;

        //Setting status
        if(GetStatus(p1Score, p2Score) == "WON")        challengeResult.status.color = new Color(0.6117647f, 0.78039217f, 0.19607843f);
        else if(GetStatus(p1Score, p2Score) == "LOST")  challengeResult.status.color = new Color(0.6156863f, 0.05490196f, 0.16078432f);
        else    
        {
            challengeResult.status.color = new Color(1f, 1f, 1f);
            challengeResult.opponentName.text = "Match";
        }

        challengeResult.status.text = GetStatus(p1Score, p2Score);
        challengeResult.playerScore.text = p1Score.ToString();
        challengeResult.opponentScore.text = p2Score.ToString();

        // Rows are appended in call order, so saved results are listed before this session's new
        // ones.
        challengeResult.gameObject.transform.SetParent(contentResult.transform, false);

        // New results are stored in their original order, scores with p1Id and p2Id, and reordered
        // again when shown.
        if(deleteChallenge)
        {
            // Only the raw fields are stored. epochID goes to the archive call but is not kept in
            // ChallengeData.
            ChallengeData challengeData = new ChallengeData();
            challengeData.p1ChallengeScores = player1Score;
            challengeData.p2ChallengeScores = player2Score;
            challengeData.opponentNames = opponentName;
            challengeData.p1Id = p1Id;
            challengeData.p2Id = p2Id;
            Data.Instance.challengeData.Add(challengeData);
            // The copy is already in Data.Instance before the archive request, so it stays in
            // memory whatever the outcome. Only a successful archive leads to it being saved.
            ServerController.Instance.ArchiveChallenge(DeleteCallBack, true, p1Id, p2Id, epochID); 
        }
    }

    /// <summary>
    /// The player is saved only after the archive succeeds, which persists the challenge data added
    /// above.
    /// </summary>
    void DeleteCallBack(bool success, int epochID)
    {
        // On failure nothing is saved or retried, and epochID is received but not used here.
        if(success)
        {
            ServerController.Instance.SavePlayer(SavingCallBack, Data.Instance);
        }
    }
         
    /// <summary>
    /// The outcome of the save is not acted on.
    /// </summary>
    void SavingCallBack(bool success)
    {
    }

    /// <summary>
    /// Equal scores, including 0 to 0, count as a tie.
    /// </summary>
    string GetStatus(int p1Score, int p2Score)
    {               
        if (p1Score > p2Score) return "WON";           
        else if (p1Score < p2Score) return "LOST";      
        else return "TIE";      
    }

    public void OnRespondTab(bool flag)
    {
         SoundSFXManager.Instance.PlaySfx("sfx_tap menu option",false);
        if(flag)
        {
            PelsaTec.createPageViewEvent("Friends_Respond", string.Empty);
            contentWaiting.gameObject.SetActive(false);
            contentChallenge.gameObject.SetActive(false);
            contentResult.gameObject.SetActive(false);
            contentRespond.gameObject.SetActive(true);

            scrollView.content = contentRespond;
        }
    }

    void SetRespondTabContent(Respond_Details rd)
    {
        // The row carries what is needed to answer the challenge: the challenger's id and name,
        // their score, the question ids and the epoch id.
        ChallengeRespond challengeRespond = Globals.Instance.Instantiate<ChallengeRespond>("FriendStatus_Respond", false);
        challengeRespond.opponentname = rd.name;
        challengeRespond.udid = rd.p1Id;
        challengeRespond.score = rd.score;
        challengeRespond.questionIds = rd.questionIds;
        challengeRespond.epochId = rd.epochID;

        challengeRespond.gameObject.transform.SetParent(contentRespond.transform, false);
    }

    public void OnWaitingTab(bool flag)
    {
         SoundSFXManager.Instance.PlaySfx("sfx_tap menu option",false);
        if(flag)
        {
            PelsaTec.createPageViewEvent("Friends_Waiting", string.Empty);
            contentWaiting.gameObject.SetActive(true);
            contentChallenge.gameObject.SetActive(false);
            contentResult.gameObject.SetActive(false);
            contentRespond.gameObject.SetActive(false);
        
            scrollView.content = contentWaiting;
        }
    }

    void SetWaitingTabContent(string name, string udid)
    {
        // Waiting rows hold only a name and an id, which is enough to target a reminder at that
        // player.
        RemindFriend remindFriend = Globals.Instance.Instantiate<RemindFriend>("FriendStatus_Waiting", false);
        remindFriend.name.text = name;
        remindFriend.udid = udid;

        remindFriend.gameObject.transform.SetParent(contentWaiting.transform, false);
    }

    public void GoToMainScreen()
    {
        // Everything before Destroy works on objects that outlive this view, so Destroy comes
        // last.
        MainScreenUIController.Instance.panel.SetActive(false);
        MainScreenUIController.Instance.RefreshFriendsAndChallenges();
        Sound_Manager.Instance.PlaySound(MainScreenUIController.Instance.menuMusic,true);
        MainScreenUIController.Instance.canShowExit = true;
        Destroy(this.gameObject);
    }

    public void OnInviteButtonClicked()
    {
        // This view is not destroyed here, so it is still present under the invite screen.
        MainScreenUIController.Instance.ShowInviteScreen();
    }

}
