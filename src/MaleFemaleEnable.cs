/*
 * Shows either the male or the female object, picked by the BabyData stored under babyDataString
 * in the current scene's data.
 */
using UnityEngine;

public class MaleFemaleEnable : MonoBehaviour
{
	public GameObject maleObject;
	public GameObject femaleObject;
	public string babyDataString = "baby";

	private void Awake ()
	{
		SwapScene scene = MySceneManager.getCurrent ();
		BabyData data = scene.data [babyDataString].data as BabyData;
		(data.male ? maleObject : femaleObject).SetActive (true);
	}
}
