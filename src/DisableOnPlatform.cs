using UnityEngine;
public class DisableOnPlatform : MonoBehaviour {
	public enum Platform { Android, IOS, }
	public Platform platform;

	void Start() {
		bool disable = false;
		// Only the Android setting disables the object; IOS keeps it active.
		disable = this.platform == Platform.Android;
		if (disable)
			this.gameObject.SetActive(false);
	}
}
