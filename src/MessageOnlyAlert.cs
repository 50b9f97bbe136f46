/*
 * Sets up an on-screen alert. SetMessage and StartAnimation return the same alert, so calls can be
 * chained. SetSize resizes its RectTransform, and SetDestroyTime removes the whole alert object
 * after the given number of seconds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message on the screen, with an optional loading indicator.
/// </summary>
public class MessageOnlyAlert : MonoBehaviour
{
    public Text messageText;
    public GameObject loadingIndicator;

    public MessageOnlyAlert SetMessage(string message)
    {
        messageText.text = message;
        return this;
    }

    public MessageOnlyAlert StartAnimation()
    {
        loadingIndicator.SetActive(true);
        return this;
    }

    public void StopAnimation()
    {
        loadingIndicator.SetActive(false);
    }

    public void SetSize(Vector2 size)
    {
        GetComponent<RectTransform>().sizeDelta = size;
    }

    public void SetDestroyTime(float time)
    {
        Destroy(gameObject, time);
    }
}
