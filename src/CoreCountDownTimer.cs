/*
 * Mirrors the shared Timer on screen every frame as whole seconds plus a radial fill, and enlarges
 * the background on tall screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreCountDownTimer : MonoBehaviour {
    public Text countDownTimer;
    public Image countDowntimer2Image;
    public GameObject background;
	// Use this for initialization
	void Start () 
    {
        float width = Screen.width;
        float height = Screen.height;

        // A width/height ratio below 0.6 counts as a tall screen; for example, 1080/2340 is about
        // 0.46.
        if ((width / height) < 0.6f)
        {
            background.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 800);
            countDowntimer2Image.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 800);

            background.GetComponent<RectTransform>().localPosition = new Vector3(0f, 700, 0);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The int cast truncates, so 4.9 seconds shows as 4.
        countDownTimer.text = ((int)Timer.Instance.countDownTimer).ToString();

        if (Timer.Instance.canStartCountDownTimer)
        {
            // The fill only updates while the timer runs, so it holds its value while paused.
            countDowntimer2Image.fillAmount = Timer.Instance.countDownTimer / ClueManager.Instance.questionTimer;
        }
    }
}
