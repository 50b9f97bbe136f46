/*
 * Keeps one object alive across scenes to receive deep links. It reads a friend's name and id from
 * the link's query values and either sends them to the server or stores them until the player has
 * a name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UnityDeeplinks : MonoBehaviour {
	public Text deeplinkText;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad (this.gameObject);
	}


	void Start () {

	}

	public void onDeeplink (string deeplink)
	{
		List<string> result = GetValuesFromUrl(deeplink, ':');


		if (!string.IsNullOrEmpty (Data.Instance.userName))
		{
			
			ServerController.Instance.SetFriendForId (result [1],result [0]);	
		}
		else
		{
			// Stored until a name is entered; UserNamePanel sends them once it holds both keys.
			Globals.Instance.friendDetailsFromDeepLink ["name"] = result [0];
			Globals.Instance.friendDetailsFromDeepLink ["udid"] = result [1];

		}

		deeplinkText.text = result [1]+result [0];
	}

	/// <summary>
	/// Values are taken by position after the first colon and the keys are ignored:
	/// "app:name=x&amp;udid=7" gives ["x", "7"].
	/// </summary>
	private List<string> GetValuesFromUrl(string url, char c)
	{
		string[] parts = url.Split(c);

		List<string> values = new List<string>();
		string[] pairs = parts[1].Split('&');
		foreach (string pair in pairs)
		{
			string[] keyValue = pair.Split('=');
			values.Add(keyValue[1]);
		}
		return values;
	}
}
