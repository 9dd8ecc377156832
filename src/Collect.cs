/*
 * Collectible that is picked up when a pram-tagged collider enters its trigger or when
 * `CollectObject` is called. It plays a sound, waits the optional delay, then fires the Collected
 * triggers on itself and on the matching HUD animators. After that, `Update` moves it across the
 * screen toward the HUD counter. Tallies and HUD targets are static, so every collectible shares
 * them. `ChangeCollectedObject` fills in the targets and resets the tallies in its own `Start`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Collect : MonoBehaviour
{
    public enum Type
    {
        Coin, BonusCoin, Gift, ParentPoints
    }

    public Type type;
    public static int coins;
    public static int bonusCoins;
    public static int gifts;
    public static int parentPoints;
    public string primTagName = "Pram";
    public static Vector2 CoinCollector;
    public static Vector2 GiftCollector;
    public static Animator AnimatorCoins;
    public static Animator AnimatorGifts;
    public static Animator AnimatorParent;
    public AudioSource audioSource;
    public int parentPointsGiven;
    public float transitionParameter;

    protected Animator animator;
    protected Vector3 origin;
    /// <summary>
    /// `collected` blocks a second pickup from the moment of contact. `reallyCollected` turns on
    /// only after the delay and gates the movement in `Update`.
    /// </summary>
    protected bool collected;
    protected bool reallyCollected;

    private void OnTriggerEnter(Collider other)
    {
        if (collected)
            return;
        if (other.gameObject.CompareTag(primTagName))
        {
            CollectObject();
        }
    }

    public void CollectObject(float time = 0f)
    {
        if (collected)
            return;
        if(audioSource != null)
        {
            audioSource.Play();
        }
        // Re-enabling the component lets `Update` run the movement even if it was disabled.
        enabled = true;
        collected = true;
        StartCoroutine(CollectCoin(time));
    }

    private void Update()
    {
        if (!reallyCollected)
            return;
        // Only gifts head to the gift counter. Coins, bonus coins and parent-point items all use
        // the coin counter position.
        Vector3 target = type == Type.Gift ? GiftCollector : CoinCollector;
        // Reusing the starting depth keeps the object at the same distance from the camera while x
        // and y slide from 0 to 1 of `transitionParameter`.
        target.z = origin.z;
        transform.position = Camera.main.ScreenToWorldPoint(Vector3.Lerp(origin, target, transitionParameter));
    }

    protected IEnumerator CollectCoin(float time)
    {
        if (time != 0f)
        {
            yield return new WaitForSeconds(time);
        }
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (animator)
        {
            animator.SetTrigger("Collected");
        }
        reallyCollected = true;
        Animator externAnimator = type == Type.Gift ? AnimatorGifts : AnimatorCoins;
        // A negative screen z means the item was behind the camera, so its renderer is hidden.
        origin = Camera.main.WorldToScreenPoint(transform.position);
        GetComponentInChildren<Renderer>().enabled = origin.z > 0;
        if (externAnimator)
        {
            // Resetting first clears a trigger still pending from an earlier pickup before setting
            // it again.
            externAnimator.ResetTrigger("Collected");
            externAnimator.SetTrigger("Collected");
        }
        if (parentPointsGiven > 0)
        {
            AnimatorParent.ResetTrigger("Collected");
            AnimatorParent.SetTrigger("Collected");
        }

    }

    protected void IncrementElement()
    {
        switch (type)
        {
            case Type.Coin:
                // Parent points are added on top of the type's own counter. The `ParentPoints`
                // type itself increments no counter.
                ++coins;
                break;
            case Type.BonusCoin:
                ++bonusCoins;
                break;
            case Type.Gift:
                ++gifts;
                break;
        }
        if (parentPointsGiven > 0)
        {
            parentPoints += parentPointsGiven;
        }
    }

    protected void DestroyElement()
    {
        Destroy(gameObject);
    }
}
