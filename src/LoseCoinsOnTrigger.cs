/*
 * Marker component. `MovePram` checks for it on triggers it enters and, outside its hit immunity
 * window, removes one coin.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class LoseCoinsOnTrigger : MonoBehaviour
{
}
