/*
 * Sends a reminder push to one friend when its button is tapped. OnRemindClicked plays a tap sound
 * and builds a payload for the id held in udid. The payload nests userInfo with the target
 * PlayerID, the tag challenge-android, and a pushPayload with a message built from
 * Data.Instance.userName and the current UTC time as validTill. It is serialized with MiniJSON and
 * passed to PelsaTec.GenerateInstantPushPayload.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RemindFriend : MonoBehaviour
{
    public Text name;
    public string udid;

    public void OnRemindClicked()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option");
        SendPushNotificationFromUpshot(udid);

        
    }
    void SendPushNotificationFromUpshot(string opponentId)
    {
        Dictionary<string, object> payload = new Dictionary<string, object>();
        Dictionary<string, string> userInfo = new Dictionary<string, string>();
        userInfo.Add("PlayerID", opponentId);
        payload.Add("userInfo", userInfo);
        payload.Add("tag", "challenge-android");
        Dictionary<string, string> pushPayload = new Dictionary<string, string>();
        pushPayload.Add("message", Data.Instance.userName + " has reminded you to beat their score in Who Wants to be a Millionaire. Up for it? Play now! ");
        pushPayload.Add("validTill",System.DateTime.UtcNow.ToString());
    payload.Add("pushPayload",pushPayload);
        var json=Json.Serialize(payload);
        PelsaTec.GenerateInstantPushPayload(json);
    }
}
