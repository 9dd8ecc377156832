/*
 * On enable, the component destroys rows from the last enable. If the player is connected and
 * every leaderboard entry after index 0 is loaded, it clones one row per entry from hidden
 * templates, using the highlighted template for the player's own position. It then raises the
 * loaded or not-loaded event and rebuilds the layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Linq;
using TMPro;

public class LeaderboardManager : ExtendedMonoBehaviour
{
    public GameObject playerRow;
    public TMP_Text playerRank;
    public TMP_Text playerName;
    public TMP_Text playerPoints;

    public GameObject thisPlayerRow;
    public TMP_Text thisPlayerRank;
    public TMP_Text thisPlayerName;
    public TMP_Text thisPlayerPoints;

    public UnityEvent whenLoaded;
    public UnityEvent whenNotLoaded;

    public string rankFormatter = "{0}.";

    private List<GameObject> rows = new List<GameObject>();

    void OnEnable()
    {
        playerRow.SetActive(false);
        thisPlayerRow.SetActive(false);

        foreach (var row in rows)
        {
            Destroy(row);
        }
        rows.Clear();

        PlayGames.PlayGamesData pgD = DataType<PlayGames.PlayGamesData>();

        PlayGames pgL = SwapScene.GetScene(transform).playGames;

        // Index 0 is skipped both here and in the loop, which runs from 1 to leaderboardSize
        // inclusive, so the list needs at least leaderboardSize + 1 entries.
        bool loaded = pgD.connected && pgL.leaderboard != null &&
            pgL.leaderboard.Skip(1).All(e => e.loaded);

        if (loaded)
        {
            for (int i = 1; i <= pgL.leaderboardSize; ++i)
            {
                PlayGames.LeaderboardEntry player = pgL.leaderboard[i];

                // Both templates get the same text before cloning, so the clone carries this
                // entry's values whichever template is chosen.
                playerRank.text = thisPlayerRank.text = string.Format(rankFormatter, player.position);
                playerName.text = thisPlayerName.text = player.name;
                playerPoints.text = thisPlayerPoints.text = player.points;

                GameObject row = Instantiate(player.numericPosition!=pgL.playerPosition?
                    playerRow : thisPlayerRow, transform);
                row.SetActive(true);
                rows.Add(row);
            }
        }
        
        if (loaded)
        {
            whenLoaded.Invoke();
        }
        else
        {
            whenNotLoaded.Invoke();
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }
}
