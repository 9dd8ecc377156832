/*
 * Each time it is enabled, keeps one of coin, gift or the empty placeholder at random and destroys
 * the others.
 */
using UnityEngine;

public class SelectGift : MonoBehaviour
{
    public GameObject coin;
    public GameObject gift;
    public GameObject emptyObject;
    public double withPrice = 0.6;
    public double withGiftWhenPrice = 0.01;
    /// <summary>
    /// One generator is shared by all instances, so their rolls come from a single sequence.
    /// </summary>
    static System.Random r = new System.Random();
    void OnEnable()
    {
        // With the defaults, 40% of rolls leave only the empty object; of the other 60%, about 1
        // in 100 keeps the gift instead of the coin.
        if (r.NextDouble() >= withPrice)
        {
            Destroy(coin);
            if (gift != null)
            {
                Destroy(gift);
            }
        }
        else
        {
            if (emptyObject != null)
            {
                Destroy(emptyObject);
            }
            if (gift != null)
            {
                if (r.NextDouble() < withGiftWhenPrice)
                {
                    Destroy(coin);
                }
                else
                {
                    Destroy(gift);
                }
            }
        }
    }
}
