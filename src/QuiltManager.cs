/*
 * Holds the quilt number in RoomData and shows the matching texture from Resources.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class QuiltManager : MonoBehaviour
{
	protected RoomData roomData;
	public string roomDataString = "room";
	public string babyDataString = "baby";
	public string formatQuiltString = "quilts/{0}";
	public int quilt {
		get {
			return roomData.quiltNumber;
		}
		// Setting saves the number, calls change on the room data and loads the texture, for
		// example 3 from "quilts/3".
		set {
			roomData.quiltNumber = value;
			roomData.change ();
			GetComponent<Renderer> ().material.mainTexture = Resources.Load (string.Format (formatQuiltString, value)) as Texture;
		}
	}

	protected void Awake ()
	{
		Data data = SwapScene.GetScene (transform).data;
		roomData = data [roomDataString].data as RoomData;
		BabyData babyData = data [babyDataString].data as BabyData;
		// Quilt 0 is swapped to 1 for a female baby and 1 to 0 for a male one. Any other value is
		// assigned to itself so that its texture is loaded.
		if (quilt == 0 && !babyData.male) {
			quilt = 1;
		} else if (quilt == 1 && babyData.male) {
			quilt = 0;
		} else {
			quilt = quilt;
		}
	}
}
