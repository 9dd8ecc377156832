using UnityEngine;

/// <summary>
/// An item's preview, the Resources prefab named preview: loaded under the item while the viewer
/// shows it or a near item, and freed afterwards.
/// </summary>
public class ObjectViewerShower : MonoBehaviour {
	public string preview;
	protected GameObject loaded;

	public bool isLoaded() {
		return loaded != null;
	}

	public void loadPreview(ObjectViewer viewer) {
		if (isLoaded())
			return;
		loaded = Instantiate(Resources.Load(preview)) as GameObject;
		loaded.transform.SetParent(transform, false);
		viewer.setupMaterial(GetComponent<ObjectViewerInfo>(), loaded.GetComponentsInChildren<Renderer>());
	}

	public void unloadPreview() {
		if (loaded != null)
			Destroy(loaded);
		loaded = null;
	}
}
