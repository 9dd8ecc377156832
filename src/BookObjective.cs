/*
 * Finds the objective a book entry refers to: by name from the scene's objective manager, or by
 * index into its dynamic objectives when the name is empty.
 */
using UnityEngine;

public class BookObjective : MonoBehaviour
{
    public string objectiveName;
    public int objectiveNumber;

    protected static ObjectiveManager objectiveManager;

    public void Awake()
    {
        // The manager reference is static and shared by every entry, so each Awake clears it and
        // the next lookup uses the current scene.
        objectiveManager = null;
    }

    public Objective Objective
    {
        get
        {
            if (objectiveManager == null)
            {
                objectiveManager = SwapScene.GetScene(transform).objectiveManager;
            }

            if (string.IsNullOrEmpty(objectiveName))
            {
                return objectiveManager.dynamicObjectives[objectiveNumber];
            }
            else
            {
                return objectiveManager.objectives[objectiveName];
            }
        }
    }
}
