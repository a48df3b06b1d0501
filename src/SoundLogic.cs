/*
 * Plays the game's sound effects, with each public method playing its AudioSource only while
 * soundActive is set. Start copies soundActive from the shared ConsistentDataHandler when that
 * instance exists and otherwise leaves it at its Inspector value. Lightning gets a random pan and
 * volume on each call, and splashes are throttled to one per 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundLogic : MonoBehaviour
{
    [SerializeField] bool soundActive;

    public AudioSource menuClickSource;
    public AudioSource blockCreationSource;
    public AudioSource blockDestructionSource;
    public AudioSource lightningSource;
    public AudioSource thunderSource;
    public AudioSource levelFailedSource;
    public AudioSource splashSource;
    public AudioSource blopSource;

    public AudioClip splashClip;

    /// <summary>
    /// Cleared on each accepted splash and set again by StartSplashCountdown.
    /// </summary>
    bool splashAllowed = true;

    void Start()
    {
        if (ConsistentDataHandler.consistentDataHandler != null)
        {
            if (ConsistentDataHandler.consistentDataHandler.soundActive)
            {
                soundActive = true;
            }
            else
            {
                soundActive = false;
            }
        }
    }

    IEnumerator StartSplashCountdown(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        splashAllowed = true;
    }

    public void PlayMenuClickSound()
    {
        if (soundActive)
        {
            menuClickSource.Play();
        }
    }

    public void PlayBlockCreationSound()
    {
        if (soundActive)
        {
            blockCreationSource.Play();
        }
    }

    public void PlayBlockDestructionSound()
    {
        if (soundActive)
        {
            blockDestructionSource.Play();
        }
    }

    public void PlayLightningSound()
    {
        if (soundActive)
        {
            // A random position across the stereo field and a volume between 0.3 and 0.5 make
            // repeated strikes sound different.
            lightningSource.panStereo = Random.Range(-1f, 1f);
            lightningSource.volume = Random.Range(0.3f, 0.5f);
            lightningSource.Play();
        }
    }

    public void PlayThunderSound()
    {
        if (soundActive)
        {
            thunderSource.Play();
        }
    }

    public void PlayBlopSound()
    {
        if (soundActive)
        {
            blopSource.Play();
        }
    }

    public void PlayLevelFailedSound()
    {
        if (soundActive)
        {
            levelFailedSource.Play();
        }
    }

    public void PlaySplashSound()
    {
        if (soundActive && splashAllowed)
        {
            splashAllowed = false;
            // PlayOneShot lets a new splash overlap one still playing on the same source.
            splashSource.PlayOneShot(splashClip, 1);
            // Calls within the next 0.2 seconds are dropped. For example, splashes requested at 0,
            // 0.1 and 0.25 seconds play only the first and third.
            StartCoroutine(StartSplashCountdown(0.2f));
        }
    }

}
