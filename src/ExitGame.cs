/*
 * Pauses the game by setting Time.timeScale to 0 while the exit dialog is open. Confirming quits
 * the application; cancelling restores the time scale, clears the Globals flag and removes the
 * dialog.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Time.timeScale = 0;
    }

    public void ProceedToExit()
    {
        UnityEngine.Application.Quit();
	}

    public void CancelExit()
    {
        // Without restoring 1, everything scaled by game time would stay frozen after the dialog
        // closes.
        Time.timeScale = 1;
        Globals.Instance.isExitpanelCreated = false;
        Destroy(gameObject);
    }
}
