/*
 * Resets to unit scale, then shrinks x and y so the rendered width is at most maxHeight; a width
 * of 20 with maxHeight 10 halves both.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TextResizer : MonoBehaviour {
	public float maxHeight = 10;
	
	public void setupSubStringMessage() {
		transform.localScale = Vector3.one;
		float x = GetComponent<Renderer>().bounds.size.x;
		if(x > maxHeight) {
			Vector3 v = transform.localScale;
            v.x *= maxHeight / x;
			v.y *= maxHeight / x;
			transform.localScale = v;
		}
	}
}
