/*
 * Handles a pacifier placed on the baby. It may complete the crying objective, stops the crying
 * and sets the pacifier flag. Removing it lets the baby cry again.
 */
using UnityEngine;
using TouchGesture;

public class OggettoCiuccio : Game
{
	protected CharacterBase baby;
	public string objectiveName = "cryPacifier";

	protected void instantiated ()
	{
		baby = GetComponentInParent<CharacterBase> ();
		bool doneObjective = baby.state.crying && !baby.state.sleeping;
		// The objective counts only if the baby was crying and awake when the pacifier arrived,
		// and only while that objective is the current one.
		if (doneObjective && objectiveName != string.Empty) {
			Objective objective = SwapScene.GetScene (null).objectiveManager.objectives [objectiveName];
			if (objective.current) { //Oggetto solo per crying
				objective.done = true;
			}
		}
		// While sleepNowActived is set, neither crying nor the pacifier flag is touched.
		if (!baby.sleepNowActived) {
			baby.stopCry ();
			CharacterBase.State state = baby.state;
			if (!state.pacifier) {
				state.pacifier = true;
				baby.state = state;
			}
		}
	}

	protected void deleted ()
	{
		CharacterBase.State state = baby.state;
		// The flag is cleared only if it was set and the sleep mode is off, which mirrors
		// instantiated.
		if (state.pacifier && !baby.sleepNowActived) {
			baby.canStartCry ();
			state.pacifier = false;
			baby.state = state;
		}
	}
}
