using UnityEngine;

/// <summary>
/// Shows its objective once it is done, on a proxy made from proxyPrefab under parent: the icon,
/// the coins and the points it gives. When the proxy has come in, a touch sends it out: the coins
/// and the points move to their places as the animated position goes to 1, are posted into the
/// saved data, and the proxy goes at the end of its animation.
/// </summary>
[RequireComponent(typeof(Objective))]
public class ObjectiveShower : MonoBehaviour {
	public ObjectiveShowerProxy proxyPrefab;
	public Transform parent;
	public Texture icon;
	public int coins;
	public int points;
	public string endTrigger = "End";
	public string objectsDataString = "objects";
	public string babyStatusDataString = "babyStatus";

	protected Objective objective;
	protected ObjectiveShowerProxy proxy;
	protected Vector3 coinsStart;
	protected Vector3 pointsStart;
	protected bool shown;

	protected void Awake() {
		this.objective = this.GetComponent<Objective>();
	}

	protected void Update() {
		if (this.proxy == null && this.objective.done && !this.objective.posted)
			this.show();
	}

	protected void show() {
		this.proxy = Instantiate(this.proxyPrefab, this.parent);
		this.proxy.shower = this;
		this.proxy.icon.material.mainTexture = this.icon;
		this.proxy.coins.GetComponent<TextMesh>().text = this.coins.ToString();
		this.proxy.points.GetComponent<TextMesh>().text = this.points.ToString();
		this.proxy.coinsElement.SetActive(this.coins > 0);
		this.coinsStart = this.proxy.coins.transform.position;
		this.pointsStart = this.proxy.points.transform.position;
		this.shown = false;
	}

	public void setupPosition(float t) {
		this.proxy.coins.transform.position = Vector3.Lerp(this.coinsStart, this.proxy.coinsPos.position, t);
		this.proxy.points.transform.position = Vector3.Lerp(this.pointsStart, this.proxy.pointsPos.position, t);
	}

	public void animationEnded() {
		this.shown = true;
	}

	public void act() {
		if (!this.shown)
			return;
		this.shown = false;
		this.proxy.GetComponent<Animator>().SetTrigger(this.endTrigger);
	}

	public void posted() {
		Data data = SwapScene.GetScene(this.transform).data;
		ObjectsData objectsData = (ObjectsData)data[this.objectsDataString].data;
		BabyStatusData babyStatusData = (BabyStatusData)data[this.babyStatusDataString].data;
		objectsData.winCoins += this.coins;
		objectsData.change();
		babyStatusData.parentPoints += this.points;
		babyStatusData.change();
		this.objective.posted = true;
	}

	public void endAnimationEnded() {
		Destroy(this.proxy.gameObject);
	}
}
