/*
 * Plays short named effects and reports the music setting. Instance finds the scene object named
 * SoundManagerSFX on first use and caches its component, and Awake keeps it alive across scene
 * loads. Every PlaySfx call is gated on the sound setting, so turning sound off only affects later
 * calls.
 */
using System.Collections.Generic;

using UnityEngine;

public class SoundSFXManager : MonoBehaviour
{
    public List<AudioClip> audioclips = new List<AudioClip>();
    static SoundSFXManager instance = null;
    public static SoundSFXManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance=GameObject.Find("SoundManagerSFX").GetComponent<SoundSFXManager>();
            }
            return instance;
        }
    }
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
    public void PlaySfx(string name,bool isLooping = false)
    {
        if(Data.Instance.isSoundsOn)
        {
            int i = 0;
            // The match is by clip name and i tracks its index. A name with no match plays nothing
            // but still sets the loop flag below.
            foreach (AudioClip clip in audioclips)
            {
                if (clip.name == name)
                {
                    gameObject.GetComponent<AudioSource>().clip = audioclips[i];
                    gameObject.GetComponent<AudioSource>().Play();
                    break;
                }
                else
                    i++;
            }
            if (isLooping)
            {
                gameObject.GetComponent<AudioSource>().loop = true;
            }
            else
            {
                gameObject.GetComponent<AudioSource>().loop = false;
            }
        }
    }

    public bool CanPlayMusic()
    {
        if(Data.Instance.isMusicOn)
        {
            return true;
        }
        return false;
    }
}
