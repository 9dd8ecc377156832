/*
 * Animates a FullscreenFade's factor over fadeTime seconds after skipping skipFrames frames, with
 * separate switches that turn the animation off for fade-in or fade-out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;

public class FadeScene : SwapSceneAction
{
    public int skipFrames;
    public FullscreenFade fadeEffect;
    public bool fadeInFadeIn = true;
    public bool fadeInFadeOut = true;
    public float fadeTime = 2;

    public override IEnumerator fade(bool isFadeIn)
    {
        // && binds tighter than ||, so this branch runs when the current direction's switch is
        // off, and the fade finishes without touching the effect.
        if(isFadeIn && !fadeInFadeIn || !isFadeIn && !fadeInFadeOut)
        {
            yield return null;
        }
        else
        {
            if(isFadeIn)
            {
                // Covers the screen at once so it stays covered during the skipped frames before
                // the fade-in starts.
                fadeEffect.factor = 1;
            }
            for(int i = 0; i < skipFrames; i++)
            {
                // A non-null yield makes SwapScene's fadeRoutine wait one frame, so each iteration
                // costs a real frame.
                yield return 1;
            }
            float baseTime = Time.time;
            do
            {
                yield return 1;
                // Example with fadeTime 2: 0.5 s after baseTime the factor is 0.25, and a fade-in
                // turns it into 0.75.
                float factor = (Time.time - baseTime) / fadeTime;
                if(isFadeIn)
                {
                    factor = 1 - factor;
                }
                factor = Mathf.Clamp(factor,0,1);
                fadeEffect.factor = factor;
            }while(Time.time - baseTime <= fadeTime);
        }
		// Fade-in broadcasts this even when the animation was switched off.
		if(isFadeIn)
			BroadcastMessage("sceneCompletelyShowed",SendMessageOptions.DontRequireReceiver);
	}

}
