/*
 * On start, swaps this button's normal and pressed textures to the male or female set, following
 * the baby data in the current scene.
 */
using UnityEngine;

[RequireComponent(typeof(MyButton))]
public class MaleFemaleButton : MonoBehaviour
{
	public Texture maleNormal;
	public Texture malePressed;
	public Texture femaleNormal;
	public Texture femalePressed;
	public string babyDataString = "baby";
	
	private void Awake ()
	{
		var swapScene = MySceneManager.getCurrent ();
		// The scene entry under babyDataString must hold BabyData; any other type gives null from
		// the cast, and the next line throws.
		var babyData = swapScene.data[babyDataString].data as BabyData;
		var button = GetComponent<MyButton>();
		button.normalImage = babyData.male ? maleNormal : femaleNormal;
		button.pressedImage = babyData.male ? malePressed : femalePressed;
		// Reapplies the normal texture so the chosen image shows at once, before any press.
		button.unpressIcon ();
	}
}
