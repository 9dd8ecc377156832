/*
 * Tracks the active SwapScene and switches scenes with a coroutine. The coroutine asks the old
 * scene to fade out and waits until that scene calls completeDisabled. It then unloads the old
 * scene, loads the next one, and waits until the new SwapScene registers through sceneLoaded
 * before it starts that scene's fade-in. The static current links these steps. The class also
 * schedules repeating local notifications and picks the quality level from the saved shadow
 * setting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using UTNotifications;
using System.Collections.Generic;

public class MySceneManager : MonoBehaviour
{
    public string playGamesDataString = "playGames";
    public string gameDataString = "game";
    public SwapScene firstScene;
	public string clientId;
	public string clientIdGold;
	public int shadowQualitySetting = 2;
	public int notShadowQualitySetting = 7;

    public DataSync dataSync;

    /// <summary>
    /// Set from firstScene in Awake and by sceneLoaded when a newly loaded SwapScene wakes up; it
    /// is null while a load is in progress.
    /// </summary>
    protected static SwapScene current;

    protected string sceneLoadedString;
    protected SwapScene realSceneLoaded;


    /// <summary>
    /// Returns the instance stored in Awake; it is null until some manager's Awake has run.
    /// </summary>
    public static MySceneManager getManager()
    {
        return sceneManager;
    }

    /// <summary>
    /// While current is null, for example mid-load, it falls back to any SwapScene found in the
    /// loaded scenes.
    /// </summary>
    public static SwapScene getCurrent()
    {
        if(current != null)
        {
            return current;
        }
        return FindObjectOfType<SwapScene>();
    }

    public void preLoadScene(string scene)
    {

    }

    public void loadScene(string next)
    {
        // Stopping by name reaches only coroutines started by name, which is how the load is
        // started below, so only the newest load request keeps running.
        StopCoroutine("loadSceneCoroutine");
        StartCoroutine("loadSceneCoroutine",next);
    }

    public void startDataSync(bool force = false)
    {
        if(dataSync != null)
        {
            dataSync.startDataSync(force);
        }
    }

    protected bool unloaded;
    protected bool forceUpdate;

    protected IEnumerator loadSceneCoroutine(string next)
    {
        // With no current scene, as when a load is restarted while the next scene is still
        // loading, there is nothing to fade out.
        unloaded = current == null;
        if(current != null)
        {
            current.exitSwap();
        }
        // Set by completeDisabled once the old scene's fade-out routine ends.
        while(!unloaded)
        {
            yield return null;
        }
        // Only scenes loaded by this coroutine are recorded, so the first scene, which was placed
        // directly, is not unloaded here.
        if(sceneLoadedString != null)
        {
            yield return SceneManager.UnloadSceneAsync(sceneLoadedString);
        }
        sceneLoadedString = null;

        if(current != null)
        {
            Destroy(current.gameObject);
        }
        current = null;

        // Once the old scene is gone, frees assets nothing references any more and then runs a
        // garbage collection.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // The flag is set by reloadAndForceUpdate and cleared after one use.
        if(forceUpdate)
        {
            dataSync.forceUpdate();
            forceUpdate = false;
        }

        // Time.time is scaled, so a leftover scale of 0 would stall the timed fades and waits of
        // the next scene.
        Time.timeScale = 1;

        // The default Single mode replaces every loaded scene, but objects passed to
        // DontDestroyOnLoad in Awake survive.
        yield return SceneManager.LoadSceneAsync(next);

        sceneLoadedString = next;

        // The new scene's SwapScene.Awake calls sceneLoaded, which sets current and ends this
        // wait.
        while(current == null)
        {
            yield return null;
        }
        // SwapScene.Awake disables itself when it finds the manager, so it is re-enabled here
        // before swap starts its fade-in.
        current.gameObject.SetActive(true);
        current.enabled = true;
        current.swap();
    }

    public void reload()
    {
        loadScene(current.sceneName);
    }

    public void reloadAndForceUpdate()
    {
        // The flag is read inside loadSceneCoroutine after the old scene is unloaded.
        forceUpdate = true;
        reload();
    }

    /// <summary>
    /// Called by SwapScene.fadeRoutine at the end of a fade-out; it releases the wait in
    /// loadSceneCoroutine.
    /// </summary>
    public void completeDisabled()
    {
        unloaded = true;
    }

    public void sceneLoaded(SwapScene scene)
    {
        current = scene;
    }

    public bool isSceneLoaded(string scene)
    {
        return scene == current.sceneName;
    }

    public void removeScenes()
    {

    }

    protected void Awake()
	{
		// The first scene is already present in the hierarchy and is not loaded by the coroutine,
		// so it becomes current directly.
		current = firstScene;
		// Here you can specify which objects you want to keep between the scence changes
		foreach(GameObject g in GameObject.FindGameObjectsWithTag("DontDestroy")){
			DontDestroyOnLoad(g);
		}
		sceneManager = this;
    }

	/// <summary>
	/// The profile passed with every notification scheduled below.
	/// </summary>
	protected static string NotificationProfile {
		get {
			return "default_gold";
		}
	}

    protected static MySceneManager sceneManager;
	protected static bool notificationsInitialized;
	/// <summary>
	/// Runs once per process because of the static flag; the first call also cancels every
	/// notification scheduled earlier, so the add methods schedule from a clean slate.
	/// </summary>
	public static void initializeNotifications(){
		if (notificationsInitialized) {
			return;
		}
		UTNotifications.Manager.Instance.Initialize (false, 0, false);
		if (notificationsInitialized) {
			return;
		}
		notificationsInitialized = true;
		UTNotifications.Manager.Instance.CancelAllNotifications ();
    }

    public static void addInternationalizedWeeklyNotification(int secondsInTheDay, int shiftDays, int id, string title, string text)
    {
        // The title and text are used as keys into the current scene's internationalization before
        // scheduling.
        var i = getCurrent().internationalization;
        title = i.getValue(title,null,null);
        text = i.getValue(text,null,null);
        addWeeklyNotification(secondsInTheDay,shiftDays,id,title,text);
    }
		
	public static void addWeeklyNotification(int secondsInTheDay, int shiftDays, int id, string title,string text)
    {
        initializeNotifications();
        
        // The first firing is today at secondsInTheDay, or tomorrow if that time has passed, moved
        // shiftDays later, and then repeated every 604800 seconds. Example: at 21:00 with
        // secondsInTheDay 72000 (20:00) and shiftDays 2, it first fires three days from today at
        // 20:00.
        var d = DateTime.Today.AddSeconds(secondsInTheDay);
        if(d < DateTime.Now)
        {
            d = d.AddDays(1);
        }
        d = d.AddDays(shiftDays);

        UTNotifications.Manager.Instance.ScheduleNotificationRepeating(d,7*24*60*60,title,text,id,null,NotificationProfile);
    }

    public static void addInternationalizedDailyNotification(int secondsInTheDay, int id, string title,string text)
    {
        var i = getCurrent().internationalization;
        title = i.getValue(title,null,null);
        text = i.getValue(text,null,null);
        addDailyNotification(secondsInTheDay,id,title,text);
    }

    public static void addDailyNotification(int secondsInTheDay, int id, string title,string text)
    {
        initializeNotifications();
        
        // Same first-firing rule as the weekly version without the day shift, repeated every 86400
        // seconds.
        var d = DateTime.Today.AddSeconds(secondsInTheDay);
        if(d < DateTime.Now)
        {
            d = d.AddDays(1);
        }

        UTNotifications.Manager.Instance.ScheduleNotificationRepeating(d,24*60*60,title,text,id,null,NotificationProfile);
    }

	// Use this for initialization
	protected void Start ()
	{
		initializeNotifications ();
		((PlayGames.PlayGamesData)getCurrent().data[playGamesDataString].data).connected = true;
		((PlayGames.PlayGamesData)getCurrent().data[playGamesDataString].data).change();

		// PlayGames setup is skipped only when clientIdGold equals the empty string.
		if(clientIdGold != string.Empty)
		{
            PlayGames.firstSetup(clientIdGold);
		}

		// The first scene never passes through loadSceneCoroutine, so its fade-in is started here.
		current.swap();
        setupShadows();
    }

    /// <summary>
    /// With no argument, applies the saved withShadows flag; with a value, stores it in GameData,
    /// calls change, and then applies it. The true argument also applies expensive quality changes.
    /// </summary>
    public void setupShadows(bool? shadows = null)
    {
        var d = ((GameData)getCurrent().data[gameDataString].data);
        bool s = false;
        if(shadows == null)
        {
            s = d.withShadows;
        }
        else
        {
            s = shadows.Value;
            d.withShadows = s;
            d.change();
        }
        QualitySettings.SetQualityLevel(!s ? notShadowQualitySetting:shadowQualitySetting,true);
    }
}
