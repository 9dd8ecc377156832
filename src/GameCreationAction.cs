/*
 * Copies the creation form into the baby and game data, saves both through change(), and loads the
 * tutorial scene or the main scene.
 */
using UnityEngine;

public class GameCreationAction : MonoBehaviour {
	public SwapScene scene;
	public TextBox parentName;
	public TextBox lastName;
	public TextBox babyMaleName;
	public TextBox babyFemaleName;
	public SelectableText[] skin;
	public SelectableText[] eye;
	public SelectableText[] hair;
	public SelectableText[] tutorial;
	public string gameData = "game";
	public string babyData = "baby";
	public string tutorialScene = "nursery";
	public string gameScene = "stanzetta";

	/// <summary>
	/// Returns the index of the first activated option, or -1 if none is.
	/// </summary>
	protected int getInt(SelectableText[] group) {
		for (int i = 0; i < group.Length; ++i)
			if (group[i].activated)
				return i;
		return -1;
	}

	protected string getString(TextBox box) {
		return box.text;
	}

	public void ActionSelected() {
		var babyData = (BabyData)this.scene.data[this.babyData].data;
		var gameData = (GameData)this.scene.data[this.gameData].data;
		babyData.generateChildren(getInt(this.skin), getInt(this.eye), getInt(this.hair));
		// male is read after generateChildren, so the name box follows whatever that call leaves.
		babyData.name = getString(babyData.male ? this.babyMaleName :
			this.babyFemaleName);
		babyData.lastName = getString(this.lastName);
		babyData.parentName = getString(this.parentName);
		gameData.withAccount = true;
		// Only the first tutorial option enables the tutorial. No selection (-1) means no
		// tutorial.
		gameData.withTutorial = getInt(this.tutorial) == 0;
		babyData.change();
		gameData.change();
		this.startGame();
	}

	public void startGame() {
		var gameData = (GameData)this.scene.data[this.gameData].data;
		var sceneName = this.gameScene;
		if (gameData.withTutorial) {
			sceneName = this.tutorialScene;
		}
		this.scene.manager.loadScene(sceneName);
	}
}
