using UnityEngine;
public class DisableOnPlatform : MonoBehaviour {
	public enum Platform { Android, IOS, }
	public Platform platform;

	void Start() {
		bool disable = false;
		// Disables the object only on a device of its platform.
		disable = this.platform == Platform.Android ? Application.platform == RuntimePlatform.Android : Application.platform == RuntimePlatform.IPhonePlayer;
		if (disable)
			this.gameObject.SetActive(false);
	}
}
