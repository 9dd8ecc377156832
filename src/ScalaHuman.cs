/*
 * Holds a public `hit` flag that other scripts can set or read. It has no behaviour of its own.
 */
using UnityEngine;


public class ScalaHuman : MonoBehaviour
{
    public bool hit = false;
}
