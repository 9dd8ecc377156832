/*
 * Counts down `seconds` from scene start and rewrites the timer label only when the whole-second
 * value changes, also passing it to an optional `Animator` as `Seconds`. At zero it disables
 * itself, copies the final `Collect` tallies into the result labels (coins plus bonus coins
 * summed) and fires `timeFinished` once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Events;


[DisallowMultipleComponent]
[ExecuteInEditMode]
public class Countdown : MonoBehaviour
{
    public UnityEvent timeFinished;
    public int seconds = 120;
    public TMP_Text coins, gifts, parentPoints;
    public TMP_Text text;
    public string formatStringMinutes = "{0}:{1:00}";
    public string formatStringSeconds = "{0}:{1:00}";
    float startTime;
    int currentSeconds = -1;
    Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.time;
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Elapsed time is truncated, so with 120 the label shows 120 until a full second has
        // passed.
        int currentTime = seconds - (int)(Time.time - startTime);
        if (currentTime != currentSeconds)
        {
            if (currentTime <= 0)
            {
                currentTime = 0;
                enabled = false;
                coins.text = (Collect.coins + Collect.bonusCoins).ToString();
                gifts.text = Collect.gifts.ToString();
                parentPoints.text = Collect.parentPoints.ToString();
                timeFinished.Invoke();
            }
            // At 75 seconds this formats 1 and 15, giving 1:15. Below 60 the minutes argument is
            // 0.
            text.text = string.Format(currentTime >= 60 ? formatStringMinutes : formatStringSeconds, currentTime / 60, currentTime % 60);
            currentSeconds = currentTime;
            if(animator)
                animator.SetInteger("Seconds", currentSeconds);
        }
        
    }
}
