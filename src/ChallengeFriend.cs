/*
 * Shows one friend's name and starts a challenge with that friend when its button is tapped. The
 * tap plays a sound and asks ClueManager to load a loading image. The callback then either fills
 * Globals with this friend as the opponent of a Social challenge and loads Gameplay, or shows a
 * server error alert that removes itself after two seconds. In both cases it destroys the loading
 * object it was given.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the challenge tab. Its button starts a challenge with that friend.
/// </summary>
public class ChallengeFriend : MonoBehaviour
{
    public Text name;
    public string opponentname;
    [HideInInspector] public string udid;
    MessageOnlyAlert script;

    void Start()
    {
        name.text = opponentname;
    }

    public void OnChallengeClicked()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        StartCoroutine(ClueManager.Instance.LoadLoadingImage(LoadingCallBack, false));
    }

    void LoadingCallBack(bool success, GameObject go)
    {
        if (success)
        {
            Globals.Instance.isChallengeInitiatingPlayer = true;
            Globals.Instance.dummyChallenge = false;
            Globals.Instance.opponentId = udid;
            Globals.Instance.opponentName = opponentname;
            Globals.Instance.GameMode = Globals.GameModes.Social;
            StartCoroutine(Globals.Instance.LoadScene("Gameplay", true));
        }
        else
        {
            script = Globals.Instance.ShowMessageOnlyAlert().SetMessage("There was an issue with server! Try again.");
            script.SetSize(new Vector2(1024f, 640f));
            script.SetDestroyTime(2f);
        }
        Destroy(go);
    }
}
