/*
 * Holds two serialized lists, strings and 2D points, for editing in the Inspector. It has no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DemoBehaviour : MonoBehaviour
{
    public List<string> wishlist = new List<string>();
    public List<Vector2> points = new List<Vector2>();
}
