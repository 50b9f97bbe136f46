/*
 * Collects the player's name and counts down the characters left out of 21. On OK, a non-empty
 * name is stored, any friend details saved from a deeplink are sent, and the user info is sent as
 * JSON before the panel is destroyed. An empty name shows a short alert instead and keeps the
 * panel open.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class UserNamePanel : MonoBehaviour 
{
	private string userName;
	public Text numberText;
	private int inputLength = 21;
	public Button closeButton;
	private MessageOnlyAlert script;
	public InputField userinput;

	void Start () 
	{
		userinput.text = Data.Instance.userName;
	}

	public void GetName(string name)
	{
		// Kept for OnOkButtonClick, which accepts only a non-empty value.
		userName = name;
		// Characters left out of 21; goes negative if the input is longer.
		inputLength = 21 - name.Length;
		numberText.text = inputLength.ToString ();
	}

	public void OnOkButtonClick()
	{
		SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
		if (!string.IsNullOrEmpty(userName))
		{	
			Data.Instance.isFirstlaunch = false;
			Globals.Instance.userName = userName;

			//newly added code for deep linking
			if (Globals.Instance.friendDetailsFromDeepLink.Count == 2) 
			{
				// Runs only when the deeplink handler stored both name and udid while no user name
				// existed yet.
				ServerController.Instance.SetFriendForId (Globals.Instance.friendDetailsFromDeepLink["udid"], Globals.Instance.friendDetailsFromDeepLink["name"]);
			}

			Dictionary<string, string> details = new Dictionary<string, string>();
			details.Add (USUserInfoConstants._userName,Data.Instance.userName);
			string jsonDetails = Json.Serialize(details);
			PelsaTec.SetUserInfo(jsonDetails);

			// Reached only on success; the empty-name branch leaves the panel open for another
			// try.
			Destroy (this.gameObject);
		} else
		{
			script = Globals.Instance.ShowMessageOnlyAlert ().SetMessage ("Please Enter your Name");
			script.SetSize (new Vector2 (1125, 675));
			script.SetDestroyTime (.5f);
		}

	}

	public void OnPrivacyButtonClick()
	{
		SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
		Application.OpenURL("https://www.gamestudio.example/corp/privacy.html");
	}

	public void OnTermofSerivceClick()
	{
		SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
		Application.OpenURL("https://www.gamestudio.example/corp/tos.html");
	}

	public void OnCloseButtonClick()
	{
		Destroy (this.gameObject);
	}
	
}
