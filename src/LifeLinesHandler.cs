using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Drives the three lifeline buttons; each click branches on Data.Instance.canShowTutorial into a
/// live-game path or a scripted tutorial path.
/// </summary>
public class LifeLinesHandler : MonoBehaviour
{
    #region Serialised Fields
    public GameObject button5050;// 50-50 Button gameobjec is assigned for each lifeline
    public GameObject buttonUsed5050;// 50-50 Button inactive image gameobjec is assigned for each lifeline
    public GameObject audiencePoll;// Audience poll Button gameobjec is assigned for each lifeline
    public GameObject buttonAudienceused;// Audience poll Button inctive image gameobjec is assigned for each lifeline
    public GameObject retryAnswer;// Retry Answer Button gameobjec is assigned for each lifeline
    public GameObject retryAnsUsed;// Retry Answer Button inactive image gameobjec is assigned for each lifeline
    #endregion
    #region Public Fieds
    public GameObject tutorialPanel; // Reference for the tutorialPanel gameobject while tutorial process is ongoing
    public GameObject tutorial5050; // Reference for the tutorial5050 Text gameobject while tutorial process is ongoing
    public GameObject tutorialRetry;// Reference for the tutorialRetry Text gameobject while tutorial process is ongoing
    public GameObject tutorialAudience; // Reference for the tutorial Audience Text gameobject while tutorial process is ongoing
    public GameObject tutorial5050Arrow; // Reference for the tutorial lifeline5050 Arrow gameobject while lifeline5050 tutorial process is ongoing
    public GameObject tutorialRetryArrow; // Reference for the tutorial lifelineretry Arrow gameobject while lifelineretry tutorial process is ongoing
    public GameObject tutorialAudienceArrow; // Reference for the tutorial lifelineaudience Arrow gameobject while lifelineaudience tutorial process is ongoing
    #endregion
    #region private fields
    /// <summary>
    /// Audience Poll values for the tutorial only, one per pie slice by index; they sum to 100 and
    /// must have at least as many entries as audiencePollmain or the loop below throws.
    /// </summary>
    private int[] percentage = new int[] { 60, 20, 15, 5 }; // percentage of Audience Poll value
    #endregion
    #region OnRetryAnswerClick
    /// <summary>
    /// Executes when clicking on the Retry Answer Button
    /// </summary>
    public void OnRetryAnswerClick()//Assign to the retain Lifeline button
    {
        // Disabled first so a second tap cannot decrement lifeLinecount twice before the state
        // below is set.
        retryAnswer.GetComponent<Button>().interactable = false;
        // Play Retry Answer  sound
        SoundSFXManager.Instance.PlaySfx("sfx_lifeline_x2", false);
        // decrease the LifeLine Count
        GameController.Instance.lifeLinecount--;
        // Live game: records which question the lifeline was used on and locks it; otherwise the
        // tutorial path runs.
        if (Data.Instance.canShowTutorial == false)
        {
            // Stored one ahead of questionCount, so the recorded value is the question number
            // counted from 1 (questionCount 0 gives 1).
            GameController.Instance.questionDoubledip = GameController.Instance.questionCount + 1;
            GameController.Instance.islifelineUsed = true;
            UIController.Instance.mTbuttonDoubledipUsed.SetActive(true);
            retryAnswer.GetComponent<Button>().interactable = false;
            retryAnsUsed.SetActive(true);
            UIController.Instance.isRetryAnswerClicked = true;
            UIController.Instance.isRetryAnswerinteractable = false;
        }
        else
        {
            // Tutorial path leaves islifelineUsed and questionDoubledip untouched; only tutorial
            // flags are set.
            TutorialRetry();
        }
    }
    /// <summary>
    /// Executes when clicking on the Retry Answer Button during the tutorial
    /// </summary>
    private void TutorialRetry()
    {
        // Disable the gameobjects and Enable the Arrow
        GameController.Instance.lifeLinescript.tutorialRetry.SetActive(false);
        GameController.Instance.lifeLinescript.tutorialPanel.gameObject.SetActive(false);
        GameController.Instance.highlightPanel.SetActive(false);
        UIController.Instance.mTbuttonDoubledipUsed.SetActive(true);
        GameController.Instance.tutorialLifelinepanel.SetActive(false);
        retryAnsUsed.SetActive(true);
        UIController.Instance.isTutorialretryAnswerclicked = true;
        GameController.Instance.lifeLinescript.tutorialRetryArrow.SetActive(false);
        GameController.Instance.TutorialArrow.gameObject.SetActive(true);
        // Moves the shared tutorial arrow to the next tutorial target once the retry overlay is
        // hidden.
        GameController.Instance.TutorialArrow.transform.localPosition = new Vector3(-350, -180);
    }
    #endregion
    #region On5050Click
    /// <summary>
    /// Executes when clicking on the 50/50 Button
    /// </summary>
    public void On5050ButtonClick()//Assign to the 50-50 lifeline button
    {
        // Play fifthfity  sound
        SoundSFXManager.Instance.PlaySfx("sfx_lifeline_5050", false);
        // Disabled before the count decrement so repeated taps cannot spend more than one
        // lifeline.
        button5050.GetComponent<Button>().interactable = false;
        // decrease the LifeLine Count
        GameController.Instance.lifeLinecount--;
        if (Data.Instance.canShowTutorial == false)
        {

            // One-based question number on which 50/50 was used, same offset as the retry
            // lifeline.
            GameController.Instance.question5050 = GameController.Instance.questionCount + 1;
            GameController.Instance.islifelineUsed = true;
            UIController.Instance.is5050interactable = false;
            UIController.Instance.mTbuttonUsed5050.SetActive(true);
            buttonUsed5050.SetActive(true);
            // Live removal of two answers is left to UIController; this class only updates button
            // state.
            UIController.Instance.On5050Click();
        }
        else
        {
            // Tutorial path hides two fixed options instead of asking UIController.
            Excecute5050();
        }
    }
    /// <summary>
    /// Executes when clicking on the Lifeline Buttonton 50-50 according To the Tutorial
    /// </summary>
    private void Excecute5050()
    {
        // Disable GameObjects and Enable the arrow
        GameController.Instance.lifeLinescript.tutorialPanel.gameObject.SetActive(false);
        GameController.Instance.lifeLinescript.tutorial5050.SetActive(false);
        GameController.Instance.highlightPanel.SetActive(false);
        GameController.Instance.tutorialLifelinepanel.SetActive(false);
        UIController.Instance.mTbuttonUsed5050.SetActive(true);
        GameController.Instance.lifeLinescript.tutorial5050Arrow.SetActive(false);
        GameController.Instance.TutorialArrow.gameObject.SetActive(true);
        GameController.Instance.TutorialArrow.transform.localPosition = new Vector3(-350, -180);
        // Raised to sibling index 10 so the arrow draws above the other tutorial UI under the same
        // parent.
        GameController.Instance.TutorialArrow.transform.SetSiblingIndex(10);
        // Option removal is delayed so the arrow and overlay changes show first.
        InvokeTutorial5050();
    }
    /// <summary>
    /// Invokes the Tutorial5050 Method
    /// </summary>
    void InvokeTutorial5050()
    {
        // Called by name through Invoke; renaming Tutorial5050 breaks this call silently.
        Invoke("Tutorial5050", 0.5f);
    }
    /// <summary>
    /// Executes when clicking on the Lifeline Buttonton 50-50 according To the Tutorial after complited the animation
    /// </summary>
    private void Tutorial5050()
    {
        // Disable the Buttons
        UIController.Instance.isTutorialretryAnswerclicked = false;
        button5050.GetComponent<Button>().interactable = false;
        buttonUsed5050.SetActive(true);
        // The tutorial always hides options at indexes 1 and 2, so the tutorial question must keep
        // its correct answer outside those slots; optionsList needs at least three entries.
        GameController.Instance.optionsScript.optionsList[1].gameObject.SetActive(false);
        GameController.Instance.optionsScript.optionsList[2].gameObject.SetActive(false);
        UIController.Instance.isTutorial5050Clicked = true;
    }
    #endregion
    #region OnAudiencePollClick
    /// <summary>
    /// Executes when clicking on the AudiencePollClick Button
    /// </summary>
    public void OnAudiencePollButtonClick()//Assign to the Audience lifeline button
    {
        audiencePoll.GetComponent<Button>().interactable = false;
        // Play the sound for Audience Poll
        SoundSFXManager.Instance.PlaySfx("sfx_lifeline_audience", false);
        // Decrease the LifeLine Count
        GameController.Instance.lifeLinecount--;
        if (Data.Instance.canShowTutorial == false)
        {
            GameController.Instance.questionAudiencePoll = GameController.Instance.questionCount + 1;
            GameController.Instance.islifelineUsed = true;
            UIController.Instance.isAudiencepollClicked = true;
            UIController.Instance.isAudiencepollinteractable = false;
            UIController.Instance.mTbuttonAudiencePollused.SetActive(true);
            buttonAudienceused.SetActive(true);
            UIController.Instance.OnAudiencePollClick();
        }
        else
        {
            // Tutorial path fills the poll with the fixed percentage table, not UIController's
            // live poll.
            ExcecuteAudiencePoll();
        }
    }
    /// <summary>
    /// Executes when clicking on the Exceute AudiencePollClick Button acoording to the Tutorial
    /// </summary>
    private void ExcecuteAudiencePoll()
    {
        // Disable GameObjects and Enable the Arrow 
        GameController.Instance.lifeLinescript.tutorialPanel.gameObject.SetActive(false);
        GameController.Instance.lifeLinescript.tutorialAudience.SetActive(false);
        GameController.Instance.lifeLinescript.tutorialAudienceArrow.SetActive(false);
        GameController.Instance.TutorialArrow.gameObject.SetActive(true);
        // Arrow goes further left than the other lifelines' tutorial arrow, at x -525.
        GameController.Instance.TutorialArrow.transform.localPosition = new Vector3(-525, -180);
        GameController.Instance.TutorialArrow.transform.SetSiblingIndex(10);
        TutorialAudiencePoll();
    }
    /// <summary>
    /// Executes when clicking on the Tutorial AudiencePollClick Button to process the AudiencePollClick according to the percentage ans tutoria;
    /// </summary>
    private void TutorialAudiencePoll()
    {
        // Disable the game obh=jects
        GameController.Instance.highlightPanel.SetActive(false);
        // Tutorial overlays are hidden before the poll bars animate so the bars are visible.
        GameController.Instance.tutorialLifelinepanel.SetActive(false);
        buttonAudienceused.SetActive(true);
        UIController.Instance.isTutorialretryAnswerclicked = false;
        // calculate the percentage and pie fill amount
        for (int i = 0; i < UIController.Instance.audiencePollmain.Count; i++)
        {
            UIController.Instance.audiencePollmain[i].SetActive(true);
            UIController.Instance.audiencePollTextmain[i].SetActive(true);
            // Concatenating with string.Empty turns the int into text, for example 60 becomes
            // "60%".
            UIController.Instance.audiencePollTextmain[i].GetComponent<Text>().text = string.Empty + percentage[i] + "%";
            // Fill goes from 0 to 1, so 60 becomes 0.6, tweened over one second.
            UIController.Instance.audiencePollmain[i].GetComponent<Image>().DOFillAmount((float)percentage[i] / 100, 1);
        }
        UIController.Instance.isTutorialaudiencepollClicked = true;
        UIController.Instance.isTutorialretryAnswerclicked = false;
        UIController.Instance.mTbuttonAudiencePollused.SetActive(true);
    }
    #endregion
}
