/*
 * Result screen after a challenge match. Start plays the score music, clears ClueManager's
 * question list and notifies the opponent by push. The payload has the same shape as the friend
 * reminder but uses Globals.Instance.opponentId, Globals.Instance.userName and the tag
 * result-android. The buttons return to the Main scene, open the leaderboard or show a short
 * notice when no friends are available, and share a win message naming the opponent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

public class ResultPanel : MonoBehaviour
{
    MessageOnlyAlert script;
    public Text titleText;
    public Text player_1_Name;
    public Text player_1_Score;

    public Text player_2_Name;
    public Text Player_2_Score;
    public Image badge_P1;
    public Image badge_P2;


    // Start is called before the first frame update
    void Start()
    {
        Sound_Manager.Instance.PlaySound(GameController.Instance.scoreCaluclationmusic, false);
        ClueManager.Instance.questionList.Clear();
        SendPushNotificationFromUpshot();


    }

    public void OnHomeButtonClick()
    {
        // Records that Main is being entered from gameplay before the scene load starts.
        Globals.Instance.nameofScreen = Globals.comingFrom.GamePlay;
        StartCoroutine(Globals.Instance.LoadScene("Main", true));
    }

    public void OnLeaderBoardClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option");

        if (Globals.Instance.isFriends_available_leaderboard)
        {
            // The leaderboard instance is parented to the Globals canvas with worldPositionStays
            // false, so it keeps its prefab layout.
            RectTransform tempRectTransform = Globals.Instance.Instantiate<RectTransform>("LeaderBoard", false);

            tempRectTransform.transform.SetParent(Globals.Instance.canvas.transform, false);
        }
        else
        {
            // With no friends available, a 1024 by 640 message is shown instead, and it removes
            // itself after two seconds.
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("Challenge friends and come here to see how you rank");
            script.SetSize(new Vector2(1024f, 640f));
            script.SetDestroyTime(2f);
        }
    }
    public void OnShareButtonClick()
    {
        PelsaTec.CreateEvent(" ", "ShareResult");
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option");
        GameController.Instance.OnShareSimpleText(" I just won against " + Globals.Instance.opponentName + " in Millionaire Ultimate Challenge. Challenge your friends and win big!");
    }
    void SendPushNotificationFromUpshot()
    {
        Dictionary<string, object> payload = new Dictionary<string, object>();
        Dictionary<string, string> userInfo = new Dictionary<string, string>();
        userInfo.Add("PlayerID", Globals.Instance.opponentId);
        payload.Add("userInfo", userInfo);
        payload.Add("tag", "result-android");
        Dictionary<string, string> pushPayload = new Dictionary<string, string>();
        pushPayload.Add("message", Globals.Instance.userName+ " accepted your challenge and posted their score. Check out who won!");

        pushPayload.Add("validTill",System.DateTime.UtcNow.ToString());
    payload.Add("pushPayload",pushPayload);
        var json=Json.Serialize(payload);
        PelsaTec.GenerateInstantPushPayload(json);
    }
}
