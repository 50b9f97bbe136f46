/*
 * Closes the disclaimer by loading the GamePlay scene, and opens a fixed web page from the link
 * button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class DisclaimerScript : MonoBehaviour
{
    public void OnOKButtonClick()
    {
       SceneManager.LoadScene("GamePlay");
       Destroy(gameObject);
    }

    public void OnLinkClick()
    {
        Application.OpenURL("http://corp.skillz.com/legal/");
    }

}
