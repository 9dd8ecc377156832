/*
 * Fires audioFinished once each time the AudioSource stops playing, after an optional extra delay,
 * then waits for playback to start again. If nothing is playing at start, it fires right away.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class WhenAudioFinish : MonoBehaviour
{
    public float waitForExtraSeconds;
    public UnityEvent audioFinished;

    public IEnumerator Start()
    {
        var audioSource = GetComponent<AudioSource>();
        while (true)
        {
            while (audioSource.isPlaying) yield return new WaitForEndOfFrame();
            if (waitForExtraSeconds > 0) yield return new WaitForSeconds(waitForExtraSeconds);
            audioFinished.Invoke();
            while (!audioSource.isPlaying) yield return new WaitForEndOfFrame();
        }
    }
}
