/*
 * When the game starts, sets the high-chair feed flag matching gameType on the baby's animation
 * state and adds the viewer's bonus to the high-chair action. Flags set earlier are not cleared
 * here.
 */
using UnityEngine;

public class FeedGame : Game {
	public enum GameType { Ball, Keys, Rattle01, Rattle02, Car };
	public string[] animationReferences;
	public Transform baby;
	public HighChairAction highChairAction;
	public ObjectViewerInfo objectViewerInfo;
	public GameType gameType;
	protected CharacterBase babyAnimation;

	public override void start(SlotPositioningGames slotPositioning) {
		this.setupAnimation();
		this.highChairAction.addBonus(this.objectViewerInfo);
	}

	protected void setupAnimation() {
		if (this.babyAnimation == null)
			this.babyAnimation = this.baby.GetComponentInChildren<CharacterBase>();
		var info = this.babyAnimation.state;
		switch (this.gameType) {
		case GameType.Ball:
			info.highChairFeedBall = true;
			break;
		case GameType.Keys:
			info.highChairFeedKeys = true;
			break;
		case GameType.Rattle01:
			info.highChairFeedRattle01 = true;
			break;
		case GameType.Rattle02:
			info.highChairFeedRattle02 = true;
			break;
		case GameType.Car:
			info.highChairFeedCar = true;
			break;
		}
		this.babyAnimation.state = info;
	}
}
