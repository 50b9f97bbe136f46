/*
 * Runs the walk-away prompt. Start locks both buttons during the tutorial; otherwise it shows the
 * current score, and in both cases it plays one of two voice clips chosen by question number.
 * Update counts down from GameConstants.MAX_TIMER_COUNT_EXIT and calls Resume at zero, so ignoring
 * the prompt resumes play. ExitGame stops the shared Timer and opens the game over screen, while
 * Resume restarts the Timer and replays the question sound.
 */
using UnityEngine;

public class ConfirmExit : MonoBehaviour
{
    public UnityEngine.UI.Text timerText;
    public UnityEngine.UI.Text moneyText;
    public UnityEngine.UI.Image timerImage;
    public GameObject yesButton;
    public GameObject noButton;
    public GameObject tutorialArrow;
    float countDowntimer = GameConstants.MAX_TIMER_COUNT_EXIT;

    void Start()
    {
        if (Data.Instance.canShowTutorial)        
        {
            yesButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            noButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }

        else
        {
            moneyText.text = ""+Globals.Instance.ConvertBytesToString(GameController.Instance.score);
        }

        // Questions numbered up to 6 use the first clip, and later ones use the second.
        if(GameController.Instance.questionCount <= 6)
        {
            Sound_Manager.Instance.PlaySound(GameController.Instance.walkAwaySound1);
        }
        else
        {
            Sound_Manager.Instance.PlaySound(GameController.Instance.walkAwaySound2);
        }
    }

    public void ExitGame()
    {
        GameController.Instance.iswalkwayClicked = true;
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option");
        GameController.Instance.ShowGameOverScreen();
      Timer.Instance.canStartCountDownTimer = false;
        Destroy(gameObject);
    }

    public void Resume()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option");
        GameController.Instance.PlayQuestionSound(GameController.Instance.questionCount);
        Timer.Instance.canStartCountDownTimer = true;
        Destroy(gameObject);
    }

    void Update()
    {
        // The countdown is frozen during the tutorial. Returning once it reaches zero keeps Resume
        // from being called again on later frames.
        if (Data.Instance.canShowTutorial || countDowntimer <= 0)        
            return;
        
        countDowntimer -= Time.deltaTime;
        timerText.text = "" + Mathf.Round(countDowntimer);
        // The fill goes from 1 down to 0 as the prompt's time runs out.
        timerImage.fillAmount = countDowntimer / GameConstants.MAX_TIMER_COUNT_EXIT;

        if (countDowntimer <= 0)
        {
            Resume();
        }   
    }
}
