/*
 * Drives the four answer buttons of a question screen. Start fills their labels from
 * GameController.Instance.answers in normal play, or in the tutorial from one of four built-in
 * arrays picked by GameController.Instance.tutorialquestioncount. OnOptionClicked locks the
 * pressed button and hands the choice to GameController, or in the tutorial routes it through
 * TutorialSteps. The tutorial advances through UIController flags in a fixed order: retry-answer,
 * then 50:50, then audience poll. Each stage marks the answer, then Invoke runs a follow-up method
 * by name one second later, which clears that flag and sets the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class OptionManager : MonoBehaviour
{
    public Animator Glow1;
    public Animator Glow2;
    /// <summary>
    /// Indexed by option id 0 to 3, the value passed to OnOptionClicked; in tutorial mode Start
    /// reads the four-entry answer arrays by the same index, so more than four buttons would run
    /// past their end.
    /// </summary>
    public Button[] optionsList = new Button[4];
    /// <summary>
    /// Handed to UIController in Start as audiencePollmain; StartTutorialAudiencePollAnswer later
    /// hides every entry through that shared reference.
    /// </summary>
    public List<GameObject> audiencePoll = new List<GameObject>();
    public List<GameObject> audiencePolltext = new List<GameObject>();
    /// <summary>
    /// Letter labels per option; these and the colon labels are recolored black together with the
    /// button text whenever an option is selected or marked.
    /// </summary>
    public List<Text> optionABCD = new List<Text>();
    public List<Text> colon = new List<Text>();
    /// <summary>
    /// Indexed by option id; the tutorial steps reach it through
    /// GameController.Instance.optionsScript rather than through this field directly.
    /// </summary>
    public List<Animator> selectionGlow = new List<Animator>();
    /// <summary>
    /// Fixed tutorial labels, one array per tutorial question: answers1 is used when
    /// tutorialquestioncount is 0, answers2 when it is 1, and so on, with entry i going to button
    /// i.
    /// </summary>
    string[] answers1 = new string[] { "Lime", "Sugar", "Coconut", "Pecans" };
    string[] answers2 = new string[] { "British Columbia", "New South Wales","New Brunswick", "Ontario" };
    string[] answers3 = new string[] { "Julian Assange", "Edward Snowden", "Marcel Lehel Lazar", "Kevin Mitnick" };
    string[] answers4 = new string[] { "Pelican", "Pigeon", "Plover", "Puffin" };
    void Start()
    {
        // Publishes the poll lists to UIController before any click can arrive, since the
        // audience-poll tutorial step reads them back from there.
        UIController.Instance.audiencePollmain = audiencePoll;
        UIController.Instance.audiencePollTextmain = audiencePolltext;
        if (!Data.Instance.canShowTutorial)
        {
            for (int i = 0; i < optionsList.Length; i++)
            {
                // Live answers get a leading space; the tutorial labels below are set without one.
                optionsList[i].GetComponentInChildren<Text>().text = " "+GameController.Instance.answers[i];
            }
        }
        else
        {
            for (int i = 0; i < optionsList.Length; i++)
            {
                // Only counts 0 to 3 set a label; any other count leaves each button's text as it
                // already was.
                if (GameController.Instance.tutorialquestioncount == 0)
                {
                    optionsList[i].GetComponentInChildren<Text>().text = answers1[i];
                }
                if (GameController.Instance.tutorialquestioncount == 1)
                {
                    optionsList[i].GetComponentInChildren<Text>().text = answers2[i];
                }
                if (GameController.Instance.tutorialquestioncount == 2)
                {
                    optionsList[i].GetComponentInChildren<Text>().text = answers3[i];
                }
                if (GameController.Instance.tutorialquestioncount== 3)
                {
                    optionsList[i].GetComponentInChildren<Text>().text = answers4[i];
                }
            }
        }
    }

    public void ShowLifelines()
    {
        GameController.Instance.showLifeLines();
    }

    public void PlayAnimation()
    {
        Glow1.gameObject.SetActive(true);
        Glow2.gameObject.SetActive(true);
    }

    public void OnOptionClicked(int id)
    {
        // Vibration is gated on the player's setting, but the lock-answer sound plays either way.
        if (Data.Instance.isVibrationOn)
        {
            Handheld.Vibrate();
        }
        SoundSFXManager.Instance.PlaySfx("sfx_lockanswer");
        if (!Data.Instance.canShowTutorial)
        {
            GameController.Instance.isOptionClicked = true;
            GameController.Instance.userchoice = id;
            // The clicked button is taken from the EventSystem's current selection rather than
            // from optionsList[id], so this relies on the click having selected that button.
            GameController.Instance.answerTobeRemoved = EventSystem.current.currentSelectedGameObject;
            GameController.Instance.answerTobeRemoved.GetComponent<Image>().sprite=UIController.Instance.selectedImage;
            optionsList[id].interactable = false;
            optionsList[id].GetComponentInChildren<Text>().color = new Color(0, 0, 0);
            optionABCD[id].color = new Color(0, 0, 0);
            colon[id].color = new Color(0, 0, 0);
            // If no confirm has happened yet and no retry is pending, the confirm-answer panel is
            // built. Otherwise the answer is processed after half a second, and every option is
            // locked so no second click lands during that delay.
            if (!GameController.Instance.isConfirmanswerFirst && !UIController.Instance.isRetryAnswerClicked)
            {
                GameController.Instance.CreateConfirmAnswer();
            }
            else
            {
                Invoke("ProceedToAnswer", .5f);
                for (int i = 0; i < GameController.Instance.optionsScript.optionsList.Length; i++)
                {
                    if (GameController.Instance.optionsScript.optionsList[i] != null)
                    {
                        GameController.Instance.optionsScript.optionsList[i].interactable = false;
                    }
                }
            }
        }
        else
        {
            TutorialSteps(id);
        }

    }

    void ProceedToAnswer()
    {
        // Does nothing while GameController reports it is inside the confirm flow; otherwise moves
        // on to the answer.
        if (!GameController.Instance.insideConfirmans)
            GameController.Instance.ConfirmToProceedToNextAnswer();
    }
    void TutorialSteps(int id)
    {
        // The flags are tested in order, so at most one tutorial stage handles a click. With none
        // set this is the first tutorial question, where only option A (id 0) reacts.
        if (UIController.Instance.isTutorialretryAnswerclicked)
        {

            StartTutorialRetryAnswer(id);
            GameController.Instance.optionsScript.optionsList[id].interactable = false;
        }
        else if(UIController.Instance.isTutorial5050Clicked)
        {
            StartTutorial5050Answer(id);
            GameController.Instance.optionsScript.optionsList[id].interactable = false;
        }
        else if (UIController.Instance.isTutorialaudiencepollClicked)
        {
            StartTutorialAudiencePollAnswer(id);
            GameController.Instance.optionsScript.optionsList[id].interactable = false;
        }
        else
        {
            if (id == 0)
            {
                //question 1  first answer A is correct
                GameController.Instance.highlightPanel.transform.SetSiblingIndex(12);
                Destroy(GameController.Instance.tutorialQuestionpanel);
                // The confirm panel and its tutorial overlay are parented to the shared canvas
                // with worldPositionStays false, so they keep their prefab layout.
                GameController.Instance.confirmAnswerPanel = Instantiate(Resources.Load("Prefabs/ConfirmAnswer") as GameObject);
                GameController.Instance.confirmAnswerPanel.transform.SetParent(GameController.Instance.canvas.transform, false);
                GameController.Instance.tutorialConfirmAnswerpanel = Instantiate(Resources.Load("Prefabs/TutorialSubmitAnswerPanel") as GameObject);
                GameController.Instance.tutorialConfirmAnswerpanel.transform.SetParent(GameController.Instance.canvas.transform, false);
                GameController.Instance.TutorialArrow.transform.localPosition = new Vector3(-370,500);
                // The new panels were appended as last children, so the highlight panel's sibling
                // index is set again here to fix its draw order relative to them.
                GameController.Instance.highlightPanel.transform.SetSiblingIndex(10);
            }
            
        }
    }
    void StartTutorialRetryAnswer(int id)
    {
        // In the retry stage A is the scripted wrong pick: it is marked wrong and B becomes
        // clickable. One second later TutorialretryAnswer0 removes A and points the arrow at B.
        if (id == 0)
        {
            SoundSFXManager.Instance.PlaySfx("sfx_incorrect answer");
            optionsList[0].GetComponent<Image>().sprite = UIController.Instance.wrongImage;
            optionsList[0].GetComponentInChildren<Text>().color = new Color(0, 0, 0);
            optionABCD[0].color = new Color(0, 0, 0);
            colon[0].color = new Color(0, 0, 0);
            GameController.Instance.optionsScript.selectionGlow[0].gameObject.SetActive(true);
            GameController.Instance.optionsScript.optionsList[1].interactable = true;
            invokeTutorialAnswer("TutorialretryAnswer0");

        }
        else if (id == 1)
        {
            // B is the scripted correct pick; the question counter advances here, so the next
            // labels come from the following answer array.
            SoundSFXManager.Instance.PlaySfx("sfx_correctanswer");
            optionsList[1].GetComponent<Image>().sprite = UIController.Instance.correctImage;
            optionsList[1].GetComponentInChildren<Text>().color = new Color(0, 0, 0);
            optionABCD[id].color = new Color(0, 0, 0);
            colon[id].color = new Color(0, 0, 0);
            GameController.Instance.optionsScript.selectionGlow[1].gameObject.SetActive(true);
            invokeTutorialAnswer("TutorialRetryAnswer1");
            GameController.Instance.tutorialquestioncount++;
            GameController.Instance.TutorialArrow.gameObject.SetActive(false);
           
        }

    }
    void TutorialretryAnswer0()
    {
        optionsList[0].gameObject.SetActive(false);
        GameController.Instance.TutorialArrow.transform.localPosition = new Vector3(330,-180);
        optionsList[1].GetComponent<Image>().sprite = UIController.Instance.selectedImage;
        optionsList[1].GetComponentInChildren<Text>().color = new Color(0, 0, 0);
        optionABCD[1].color = new Color(0, 0, 0);
        colon[1].color = new Color(0, 0, 0);
    }
    void TutorialRetryAnswer1()
    {
        // Clears the question and options, then switches the stage flag from retry to 50:50, so
        // the next click goes to StartTutorial5050Answer.
        GameController.Instance.RemoveQuestion();
        GameController.Instance.RemoveOptions();
        UIController.Instance.isTutorialretryAnswerclicked = false;
        UIController.Instance.isTutorial5050Clicked = true;
    }
    void StartTutorial5050Answer(int id)
    {
        // Only A reacts in the 50:50 and audience-poll stages. Other ids still lose
        // interactability in TutorialSteps but show no result.
        if (id == 0)
        {
            optionsList[0].GetComponent<Image>().sprite = UIController.Instance.correctImage;
            optionsList[0].GetComponentInChildren<Text>().color = new Color(0, 0, 0);
            optionABCD[0].color = new Color(0, 0, 0);
            colon[0].color = new Color(0, 0, 0);
            SoundSFXManager.Instance.PlaySfx("sfx_correctanswer");
            GameController.Instance.optionsScript.selectionGlow[0].gameObject.SetActive(true);
            invokeTutorialAnswer("Tutorial5050Answer");
            GameController.Instance.TutorialArrow.gameObject.SetActive(false);
            GameController.Instance.tutorialquestioncount++;
            
        }
    }
    
    void Tutorial5050Answer()
    {
        GameController.Instance.RemoveQuestion();
        GameController.Instance.RemoveOptions();
        UIController.Instance.isTutorial5050Clicked = false;
        UIController.Instance.isTutorialaudiencepollClicked = true;
    }
    void StartTutorialAudiencePollAnswer(int id)
    {
        if (id == 0)
        {
            // Every poll bar is hidden before the answer is marked correct.
            for (int i = 0; i < UIController.Instance.audiencePollmain.Count; i++)
            {
                UIController.Instance.audiencePollmain[i].SetActive(false);
            }
            SoundSFXManager.Instance.PlaySfx("sfx_correctanswer");
            optionsList[0].GetComponent<Image>().sprite = UIController.Instance.correctImage;
            optionsList[0].GetComponentInChildren<Text>().color = new Color(0, 0, 0);
            optionABCD[0].color = new Color(0, 0, 0);
            colon[0].color = new Color(0, 0, 0);
            GameController.Instance.optionsScript.selectionGlow[0].gameObject.SetActive(true);
            invokeTutorialAnswer("TutorialAudiencePollAnswer");
            // The arrow object is destroyed rather than hidden; nothing later in this class uses
            // it.
            Destroy(GameController.Instance.TutorialArrow.gameObject);
            GameController.Instance.tutorialquestioncount++;
            
        }
    }
    void TutorialAudiencePollAnswer()
    {
        // Ends the tutorial questions and sets up the walk-away explanation. The fixed sibling
        // indices put the exit button (13) above the text panel (11) and highlight (10), which sit
        // above the lifeline (8).
        GameController.Instance.isTutorialend = true;
        UIController.Instance.isTutorialaudiencepollClicked = false;
        GameController.Instance.highlightPanel.SetActive(true);
        GameController.Instance.highlightPanel.transform.SetSiblingIndex(10);
        GameController.Instance.lifeLine.transform.SetSiblingIndex(8);
        UIController.Instance.exitButton.transform.SetSiblingIndex(13);
        GameController.Instance.tutorialLifelinepanel.SetActive(true);
        GameController.Instance.tutorialLifelinescript.lifelinetext.text = "Wrong answers end the game and penalize your score. If you don’t know the answer, it can be better to Walk Away than guess.";
        GameController.Instance.tutorialLifelinescript.transform.SetSiblingIndex(11);
        UIController.Instance.tutorialExitArrowButton.SetActive(true);
        GameController.Instance.tutorialLifelinescript.Background.transform.localPosition= new Vector3(0,330,0);
        UIController.Instance.exitButton.gameObject.SetActive(true);
        GameController.Instance.isTutorialWalkawayClicked = true;
        UIController.Instance.exitButton.interactable = true;
        
    }

    /// <summary>
    /// Schedules a follow-up by method name with a fixed one-second delay; the name must match a
    /// method on this component, or nothing runs.
    /// </summary>
    public void invokeTutorialAnswer(string name)
    {
        Invoke(name, 1f);
    }
}
