/*
 * Holds four UI Text references that show one challenge's result.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeResult : MonoBehaviour
{
    public Text opponentName;
    public Text status;
    public Text playerScore;
    public Text opponentScore;
}
