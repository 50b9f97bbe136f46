using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    public GameObject infoButton, supportButton;
    public Sprite soundOn, musicOn, vibrationOn;
    public Sprite soundOff, musicOff, vibrationOff;
    public Text soundText, musicText, vibrationText;
    public Button soundButton, musicButton, vibrationButton, profileButton;
    // Use this for initialization
    void Start()
    {
        if (Globals.Instance.canShowPlayWithFriends)
        {
            profileButton.gameObject.SetActive(true);
            profileButton.transform.localPosition = new Vector3(410f, -90f, 0);
            infoButton.transform.localPosition = new Vector3(-390f, -90f, 0);
            supportButton.transform.localPosition = new Vector3(-30f, -90f);
        }
        else
        {
            profileButton.gameObject.SetActive(false);
            infoButton.transform.localPosition = new Vector3(-200f, -90f, 0);
            supportButton.transform.localPosition = new Vector3(200f, -90f);
        }
        ChangeSoundBtnGraphics();
        ChangeMusicBtnGraphics();
        ChangeVibrationBtnGraphics();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainScreenUIController.Instance.inSettings = false;
            Destroy(gameObject);
        }
    }

    public void OnExitClick()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        MainScreenUIController.Instance.inSettings = false;
        Destroy(gameObject);
        if (MainScreenUIController.Instance.isStartgameSettingsclicked)
        {
            MainScreenUIController.Instance.startGamelogo.SetActive(true);
            MainScreenUIController.Instance.isStartgameSettingsclicked = false;
        }
    }

    public void OnSoundButtonClick()
    {
        Data.Instance.isSoundsOn = ! Data.Instance.isSoundsOn;
        ChangeSoundBtnGraphics();
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
    }
    void ChangeSoundBtnGraphics()
    {
        soundText.text = Data.Instance.isSoundsOn ? "ON" : "OFF";
        soundText.color = Data.Instance.isSoundsOn ? new Color(0.057f, 1f, 0.26f) : new Color(0.4f, 0.4f, 0.4f);
        soundButton.GetComponent<Image>().sprite = Data.Instance.isSoundsOn ? soundOn : soundOff;
    }

    public void OnMusicButtonClick()
    {
        Data.Instance.isMusicOn = !Data.Instance.isMusicOn;
        ChangeMusicBtnGraphics();
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
    }
    void ChangeMusicBtnGraphics()
    {
        musicText.text = Data.Instance.isMusicOn ? "ON" : "OFF";
        musicText.color = Data.Instance.isMusicOn ? new Color(0.057f, 1f, 0.26f) : new Color(0.4f, 0.4f, 0.4f);
        musicButton.GetComponent<Image>().sprite = Data.Instance.isMusicOn ? musicOn : musicOff;
        Sound_Manager.Instance.SettingsSoundClick();
    }
	public void OnVibrationClick()
	{
		Data.Instance.isVibrationOn = !Data.Instance.isVibrationOn;
		
		if (Data.Instance.isVibrationOn) {
			#if UNITY_EDITOR

			#elif UNITY_IOS
			Handheld.Vibrate();
			#elif UNITY_ANDROID
			Handheld.Vibrate();
			#endif
		}
		
		ChangeVibrationBtnGraphics();
		SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
	}

    void ChangeVibrationBtnGraphics()
    {
        vibrationText.text = Data.Instance.isVibrationOn ? "ON" : "OFF";
        vibrationText.color = Data.Instance.isVibrationOn ? new Color(0.057f, 1f, 0.26f) : new Color(0.4f, 0.4f, 0.4f);
        vibrationButton.GetComponent<Image>().sprite = Data.Instance.isVibrationOn ? vibrationOn : vibrationOff;
    }

    public void OnPrivacyButtonClick()
    {
        PelsaTec.CreateEvent(" ","PrivacyPolicy", false);
        Application.OpenURL("https://www.publisher.example/corp/privacy.html");
    }
    public void OnInfoButtonClick()
    {
        Application.OpenURL("http://cdn.publisher.example/games/wwtbam/en-us/content/prod/FAQ.html");
    }
    public void OnTermofSerivceClick()
    {
        PelsaTec.CreateEvent(" ", "TermsAndConditions", false);
        Application.OpenURL("https://www.publisher.example/corp/tos.html");
    }

    public void OnProfileButtonClick()
    {
        var enterNamePanel = Globals.Instance.Instantiate<UserNamePanel>("EnterNamePanel", false);
        enterNamePanel.transform.SetParent(Globals.Instance.canvas.transform, false);
        enterNamePanel.closeButton.gameObject.SetActive(true);
    }

	public void OnSupport()
	{
		string email = "support@publisher.example";
		string subject = "Millionaire%20Ultimate%20Challenge";
		string body = string.Empty;
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
}
