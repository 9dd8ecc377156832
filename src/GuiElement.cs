/*
 * Wraps a GUITexture on a new GameObject, letting subclasses show, size and place a texture in
 * screen pixels. The pixel inset holds the size and is kept centred on the transform's position,
 * and the transform's z serves as the layer. setAbsolutePosition instead moves the inset itself
 * and puts the transform back at the origin.
 */
using System.Collections;
using UnityEngine;

public abstract class GuiElement {
	protected GUITexture guitex;
	protected ArrayList banks;
	
	public GuiElement(Transform parent, ArrayList inputBanks, bool visible = true) {
		GameObject go = new GameObject ();
		
		if (parent != null) {
			go.transform.parent = parent;
		}

		guitex = go.AddComponent<GUITexture> ();
		guitex.enabled = visible;
		// With zero x and y scale, the on-screen size comes only from the pixel inset.
		go.transform.localScale = new Vector3(0, 0, 1);
		banks = inputBanks;
	}
	
	public void setVisibility(bool visible) {
		guitex.enabled = visible;
	}
	
	public void setTexture(Texture texture) {
		guitex.texture = texture;
		setSize (texture.width, texture.height);
	}
	public void setSize(float width, float height) {
		// Example: a 100x40 texture gets the inset (-50, -20, 100, 40), which centres it on the
		// transform position.
		guitex.pixelInset = new Rect (-width/2, -height/2, width, height);
	}
	public void setPosition(Vector2 position) {
		Rect inset = guitex.pixelInset;
		inset.x = -inset.width/2;
		inset.y = -inset.height/2;
		guitex.pixelInset = inset;
		guitex.transform.position = new Vector3 (position.x, position.y, guitex.transform.position.z);
	}
	public void setLayer(float layer) {
		guitex.transform.position = new Vector3(guitex.transform.position.x, guitex.transform.position.y, layer);
	}
	public void setAbsolutePosition(Vector2 position) {
		guitex.pixelInset = new Rect (position.x, position.y, guitex.pixelInset.width, guitex.pixelInset.height);
		guitex.transform.position = new Vector3(0, 0, guitex.transform.position.z);
	}
}
