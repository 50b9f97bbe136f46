/*
 * Drives the confirm-answer popup. Start shrinks and moves the shared countdown timer display. The
 * confirm button either hands control to the game controller or runs a fixed tutorial step. The
 * retry button re-enables the options and puts the timer back where it was. Every path that closes
 * the popup destroys its own game object.
 */
using UnityEngine;

public class ConfirmAnswer : MonoBehaviour
{

    void Start()
    {
        // Start sets the timer to 0.78 scale at (-10, 270), and RetryAnswer restores it to scale 1
        // at (0, -80), so the two pairs of values must be changed together.
        UIController.Instance.counterDowntimer.transform.localScale = new Vector3(0.78f, 0.78f, 0);
        UIController.Instance.counterDowntimer.transform.localPosition = new Vector3(-10f, 270f, 0);
    }

    public void OnConfirmClick()
    {
        // Outside the tutorial the controller decides what happens next; inside it the popup runs
        // its own scripted sequence instead.
        if (!Data.Instance.canShowTutorial)
        {
            GameController.Instance.ConfirmToProceedToNextAnswer();
            Destroy(gameObject);
        }
        else
        {
            TutorialConfirmClick();

        }
    }

    private void TutorialConfirmClick()
    {
        GameController.Instance.highlightPanel.SetActive(false);
        GameController.Instance.TutorialArrow.gameObject.SetActive(false);
        Destroy(GameController.Instance.tutorialConfirmAnswerpanel);
        Destroy(gameObject);
        // The tutorial counter only advances on the first question (questionCount 0).
        // DisplayQuestion uses that counter to index its four built-in tutorial questions.
        if (GameController.Instance.questionCount == 0)
        {
            GameController.Instance.tutorialquestioncount++;
        }
        // In the tutorial, option 0 is always marked correct, and its text, letter and colon are
        // recoloured black before the question and options are removed.
        GameController.Instance.optionsScript.optionsList[0].GetComponent<UnityEngine.UI.Image>().sprite = UIController.Instance.correctImage;
        GameController.Instance.optionsScript.optionsList[0].GetComponentInChildren<UnityEngine.UI.Text>().color = new Color(0 / 255f, 0 / 255f, 0 / 255f);
        GameController.Instance.optionsScript.optionABCD[0].color = new Color(0 / 255f, 0 / 255f, 0 / 255f);
        GameController.Instance.optionsScript.colon[0].color = new Color(0 / 255f, 0 / 255f, 0 / 255f);

        GameController.Instance.RemoveQuestion();
        GameController.Instance.RemoveOptions();
    }

    public void RetryAnswer()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option");
        // During the tutorial, retry only plays the tap sound and leaves the popup open.
        if (!Data.Instance.canShowTutorial)
        {
            for (int i = 0; i < GameController.Instance.optionsScript.optionsList.Length; i++)
            {
                if (GameController.Instance.optionsScript.optionsList[i] != null)
                { GameController.Instance.optionsScript.optionsList[i].interactable = true;
                }
            }
            // Recolours the chosen option's text white and its letter and colon amber (255, 183,
            // 0). These arrays are indexed by userchoice, so it must be a valid option index.
            GameController.Instance.optionsScript.optionsList[GameController.Instance.userchoice].GetComponentInChildren<UnityEngine.UI.Text>().color = new Color(255 / 255f, 255 / 255f, 255 / 255f);
            GameController.Instance.optionsScript.optionABCD[GameController.Instance.userchoice].color = new Color(255 / 255f, 183 / 255f, 0 / 255f);
            GameController.Instance.optionsScript.colon[GameController.Instance.userchoice].color = new Color(255 / 255f, 183 / 255f, 0 / 255f);

            // The popup closes and the timer layout is restored only when this is not the first
            // confirmation or a retry was already clicked. Otherwise the options are re-enabled
            // but the popup stays.
            if (!GameController.Instance.isConfirmanswerFirst || UIController.Instance.isRetryAnswerClicked)
            {
                GameController.Instance.isOptionClicked = false;
                GameController.Instance.isConfirmanswerFirst = true;
                GameController.Instance.answerTobeRemoved.GetComponent<UnityEngine.UI.Image>().sprite = UIController.Instance.normalImage;

                UIController.Instance.counterDowntimer.transform.localScale = new Vector3(1f, 1f, 0);
                UIController.Instance.counterDowntimer.transform.localPosition = new Vector3(0f, -80f, 0);
                Destroy(gameObject);
            }
        }
    }
}
