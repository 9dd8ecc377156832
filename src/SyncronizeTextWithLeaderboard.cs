using UnityEngine;
using TMPro;

/// <summary>
/// A text showing one field of a row of the scene's Play Games leaderboard. The row is the
/// leaderboard slot, from 1 to leaderboardSize.
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class SyncronizeTextWithLeaderboard : MonoBehaviour {
	public enum Field {
		Position,
		Name,
		Points,
	}
	
	public int row = 1;
	public Field field;
	public string updatingString = "...";
	
	/// <summary>
	/// The leaderboard is loading.
	/// </summary>
	public void updating() {
		GetComponent<TMP_Text> ().text = updatingString;
	}
	
	/// <summary>
	/// The leaderboard's loading ended: the text takes its row's field, or stays empty when the row
	/// was not loaded.
	/// </summary>
	public void waiterCompleted() {
		PlayGames.LeaderboardEntry[] leaderboard = SwapScene.GetScene (transform).playGames.leaderboard;
		string s = string.Empty;
		
		if(leaderboard != null && leaderboard[row].loaded) switch (field) {
			case Field.Position :
			s = leaderboard[row].position;
			break;
			case Field.Name :
			s = leaderboard[row].name;
			break;
			case Field.Points :
			s = leaderboard[row].points;
			break;
		}
		
		GetComponent<TMP_Text> ().text = s;
	}
}
