/*
 * Boolean info value that ignores the info and returns the value set on the component.
 */
using UnityEngine;

public class InfoBoolCustomValue : InfoBoolValue {
	public bool value;

	public override bool computeValue(ObjectViewerInfo info) {
		return this.value;
	}
}
