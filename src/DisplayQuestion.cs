/*
 * Shows the current question, taken from the controller's clue or, during the tutorial, from four
 * built-in questions. StartFillingQuestion waits one second and then types the question word by
 * word, pausing ClueManager.Instance.question_Typing after each word, or not pausing once a skip
 * is requested. When typing finishes it calls DisplayOptions, which clears both skip flags, hides
 * the skip button and asks the controller to show the options.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisplayQuestion : MonoBehaviour
{
    public Text question;
    public Animator questionGlow;
    /// <summary>
    /// Indexed by tutorialquestioncount, so that counter must stay between 0 and 3.
    /// </summary>
    string[] tutorialQuestions = {  "What ingredient should the topping for a traditional German chocolate cake not contain?",
                                    "Which of these is not a Canadian province?",
                                    "What founder of WikiLeaks sought asylum in London's Ecuadorian embassy in 2012?",
                                    "What was the original name of the flagship that Sir Francis Drake renamed the Golden Hind?" };
   
    // Use this for initialization
    void Start ()
    {
        UIController.Instance.moneyRotationactive = false;
        
        if (!Data.Instance.canShowTutorial)
        {
            // Start sets the whole text at once; the coroutine below rebuilds it word by word.
            question.text = GameController.Instance.clue;
        }
        else
        {
            question.text = tutorialQuestions[GameController.Instance.tutorialquestioncount];
        }
    }

     IEnumerator StartFillingQuestion()
    {
        yield return new WaitForSeconds(1f);
        string[] qArray;

        if (!Data.Instance.canShowTutorial)
        {
            qArray = GameController.Instance.clue.Split(' ');
        }
        else
        {
            qArray = tutorialQuestions[GameController.Instance.tutorialquestioncount].Split(' ');
        }
        
        string tempString = string.Empty;

        for (int i = 0; i < qArray.Length; i++)
        {
            // Each word is appended after a space, so the text gains a leading space; for example,
            // "Which of" becomes " Which of".
            tempString = tempString +  ' ' + qArray[i];
            question.text = tempString;

            // The skip flag is checked after every word, so a skip requested midway shows the
            // remaining words with zero-second waits.
            if (UIController.Instance.isQuestionskip)
            {
                yield return new WaitForSeconds(0f);
            }
            else
            {
                yield return new WaitForSeconds(ClueManager.Instance.question_Typing);
            }
        }

        DisplayOptions();
    }

    public void PlayAnimation()
    {
        questionGlow.gameObject.SetActive(true);
    }

    public void DisplayOptions()
    {
        // Both skip flags are reset here so the next question types at normal speed.
        UIController.Instance.questionSkipactive = false;
        UIController.Instance.isQuestionskip = false;
        UIController.Instance.animationSkipbutton.gameObject.SetActive(false);
        GameController.Instance.ShowOptions();
    }
}
