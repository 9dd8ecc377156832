/*
 * Each frame, works out from an IllnessObjective whether the character is ill and needs a cure. It
 * swaps between the normal and illness buttons when that changes and notifies GUIInfo when the
 * cure state flips. It also drives the progress texture and tells the scene's CharacterBase which
 * disease to show. act forwards to the IllnessObject under the viewer's central object.
 */
using UnityEngine;

public class IllnessButton : AreaActionBase {
	public MyButton normalButton;
	public MyButton illnessButton;
	public IllnessObjective objective;
	public ProgressiveTexture progressiveTexture;

	public ObjectViewer viewer;
	public GUIInfo guiInfo;

	bool withIllness;
	bool withCure;
	protected CharacterBase characterBase;

	public float progression = -1.0f;

	protected bool firstTime = true;

	public override InputHighlighterButton.DraggingType type {
		get {
			return InputHighlighterButton.DraggingType.Illness;
		}
	}

	// Update is called once per frame
	void Update () {
		bool illness = this.objective.daysToIllness == 0 && !this.objective.done;
		bool cure = illness && this.objective.currentDisease < 0;

		if (this.characterBase == null) {
			this.characterBase = SwapScene.GetScene().GetComponentInChildren<CharacterBase>();
		}

		// firstTime forces the buttons to be set on the first frame even when not ill, since
		// withIllness starts false.
		if (illness != this.withIllness || this.firstTime) {
			this.normalButton.activate(!illness);
			this.illnessButton.activate(illness);
			this.withIllness = illness;
			this.firstTime = false;
		}

		if (this.withCure != cure) {
			this.guiInfo.change();
			this.withCure = cure;
		}

		if (illness) {
			float progress = this.objective.progression;
			// When the objective should not be current, the texture shows zero and done cannot be
			// reached.
			if (!this.objective.shouldBeCurrent()) {
				progress = 0.0f;
			}
			this.progressiveTexture.factor = progress;
			if (progress >= 1.0f) {
				this.objective.done = true;
			}
		}

		if (this.characterBase != null)
			this.characterBase.setupIllness(illness ? this.objective.curingDisease : -1);
	}

	public override void act () {
		this.viewer.objectsToExpand.list[this.viewer.centralObject].GetComponentInChildren<IllnessObject>().act();
	}

}
