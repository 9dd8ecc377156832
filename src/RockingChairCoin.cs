/*
 * Coin on a rocking chair: front picks the swing side, and coinPosition sets the reach threshold.
 */
using UnityEngine;

public class RockingChairCoin : MonoBehaviour
{
    public bool front;
    public float coinPosition = 0.9f;
}
