/*
 * Shows the value of the final question as "1 MILLION" or a group-separated number, starts looping
 * music, and plays the screen animation on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class MillonaireScreen : MonoBehaviour
{
    #region Public Fileds
    public Animator millonaireAnimator;//Reference for the millionaire prefab animator
    public Text displayText;// Reference for the MillionText gameobject
    #endregion
    #region Monobehaviors
    void Start()
    {
        // Index questionsCount - 1 is the last question, so questionsCount must be at least 1.
        if (ClueManager.Instance.question_values[ClueManager.Instance.questionsCount - 1] == 1000000)
        {
            displayText.text = "1 MILLION";
        }
        else
        {
            displayText.text = ClueManager.Instance.question_values[ClueManager.Instance.questionsCount - 1].ToString("N0");
        }
        Sound_Manager.Instance.PlaySound(GameController.Instance.oneMmusic, true);
    }
    #endregion
    #region MonoBehaviours
    public void StartScreenAnim()
    {
        millonaireAnimator.Play("Millionaire_screen anim");
    }
    #endregion
}
