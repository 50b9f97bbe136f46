/*
 * Shows an opponent's name and, when the respond button is pressed, accepts that opponent's
 * challenge. It fills ClueManager's question-id list from the stored comma-separated ids, then
 * starts ClueManager's loading coroutine, which downloads those questions behind a loading
 * overlay. On success it sends a "Respond" event and a push payload, copies the opponent's details
 * into Globals and loads the Gameplay scene in social mode. On failure it shows a short-lived
 * alert. In both cases it destroys the overlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
  
public class ChallengeRespond : MonoBehaviour 
{
    public Text name;
    public string opponentname;
    [HideInInspector] public string udid;
    [HideInInspector] public int score;
    [HideInInspector] public string questionIds;
    [HideInInspector] public int epochId;
    MessageOnlyAlert script;
    
    void Start () 
    {
        name.text = opponentname;
    }

    public void OnRespondClicked()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option",false);
        // This must run before the loading coroutine starts, because passing true there makes it
        // download exactly the ids now in ClueManager.Instance.questionIds.
        SetQuestions();
        StartCoroutine(ClueManager.Instance.LoadLoadingImage(LoadingCallBack, true));
    }

    void LoadingCallBack(bool success, GameObject go)
    {
        if(success)
        {
            var dictionary = new Dictionary<string, object>()
            {
                { "OpponentId", udid },
                { "epochID", epochId.ToString()}
            };
            var json = MiniJSON.Json.Serialize(dictionary); 
            PelsaTec.CreateEvent(json, "Respond", false);
            SendChallengeIDToBk();
            Globals.Instance.isChallengeInitiatingPlayer = false;
            Globals.Instance.opponentId = udid;
            Globals.Instance.opponentScore = score;
            ChallengeController.Instance.notificationCount--;
            Globals.Instance.opponentName = opponentname;
            StartGamePlay();
        }
        else
        {
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("There was an issue with server! Try again.");
            script.SetSize(new Vector2(1024f, 640f));
            script.SetDestroyTime(2f);
        }   
        
        Destroy(go);
    }

    void SendChallengeIDToBk()
    {
        var dictionary = new Dictionary<string, object>()
        {
            { "userInfo", new Dictionary<string, string>(){{"PlayerID", udid}} },
            { "tag", "respond-android"},
            { "pushPayload", new Dictionary<string, string>(){{"epochID", epochId.ToString() }} }
        };
        var json = MiniJSON.Json.Serialize(dictionary);
        PelsaTec.GenerateInstantPushPayload(json);
    }

    void SetQuestions()
    {
        // Split does no trimming and keeps empty entries, so an empty questionIds or a trailing
        // comma gives an empty entry and int.Parse throws. For example, "12,57,3" becomes ids 12,
        // 57 and 3, and that order decides which grade each id is fetched from.
        string[] questions = questionIds.Split(',');

        ClueManager.Instance.questionIds.Clear();
        for(int i = 0; i < questions.Length; i++)
        {
            ClueManager.Instance.questionIds.Add(int.Parse(questions[i]));
        }
    }

    void StartGamePlay()
    {
        Globals.Instance.GameMode = Globals.GameModes.Social;
        StartCoroutine(Globals.Instance.LoadScene("Gameplay", true));
    }
}
