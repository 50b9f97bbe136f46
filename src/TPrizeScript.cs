/*
 * Handles the buttons on the tutorial's closing prize screen. One shows an interstitial ad and
 * returns to the Main scene; the other logs a prizes play-mode event and then hands off through
 * Globals.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TPrizeScript : MonoBehaviour {

	public GameObject border;
	public Button closeButton;
	public Button notButton;
    public Button playforPrizes;

	/// <summary>
	/// Clears the tutorial flag as soon as this screen starts, so later games take the non-tutorial
	/// path.
	/// </summary>
	void Start () {
        if (Data.Instance.canShowTutorial)
        {
            Data.Instance.canShowTutorial = false;
        }
    }

	public void OnButtonClick()
	{
        ADHelper.Instance.ShowInterstitial();
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        Globals.Instance.nameofScreen =Globals.comingFrom. GamePlay;
        SceneManager.LoadScene("Main");
	}

    public void OnPrizeButtonClick()
	{
		SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
		var details = new System.Collections.Generic.Dictionary<string, string>();
		details.Add("Type", "Prizes");
		var jsonDetails = MiniJSON.Json.Serialize(details);
		PelsaTec.CreateEvent(jsonDetails, "PlayMode", false);
		Globals.Instance.LaunchSkillz();
	}

	public void StartBorderAnimation()
	{
		border.SetActive(true);
	}
}
