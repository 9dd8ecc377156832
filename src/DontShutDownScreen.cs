/*
 * Keeps the device screen awake while the game is paused with `Time.timeScale` at zero, and
 * restores the system sleep setting otherwise. `Update` polls the time scale and applies any
 * change through the `Pause` setter.
 */
using UnityEngine;

public class DontShutDownScreen : MonoBehaviour
{
    bool _pause;
    public bool Pause
    {
        get { return _pause; }
        set
        {
            // A zero time scale forces pause on, whatever value is assigned.
            _pause = Time.timeScale == 0f ? true : value;
            if (_pause)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else if (!_pause)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        Pause = false;
    }

    void Update()
    {
        bool currentPause = Time.timeScale == 0f;
        if (_pause != currentPause)
        {
            Pause = currentPause;
        }
    }
}
