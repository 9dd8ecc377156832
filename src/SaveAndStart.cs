/*
 * StartGame sets up a new game and then loads the next scene. In tutorial mode the baby's sex is
 * picked at random with even odds. Each toggle that is on in the listed groups fires its
 * value-changed listeners again, so those listeners run before GenerateChildren. The game flags
 * are then set, the listed data stores reset, and the scene loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SaveAndStart : ExtendedMonoBehaviour
{
    public string nextScene;
    public bool tutorial;
    public ToggleGroup[] groupsToFinalize;

    System.Random r = new System.Random();

    public void StartGame()
    {
        var baby = DataType<BabyData>();

		if (tutorial) baby.Male = r.NextDouble() < 0.5;

		foreach (var toggleGroup in groupsToFinalize)
		{
            foreach (var toggle in toggleGroup.GetComponentsInChildren<Toggle>())
			{
                if(toggle.isOn)
                    toggle.onValueChanged.Invoke(true);
			}
		}

        baby.GenerateChildren();

		var game = DataType<GameData>();
		game.WithAccount = !tutorial;
		game.WithTutorial = tutorial;

        DataType<RoomData>().Reset();
        DataType<ObjectiveManager.ObjectiveData>().Reset();
        DataType<ObjectsData>().Reset();
        DataType<BabyStatusData>().Reset();
        DataType<CharacterManageDresses.DressingData>().Reset();
        PositionPhoto.Reset();

		LoadScene(nextScene);
	}
}
