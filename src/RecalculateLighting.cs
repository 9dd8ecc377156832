/*
 * On wake, in edit mode too, sums the positions of the scene's light probes and divides by their
 * count, giving their average.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RecalculateLighting : MonoBehaviour {
    void Awake () {
        UpdateLights ();
	}

	void UpdateLights () {
        LightProbes probes = LightmapSettings.lightProbes;
        Vector3 total = Vector3.zero;
        for ( int i = 0; i < probes.count; i++ ) {
            total += probes.positions[i];
        }
        total /= probes.count;
    }

}
