/*
 * Counts down the per-question time from ClueManager.questionTimer while canStartCountDownTimer is
 * set. Before each step it subtracts any time that GameController recorded as spent in the
 * background. When the count drops below zero outside the tutorial, the answer buttons are
 * disabled and the round ends. If no option was clicked, the game-over screen follows 1.5 seconds
 * later; otherwise the pending answer is confirmed. ResetCountDownTimer restores the full time for
 * the next question.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public bool canStartCountDownTimer;
    public float countDownTimer;
    static Timer mInstance;
    public static Timer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = GameObject.Find("Timer").GetComponent<Timer>();
            }
            return mInstance;
        }
    }
    // Use this for initialization
    void Start()
    {
    countDownTimer = ClueManager.Instance.questionTimer;
    }

    // Update is called once per frame
    void Update()
    {
        if (canStartCountDownTimer)
        {
            UpdateCountDownTimer(Time.deltaTime);
        }
    }

    void UpdateCountDownTimer(float time)
    {
        if (GameController.Instance.backGroundTime > 0)
        {
            // A round that has already timed out is left as it is.
            if (countDownTimer >= 0)
            {
                countDownTimer -= GameController.Instance.backGroundTime;
                // Clamping to 0 lets the frame subtraction below still cross zero in the same
                // call. For example, 5 seconds left and 8 in the background gives 0, then
                // -deltaTime, which triggers the timeout.
                countDownTimer = (countDownTimer > 0) ? countDownTimer : 0;
            }
            GameController.Instance.backGroundTime = 0;
        }
        // Because of this check the timeout branch runs on only one frame; once the count is
        // negative, later frames skip it.
        if (countDownTimer >= 0)
        {
            countDownTimer -= time;

            if (countDownTimer < 0)
            {
                if (!Data.Instance.canShowTutorial)
                {
                for (int i = 0; i < GameController.Instance.optionsScript.optionsList.Length; i++)
                {
                    if (GameController.Instance.optionsScript.optionsList[i] != null)
                    {
                        GameController.Instance.optionsScript.optionsList[i].interactable = false;
                    }
                }
                        TimerImplementationSteps();
                }
            }
        }
    }
    void TimerImplementationSteps()
    {
        GameController.Instance.GetFinalScore();
        if (!GameController.Instance.isGameend)
        {
            if (!GameController.Instance.isOptionClicked)
            {
                GameController.Instance.GetFinalScore();
                canStartCountDownTimer = false;
                SoundSFXManager.Instance.PlaySfx("sfx_incorrect answer", false);
                // Invoke looks the method up by name, so showGameoverScreen must keep this exact
                // spelling.
                Invoke("showGameoverScreen", 1.5f);
            }
            else if (!GameController.Instance.insideConfirmans)
            {
                // If insideConfirmans is false, the chosen answer is confirmed, and the retry flag
                // and confirm panel are cleared.
                GameController.Instance.ConfirmToProceedToNextAnswer();
                if (UIController.Instance.isRetryAnswerClicked)
                {
                    UIController.Instance.isRetryAnswerClicked = false;
                }
                Destroy(GameController.Instance.confirmAnswerPanel);
            }
        }
    }
    void showGameoverScreen()
    {
        GameController.Instance.ShowGameOverScreen();
    }
    public void ResetCountDownTimer()
    {
        countDownTimer = ClueManager.Instance.questionTimer;
        // Clearing insideConfirmans lets a timeout on the next question confirm an answer again.
        GameController.Instance.insideConfirmans = false;
    }
}
