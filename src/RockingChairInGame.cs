/*
 * Per-chair data that RockingChairAction reads when a session starts.
 */
using UnityEngine;

public class RockingChairInGame : MonoBehaviour
{
    public int rocker;
    public Transform babyPosition;
    public Animation rockingAnimation;
    public RockingChairCoin[] coins;
}
