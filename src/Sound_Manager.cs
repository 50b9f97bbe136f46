/*
 * Drives the music track on the AudioSource of the scene object named SoundManager, which is found
 * and cached on first use and kept across scene loads. PlaySound always records and assigns the
 * clip but only plays it when music is on; otherwise it disables the source. SettingsSoundClick
 * re-syncs the enabled state with the music setting, StopSound disables the source, and MuteVolume
 * switches the volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sound_Manager : MonoBehaviour
{

    public AudioClip currentClip;
    public AudioClip previousClip;

    static Sound_Manager instance = null;
    public static Sound_Manager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("SoundManager").GetComponent<Sound_Manager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }
    public void PlaySound(AudioClip audioclip, bool islooping = false)
    {
        currentClip = audioclip;
        gameObject.GetComponent<AudioSource>().clip = audioclip;
        if (Data.Instance.isMusicOn)
        {
            gameObject.GetComponent<AudioSource>().enabled = true;
            gameObject.GetComponent<AudioSource>().Play();
            if (islooping)
            {
                gameObject.GetComponent<AudioSource>().loop = true;
            }
            else
            {
                gameObject.GetComponent<AudioSource>().loop = false;
            }
        }
        else
        {
            // The clip stays assigned even though the source is disabled here.
            gameObject.GetComponent<AudioSource>().enabled = false;
        }
    }
    public void SettingsSoundClick()
    {
        if (Data.Instance.isMusicOn)
        {
            gameObject.GetComponent<AudioSource>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<AudioSource>().enabled = false;
        }
    }
    public void StopSound()
    {
        gameObject.GetComponent<AudioSource>().enabled = false;
    }
    /// <summary>
    /// true sets the volume to 0 and false to 1; the enabled state is left untouched.
    /// </summary>
    public void MuteVolume(bool isOn)
    {
        if (isOn)
        {
            gameObject.GetComponent<AudioSource>().volume = 0;
        }
        else
        {
            gameObject.GetComponent<AudioSource>().volume = 1;
        }
    }
}
