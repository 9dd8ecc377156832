/*
 * Shows a rotating spinner texture and fades a fullscreen overlay while at least one wait request
 * is open. startWait and stopWait change a request counter and start a fade coroutine, or jump
 * straight to the target value when fast is set. Enabling shows the overlay object, and disabling
 * hides it. OnGUI draws the spinner every GUI pass while the component is enabled.
 */
using System.Collections;
using UnityEngine;

public class Wait : MonoBehaviour
{
    public Texture2D texture;
    public FullscreenFade fade;

    public float size = 0.2f;
    public float speed = 360f;
    public float fadeFactor = 0.5f;
    public float animationTime = 1f;

    protected float time;
    protected int counter;

    public void Awake() {
        if(fade != null)
            fade.factor = 0;
    }

    public void startWait(bool fast = false) {
        // counter is never below zero before this increment, so each call enables the component.
        enabled = ++counter > 0;
        counter = Mathf.Max(counter,0);
        // Stopping coroutines cancels a fade-out still in progress, so that fade never reaches its
        // disabling step.
        StopAllCoroutines();
        if(fast && fade != null)
            fade.factor = fadeFactor;
        else
            StartCoroutine(fadePlane(true));
    }

    public void stopWait(bool fast = false) {
        counter--;
        counter = Mathf.Max(counter,0);
        StopAllCoroutines();
        if(fast && fade != null) {
            fade.factor = 0;
            // counter was just clamped to zero or more, so this disables the component.
            enabled = counter < 0;            
        }
        else
            StartCoroutine(fadePlane(false));
    }

    /// <summary>
    /// The factor moves by deltaTime / animationTime each frame, clamped to the range 0 to
    /// fadeFactor. With animationTime 1 and fadeFactor 0.5, a full fade takes about half a second.
    /// </summary>
    protected IEnumerator fadePlane(bool fadeIn) {
        if (fade != null) {
            if (fadeIn) {
                while (fade.factor < fadeFactor) {
                    fade.factor += Time.deltaTime/animationTime;
                    fade.factor = Mathf.Clamp(fade.factor, 0, fadeFactor);
                    yield return null;
                }
            } else {
                while (fade.factor > 0) {
                    fade.factor -= Time.deltaTime/animationTime;
                    fade.factor = Mathf.Clamp(fade.factor, 0, fadeFactor);
                    yield return null;
                }
                enabled = counter < 0;
            }
        }
    }

    protected void OnEnable()
    {
        time = Time.time;
        if(fade != null)
            fade.gameObject.SetActive(true);
    }

    protected void OnDisable()
    {
        if(fade != null)
            fade.gameObject.SetActive(false);
    }

    /// <summary>
    /// The spinner is a square whose side is size times the screen width. For example, 0.2 of 1000
    /// pixels gives 200 pixels, centered on the screen. It rotates speed degrees per second since
    /// OnEnable.
    /// </summary>
    protected void OnGUI()
    {
        float s = Screen.width * size;
        Vector2 origin = new Vector2(Screen.width / 2, Screen.height / 2);
        Rect square = new Rect(origin.x - s/2, origin.y - s/2, s, s);
        GUIUtility.RotateAroundPivot (speed*(Time.time-time), origin);
        GUI.DrawTexture(square, texture, ScaleMode.ScaleToFit, true, 0f);
    }
}
