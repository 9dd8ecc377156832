/*
 * On start, if a sync conflict is pending and the component is not blocked, shows the conflict box
 * and disables the scene's inputs. Otherwise it shows the rate prompt, but only when the running
 * version differs from the last rated one and waitRateForDays have passed since the stored
 * reminder time.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class TextBoxShowerSyncronizer : MonoBehaviour {
	public TextBoxShowerSync box;
	public TextBoxShower rateBox;
	protected DataSync dataSync;
	protected SwapScene scene;
	public int waitRateForDays = 1;
	
	[HideInInspector]
	public bool blocked, running;
	
	#region MONO
	protected void Awake() {
		dataSync = FindObjectOfType(typeof(DataSync)) as DataSync;
		scene = SwapScene.GetScene (transform);
	}
	
	protected IEnumerator Start() {
		// When blocked is set, the conflict box is skipped and the rate check runs instead.
		if(dataSync != null && dataSync.conflicting && !blocked) {
			scene.backStack.blockForSync = true;
			
			box.show();
			running = true;
			scene.inputStack.disableInputs (null, true, false);
			scene.backStack.blockForSync = false;
		}
        else {
            print("VERSIONE ATTUALE: " + Application.version);
			
			System.TimeSpan time = new System.TimeSpan (0, 0, 0, 0);
			bool diverso = PlayerPrefs.GetString("lastRatedVersion", string.Empty) != Application.version;
			
            // The first run only stores the current time as DateTime.ToBinary text, so time stays
            // zero and the prompt waits a full waitRateForDays period.
            if (PlayerPrefs.HasKey("remindRate")) {
                time = System.DateTime.Now - System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("remindRate")));
            }
            else {
                PlayerPrefs.SetString("remindRate", System.DateTime.Now.ToBinary().ToString());
            }
            print(time >= new System.TimeSpan(waitRateForDays, 0, 0, 0));
            print(waitRateForDays);
            if (diverso && time >= new System.TimeSpan(waitRateForDays, 0, 0, 0)) {
                rateBox.show();
            }
		}
		yield break;
	}
	#endregion
}
