/*
 * Tap handler that ends the tutorial lifeline step. It hides the lifeline panel and its tap
 * prompt, starts the tutorial question, and removes the Canvas components on that panel and on the
 * highlight. It then hides itself, destroys the tutorial panel and swaps the money-screen flag for
 * the money-goal flag.
 */
using UnityEngine;
using DG.Tweening;

public class overlay : MonoBehaviour
{
    public void onButtonClick()
    {
        GameController.Instance.tutorialLifelinepanel.SetActive(false);
        GameController.Instance.tutorialLifelinescript.TapText.gameObject.SetActive(false);
        GameController.Instance.TutorialStartQuestion();
        GameController.Instance.highlightPanel.SetActive(false);
        Destroy(GameController.Instance.tutorialLifelinescript.gameObject.GetComponent<Canvas>());
        Destroy(GameController.Instance.highlightPanel.GetComponent<Canvas>());
        this.gameObject.SetActive(false);
        Destroy(GameController.Instance.tutorialPanel);
        GameController.Instance.tutorialMoneyScreen = false;
        GameController.Instance.tutorialmoneyGoalScreen = true;
    }
}
