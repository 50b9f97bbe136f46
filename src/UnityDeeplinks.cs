using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UnityDeeplinks : MonoBehaviour {
	public Text deeplinkText;

	// Use this for initialization
	void Awake () {
		// Kept across scene loads so app links still reach onDeeplink after a scene change.
		DontDestroyOnLoad (this.gameObject);
	}


	void Start () {

	}

	public void onDeeplink (string deeplink)
	{
		string appId = string.Empty;
		appId = deeplink.Split(':')[1];


		char c = ':';
		// The part after the first ':' holds '&'-separated key=value pairs; only the values are
		// kept, in order, so the name must come first and the udid second.
		List<string> result = GetValuesFromUrl(deeplink, c);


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

	private List<string> GetValuesFromUrl(string url, char c)
	{
		string[] values = url.Split(c);

		List<string> returnList1 = new List<string>();
		char c1 = '&';
		string[] values1 = values[1].Split(c1);
		foreach (string val1 in values1)
		{
			char c2 = '=';
			string[] values2 = val1.Split(c2);
			// Each pair must contain '='; a pair without it throws IndexOutOfRangeException.
			returnList1.Add(values2[1]);
		}
		return returnList1;
	}
}
