using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The connection alert. It pauses the game while shown; ServerController resumes it when the
/// internet is back.
/// </summary>
public class NoInternetConnection : MonoBehaviour
{
    public Text heading;
    public Text body;
    public Globals.Callback callBack;

    void Start()
    {
        Time.timeScale = 0f;
    }

    public void OnOkButtonClick()
    {
        Destroy(gameObject);
        if (callBack != null)
        {
            callBack();
        }
    }
}
