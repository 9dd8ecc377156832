/*
 * Drives one HUD counter, for coins, gifts or parent points, from the static tallies in `Collect`.
 * `Start` puts this element's screen position (coins and gifts only) and its `Animator` into
 * `Collect`'s static fields and resets the matching tally to zero. Collectibles depend on that
 * setup to fly toward the counter and to animate it. `Update` polls the tally every frame and
 * rewrites the label only when a value changed, spawning `LoseObject` when the count drops.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChangeCollectedObject : MonoBehaviour
{
    public enum Type
    {
        Coins,
        Gifts,
        ParentPoints
    }

    public RectTransform collectReference;
    public Type type;
    public string formatString;
    public string formatStringBonus;
    public GameObject LoseObject;
    public RectTransform LoseObjectReference;
    TMP_Text text;
    Animator animator;
    /// <summary>
    /// -1 means "not shown yet". Tallies start at 0, so the first `Update` always writes the label.
    /// </summary>
    int collected = -1;
    int extraValueCollected = -1;

    // Start is called before the first frame update
    void Start()
    {
        collected = -1;
        text = GetComponentInChildren<TMP_Text>();
        // With a null camera, the world position is taken directly as screen coordinates.
        Vector2 collectReferencePosition = RectTransformUtility.WorldToScreenPoint(null, collectReference.position);
        animator = GetComponent<Animator>();
        switch (type)
        {
            case Type.Coins:
                Collect.CoinCollector = collectReferencePosition;
                Collect.AnimatorCoins = animator;
                Collect.coins = 0;
                Collect.bonusCoins = 0;
                break;
            case Type.Gifts:
                Collect.GiftCollector = collectReferencePosition;
                Collect.AnimatorGifts = animator;
                Collect.gifts = 0;
                break;
            case Type.ParentPoints:
                Collect.AnimatorParent = animator;
                Collect.parentPoints = 0;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        int currentCollected = 0, currentExtraValue = 0;
        switch (type)
        {
            case Type.Coins:
                currentCollected = Collect.coins;
                currentExtraValue = Collect.bonusCoins;
                break;
            case Type.Gifts:
                currentCollected = Collect.gifts;
                break;
            case Type.ParentPoints:
                currentCollected = Collect.parentPoints;
                break;
        }

        if (currentCollected != collected || currentExtraValue != extraValueCollected)
        {
            // The bonus format is used only while the bonus count is nonzero. It gets the count as
            // {0} and the bonus as {1}.
            if (currentExtraValue == 0)
            {
                text.text = string.Format(formatString, currentCollected);
            }
            else
            {
                text.text = string.Format(formatStringBonus, currentCollected, currentExtraValue);
            }
            // The loss effect appears only when the count falls from a shown positive value, for
            // example 3 to 2. The first change from -1 to 0 does not spawn it.
            if (LoseObject != null && currentCollected < collected && collected > 0)
            {
                // The effect is created as a child of `LoseObjectReference`.
                Instantiate(LoseObject, LoseObjectReference);
            }
            collected = currentCollected;
            extraValueCollected = currentExtraValue;
        }
    }

}
