/*
 * Shows a video panel with a title, drives a MediaPlayerCtrl, and joins the back stack while open.
 * Open loads the video, clears stale Hide and Ended triggers and fires Show. Close and back fire
 * Hide, and Hide deactivates the object. Play, Pause, Stop and StopAndPlay each cancel any pending
 * command coroutine and start one that waits while the player reports NOT_READY. The player's end
 * event fires Ended, and PlayAgain fires its own trigger.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class VideoSlidesController : ExtendedMonoBehaviour, IBackStack {

    public MediaPlayerCtrl videoFrame;
    public TMPro.TMP_Text title;

    public string showTrigger = "Show";
    public string hideTrigger = "Hide";
    public string endedTrigger = "Ended";
    public string playAgainTrigger = "PlayAgain";

    protected Animator slidesAnimator;

    protected bool isGoingBack;

    protected virtual void Awake() {
        // OnEnd uses slidesAnimator, which is only assigned in Open.
        videoFrame.OnEnd += OnEnd;
    }

    protected virtual void OnEnd() {
        slidesAnimator.SetTrigger(endedTrigger);
    }

    public void Open(string video) {
        if (slidesAnimator == null) {
            slidesAnimator = GetComponent<Animator>();
        }

        gameObject.SetActive(true);

        videoFrame.Load(video);
        isGoingBack = false;

        // Clears leftover triggers so a Hide or Ended queued by an earlier session cannot fire
        // right away.
        slidesAnimator.ResetTrigger(hideTrigger);
        slidesAnimator.ResetTrigger(endedTrigger);
        slidesAnimator.SetTrigger(showTrigger);

        BackStack.getBackStack().addToStack(this);
    }

    public void SetupTitle(string titleIndex) {
        // The argument is a key passed through TranslatedString, not the displayed text.
        title.text = TranslatedString(titleIndex);
    }

    public void Close() {
        // Skips removal from the back stack when the close comes from back.
        if (!isGoingBack) { BackStack.getBackStack().removeElement(this); }

        slidesAnimator.SetTrigger(hideTrigger);
    }

    public void Hide() {
        // Close only fires the Hide trigger; deactivation happens here instead.
        gameObject.SetActive(false);
    }

    public void Play() {
        // Cancelling earlier coroutines means only the latest command is applied.
        StopAllCoroutines();
        StartCoroutine(PlayCoroutine());
    }

    protected IEnumerator PlayCoroutine() {
        while (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
            yield return null;
        }
        // The player is not asked to play while it reports ERROR.
        if (videoFrame.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR) {
            videoFrame.Play();
        }
        // If the first Play did not reach PLAYING, the coroutine waits out NOT_READY again and
        // calls Play once more.
        if (videoFrame.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
            while (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
                yield return null;
            }
            videoFrame.Play();
        }
    }

    public void Pause() {
        StopAllCoroutines();
        StartCoroutine(PauseCoroutine());
    }

    protected IEnumerator PauseCoroutine() {
        while (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
            yield return null;
        }
        if (videoFrame.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR) {
            videoFrame.Pause();
        }
    }

    public void PlayAgain() {
        slidesAnimator.SetTrigger(playAgainTrigger);
    }

    public void Stop() {
        StopAllCoroutines();
        StartCoroutine(StopCoroutine());
    }

    protected IEnumerator StopCoroutine() {
        while (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
            yield return null;
        }
        if (videoFrame.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR) {
            videoFrame.Stop();
        }
    }

    public void StopAndPlay() {
        StopAllCoroutines();
        StartCoroutine(StopAndPlayCoroutine());
    }

    protected IEnumerator StopAndPlayCoroutine() {
        while (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
            yield return null;
        }
        // On ERROR the whole sequence stops here, before Stop is called.
        if (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR) { yield break; }
        videoFrame.Stop();
        while (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
            yield return null;
        }
        if (videoFrame.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR) {
            videoFrame.Play();
        }
        if (videoFrame.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
            while (videoFrame.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY) {
                yield return null;
            }
            videoFrame.Play();
        }
    }

    public bool back() {
        // Guards against re-entry. The flag is set before Close so that Close skips removal from
        // the back stack.
        if (isGoingBack) { return false; }
        isGoingBack = true;
        Close();
        return true;
    }
}
