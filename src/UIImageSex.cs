/*
 * Sets the Image once, at start, to maleSprite or femaleSprite according to the male flag of the
 * BabyData stored under babyDataString.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIImageSex : MonoBehaviour {
	public Sprite maleSprite, femaleSprite;
	
	public string babyDataString = "baby";
	
	#region MONO
	private void Start() {
		Image image = GetComponent<Image> ();
		SwapScene scene = SwapScene.GetScene (transform);
		BabyData babyData = scene.data [babyDataString].data as BabyData;
		
		image.sprite = babyData.male ? maleSprite : femaleSprite;
	}
	#endregion
}
