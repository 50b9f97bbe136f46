/*
 * Fills a leaderboard list from ChallengeController's friend best scores, with the player's own
 * best merged in, and handles the panel's buttons: personal best, exit, share, and the prize route
 * into Skillz.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using MiniJSON;
using System;

public class LeaderBoard : MonoBehaviour
{
    public GameObject content;
    private GameObject temp;
    public AudioClip leaderBoardclip;
    /// <summary>
    /// personalScore and personalRank stay 0 when no row matches the player's name; rank counts
    /// rows as they are built.
    /// </summary>
    int personalScore, personalRank,rank;
    // Use this for initialization
    void Start()
    {

        Sound_Manager.Instance.PlaySound(leaderBoardclip, true);
        // StartCoroutine runs ShowingFriendRanks up to its only yield, after the loop, so
        // personalRank is already set when it is sent below.
        StartCoroutine(ShowingFriendRanks());

        // event on load

        PelsaTec.createPageViewEvent("Leaderboard", string.Empty);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Rank", personalRank);
        string json = Json.Serialize(dict);
        PelsaTec.SetUserInfo(json);
    }
    IEnumerator ShowingFriendRanks()
    {
        // The player's score is merged only into a non-empty dictionary, so with no friend scores
        // the list stays empty.
        if (ChallengeController.Instance.FriendBestScores.Count > 0)
        {
            if (!ChallengeController.Instance.FriendBestScores.ContainsKey(Data.Instance.userName))
            {
                ChallengeController.Instance.FriendBestScores.Add(Data.Instance.userName, Data.Instance.playerBestscore);
            }
            else
            {
                ChallengeController.Instance.FriendBestScores[Data.Instance.userName] = Data.Instance.playerBestscore;
            }
        }
        // Highest score first; ties get consecutive ranks in enumeration order. Scores A 500, B
        // 900 and the player 700 give B 1, player 2, A 3.
        foreach (var item in ChallengeController.Instance.FriendBestScores.OrderByDescending(key => key.Value))
        {
            rank++;

           LeaderBoardDetails leaderBoardDetails = Globals.Instance.Instantiate<LeaderBoardDetails>("LeaderBoard_Details", false);
            leaderBoardDetails.gameObject.transform.SetParent(content.transform, false);
            // Only the part of the key before the first comma is shown and compared with the
            // player's name.
            string[] name = item.Key.Split(',');
            leaderBoardDetails.name.text = name[0];
            leaderBoardDetails.score.text = item.Value.ToString();
            leaderBoardDetails.rank.text = rank.ToString();
            if (name[0] == Data.Instance.userName)
            {
                personalScore = item.Value;
                personalRank = rank;
            }
        }
        yield return new WaitForEndOfFrame();
    }
    public void OnMyBestClick()
    {
        PelsaTec.CreateEvent(" ", "MyBest", false);
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        temp = (GameObject)Instantiate(Resources.Load("Prefabs/MyBestBoard"));
        temp.transform.SetParent(Globals.Instance.canvas.transform, false);
    }
    public void OnExitClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        Sound_Manager.Instance.PlaySound(Sound_Manager.Instance.previousClip, true);
        // Page-view name comes from the current scene: Main reports Home, any other scene
        // Friends_Result.
        string _screenName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (_screenName == "Main")
        {
            _screenName = "Home";
        }
        else
        {
            _screenName = "Friends_Result";
        }
        PelsaTec.createPageViewEvent(_screenName, string.Empty);
        Destroy(gameObject);
    }

    public void ShareLeaderBoard()
    {
        PelsaTec.CreateEvent(" ", "ShareLeaderboard", false);
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        // In the Gameplay scene the share goes through GameController, elsewhere through
        // MainScreenUIController, with the same text.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Gameplay")
        {
            string someText = "Here's my current position on the Millionaire Ultimate Challenge leaderboard. Have you checked your's?";

            GameController.Instance.OnShareSimpleText(someText);
        }
        else
        {
            string someText = "Here's my current position on the Millionaire Ultimate Challenge leaderboard. Have you checked your's?";

            MainScreenUIController.Instance.OnShareSimpleText(someText);
        }
    }

    public void OnPrizeButtonClick()
    {
        // Sends the Prizes event, marks Main to open on the submit screen, starts loading it and
        // launches Skillz.
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("Type", "Prizes");
        string json = Json.Serialize(dict);
        PelsaTec.CreateEvent(json, "PlayMode", false);
        Globals.Instance.loadImagescreen = Globals.SkillzEvent.SubmitScreen;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        Globals.Instance.LaunchSkillz();
    }
  
}
/// <summary>
/// Row component on the LeaderBoard_Details prefab; its name field hides the inherited Component
/// name, so row.name means the Text.
/// </summary>
public class LeaderBoardDetails : MonoBehaviour
{
    public Text rank, name, score;
}
