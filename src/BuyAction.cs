using System.Collections;
using UnityEngine;

/// <summary>
/// The store's buy button, in the viewer's text area: pressed, it buys the viewer's current item
/// through the shop, with coins or with money.
/// </summary>
public class BuyAction : ExtendedMonoBehaviour {
	/// <summary>
	/// The price shown is in coins.
	/// </summary>
	public bool coins = true;
	public bool withCoins = true;

	protected ObjectViewer viewer;

	protected void setupOverlayText(ObjectViewer viewer) {
		this.viewer = viewer;
	}

	protected void ActionSelected() {
		if (viewer != null && viewer.currentInfo != null)
			StartCoroutine(buy(viewer.currentInfo));
	}

	protected IEnumerator buy(ObjectViewerInfo info) {
		bool success = false;
		yield return StartCoroutine(scene.shop.buyObject(info.index, s => success = s, info, 0, withCoins));
		if (success)
			viewer.setupMaterial(info);
	}
}
