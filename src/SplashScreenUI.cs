/*
 * Hands its canvas to Globals at start for later panel parenting.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenUI : MonoBehaviour
{

    public GameObject canvas;
    public AudioSource splashAudio;

	void Start ()
    {
        Globals.Instance.canvas = canvas;
    }
}
