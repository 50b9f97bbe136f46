using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// My Best, opened from the leaderboard: the player's best score and the date stored with it.
/// </summary>
public class MyBestBoard : MonoBehaviour
{
    public Text bestScore;
    public Text date;

    void Start()
    {
        bestScore.text = Data.Instance.playerBestscore.ToString("N0");
        PlayerScore best = Data.Instance.playerScores.Find(p => p.Score == Data.Instance.playerBestscore);
        date.text = best != null ? best.Date : string.Empty;
    }

    public void OnExitClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        Destroy(gameObject);
    }
}
