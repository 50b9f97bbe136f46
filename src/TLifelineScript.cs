/*
 * Drives the tutorial's tap-through overlay. Each tap on the screen runs one step in a chain of
 * GameController flags, and each handler clears its own flag and raises the next one. The
 * money-screen and goal steps lead into the question panel. The walk-away steps end in a sample
 * game-over screen, whose points, bonus and penalty rows are explained in turn before an end panel
 * appears and the submit button returns. Delayed steps run through Invoke with the method name as
 * a string, so renaming those methods makes them stop running without any error.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TLifelineScript : MonoBehaviour {

    public Text lifelinetext;
    public Button TapButton;
    public Text TapText;
    public GameObject Background;
    GameObject tutorialgameOverpanel;
    /// <summary>
    /// Set in TutorialGameOverScreen and read again in InvokeDestroyEndpanel, so the end-panel step
    /// needs the game-over screen to have been built by this same instance first.
    /// </summary>
    GameOver gameOverScript;


    /// <summary>
    /// The flags are tested in a fixed order and only the first true one is handled, so a later
    /// flag raised at the same time waits for another tap. When no flag is set, the tap counts as
    /// the normal lifeline prompt: the button hides and control passes back to GameController.
    /// </summary>
    public void OnScreenTap()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
        if (GameController.Instance.tutorialMoneyScreen)
        {
            ExcecuteTutorialMoneyScreen();
        }
        else if (GameController.Instance.tutorialmoneyGoalScreen)
        {
            ExcecuteTutorialGoal();
        }
        //end of timer
        else if (GameController.Instance.istutorialPoints)
        {
            TutorialPoints();
        }
        else if (GameController.Instance.istutorialBonus)
        {
            ExcecuteTutorialBonus();
        }
        //end of time bonus
        else if (GameController.Instance.istutorialPenality)
        {
            TutorialPenality();
        }
        //end of penality
        else if (GameController.Instance.isTutorialWalkawayClicked)
        {
            GameController.Instance.isTutorialWalkawayClicked = false;
            UIController.Instance.tutorialConfirmExit.tutorialArrow.transform.localPosition = new Vector3(100, -300);
            GameController.Instance.tutorialLifelinescript.lifelinetext.text = "Press red to return to game.";
            GameController.Instance.isTutorialWalkawayOkClicked = true;
        }
        else if (GameController.Instance.isTutorialWalkawayOkClicked)
        {
            GameController.Instance.isTutorialWalkawayOkClicked = false;
            InvokeTutorialGameOverScreen();
            GameController.Instance.isTutorialWalkawayCancelClicked = true;
        }
        else
        {
            TapButton.gameObject.SetActive(false);
            GameController.Instance.invokeforLifeline();
        }
    }

    /// <summary>
    /// Leaves the money screen for the first tutorial question and arms the goal step, so the next
    /// tap runs ExcecuteTutorialGoal.
    /// </summary>
    void ExcecuteTutorialMoneyScreen()
    {
        GameController.Instance.tutorialLifelinepanel.SetActive(false);
        GameController.Instance.tutorialLifelinescript.TapText.gameObject.SetActive(false);

        GameController.Instance.TutorialStartQuestion();
        GameController.Instance.highlightPanel.SetActive(false);

        TapButton.gameObject.SetActive(false);
        GameController.Instance.tutorialMoneyScreen = false;
        GameController.Instance.tutorialmoneyGoalScreen = true;
    }

    /// <summary>
    /// Unlike the money step, this turns the tap button back on while hiding only its text, then
    /// opens the question panel.
    /// </summary>
    void ExcecuteTutorialGoal()
    {
        GameController.Instance.tutorialmoneyGoalScreen = false;
        GameController.Instance.tutorialLifelinepanel.SetActive(false);
        GameController.Instance.tutorialLifelinescript.TapText.gameObject.SetActive(false);
        GameController.Instance.tutorialLifelinescript.TapButton.gameObject.SetActive(true);
        GameController.Instance.TutorialQuestionPanel();
    }

    void InvokeTutorialGameOverScreen()
    {
        Invoke("TutorialGameOverScreen", 1f);
    }

    void TutorialGameOverScreen()
    {
        // Destroy only takes effect at the end of the frame, so the canvas children keep their
        // indexes while the loop runs. Stopping at childCount - 1 leaves the last child of the
        // canvas in place.
        Destroy(UIController.Instance.tutorialConfirmExit.gameObject);
        int childCount = Globals.Instance.canvas.transform.childCount;
        for (int i = 0; i < (childCount - 1); i++)
        {
            Destroy(Globals.Instance.canvas.transform.GetChild(i).gameObject);
        }
        // The overlay is hidden here and shown again by TutorialPoints.
        GameController.Instance.tutorialLifelinescript.gameObject.SetActive(false);
        UIController.Instance.waveAnimation.SetActive(true);
        tutorialgameOverpanel = Instantiate(Resources.Load("Prefabs/GAmeOverScreen") as GameObject);
        tutorialgameOverpanel.transform.SetParent(Globals.Instance.canvas.transform, false);
        gameOverScript = tutorialgameOverpanel.GetComponent<GameOver>();
        // Next and submit stay hidden until InvokeDestroyEndpanel turns submit back on at the end
        // of the tutorial.
        gameOverScript.nextButton.gameObject.SetActive(false);
        gameOverScript.submitButton.gameObject.SetActive(false);
        GameController.Instance.tutorialGameoverScript = tutorialgameOverpanel.GetComponent<GameOver>();
        // Fixed sample figures: 2,000 points plus a 1,000 bonus minus a 1,000 penalty gives the
        // 2,000 total.
        GameController.Instance.tutorialGameoverScript.pointScoreText.text = "2,000";
        GameController.Instance.tutorialGameoverScript.bonusScoreText.text = "1,000";
        GameController.Instance.tutorialGameoverScript.penalityScoreText.text = "-1,000";
        GameController.Instance.tutorialGameoverScript.scoreText.text = "2,000";
    }

    /// <summary>
    /// Moves the earnings row back to sibling index 4 and the bonus row to index 13, so the bonus
    /// row draws above the lower-indexed rows while the arrow points at it. The next tap then runs
    /// ExcecuteTutorialBonus.
    /// </summary>
    void TutorialPoints()
    {
        GameController.Instance.istutorialPoints = false;
        GameController.Instance.tutorialLifelinescript.gameObject.SetActive(true);
        GameController.Instance.tutorialGameoverScript.earningsGO.transform.SetSiblingIndex(4);
        GameController.Instance.tutorialGameoverScript.bonusGO.transform.SetSiblingIndex(13);
        GameController.Instance.tutorialLifelinescript.lifelinetext.text = "This is a bonus for answering quickly and is used as a tie breaker if you and your opponent reach the same round.";
        GameController.Instance.tutorialGameoverScript.tutorialArrow.transform.localPosition = new Vector3(0, 280);
        GameController.Instance.istutorialBonus = true;
    }

    /// <summary>
    /// Same swap one row further on: bonus goes back to 4, penalty goes to 13, the arrow drops to
    /// the penalty row and the penalty step is armed.
    /// </summary>
    void ExcecuteTutorialBonus()
    {
        GameController.Instance.istutorialBonus = false;
        GameController.Instance.tutorialGameoverScript.bonusGO.transform.SetSiblingIndex(4);
        GameController.Instance.tutorialGameoverScript.penalityGO.transform.SetSiblingIndex(13);
        GameController.Instance.tutorialLifelinescript.lifelinetext.text = "There is a penalty for answering incorrectly.";
        GameController.Instance.tutorialGameoverScript.tutorialArrow.transform.localPosition = new Vector3(0, -20);
        GameController.Instance.istutorialPenality = true;
    }

    /// <summary>
    /// Last explanation step: hides the game-over panel's content, its arrow and the overlay panel,
    /// then shows the end panel.
    /// </summary>
    void TutorialPenality()
    {
        GameController.Instance.istutorialPenality = false;
        GameController.Instance.tutorialGameoverScript.Panel.SetActive(false);
        GameController.Instance.tutorialGameoverScript.tutorialArrow.SetActive(false);
        GameController.Instance.tutorialLifelinepanel.SetActive(false);
        TutorialEndScreen();
    }

    void InvokePlayforPrizes()
    {
        Invoke("PlayforPrizesPanel", 1.5f);
    }

    void PlayforPrizesPanel()
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/TutorialChallenge") as GameObject);
        go.transform.SetParent(Globals.Instance.canvas.transform, false);
    }

    /// <summary>
    /// The end panel is kept in GameController.confirmAnswerPanel so that InvokeDestroyEndpanel can
    /// remove it three seconds later.
    /// </summary>
    void TutorialEndScreen()
    {
        GameController.Instance.tutorialLifelinescript.TapText.gameObject.SetActive(false);
        GameController.Instance.confirmAnswerPanel = Instantiate(Resources.Load("Prefabs/TutorialEndPanel") as GameObject);
        GameController.Instance.confirmAnswerPanel.transform.SetParent(GameController.Instance.canvas.transform, false);
        Invoke("InvokeDestroyEndpanel", 3f);
    }

    /// <summary>
    /// Removing the end panel finishes the tutorial: submit comes back and its timer is allowed to
    /// show.
    /// </summary>
    void InvokeDestroyEndpanel()
    {
        Destroy(GameController.Instance.confirmAnswerPanel.gameObject);
        gameOverScript.submitButton.gameObject.SetActive(true);
        gameOverScript.canShowSubmitTimer = true;
    }
}
