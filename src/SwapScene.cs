/*
 * Acts as the root of a scene. It finds or creates shared services on first use:
 * internationalization, back stack, data, input, waiter, destroyer, shop and play games. It looks
 * under the manager's object when one exists, and otherwise uses this scene. It groups its
 * SwapSceneAction components by level and runs their fade enumerators level by level. Fade-in
 * starts with swap, and fade-out starts with exitSwap or on disable. In Awake it registers with
 * MySceneManager. At the end of a fade-out it calls completeDisabled, which lets the manager's
 * load coroutine go on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class SwapScene : ExtendedMonoBehaviour
{
    public string sceneName;
    public AudioMixer musicMixer;
    public InputStack currentStack;
    public TextBoxShower boxFallback;
    public ObjectiveManager objectiveManager;
    public UnityEngine.ShaderVariantCollection shaderVariantCollection;

    /// <summary>
    /// Caches the first InputStack among the children, inactive ones included; if there is none it
    /// stays null and the search repeats on each access.
    /// </summary>
    public InputStack inputStack
    {
        get
		{   
            if(currentStack == null)
            {
                var c = GetComponentsInChildren<InputStack>(true);
                if(c.Length > 0)
                {
                    currentStack = c[0];
                }
            }
            return currentStack;
        }
    }

    /// <summary>
    /// Keyed by level; a SortedDictionary iterates in ascending key order, so every action of a
    /// lower level finishes before the next level starts.
    /// </summary>
    protected SortedDictionary<float, List<SwapSceneAction>> actions;

    /// <summary>
    /// Keeps OnDisable from starting a fade-out before OnEnable has run at least once.
    /// </summary>
    protected bool wasEnabled;

	/// <summary>
	/// Resources paths used to instantiate a service when none is found; touchManager is
	/// instantiated on every Awake.
	/// </summary>
	public string internationalizationString = "internationalization";
    public string backStackString = "backStack";
    public string dataString = "data";
    public string inputString = "input";
    public string waiterString = "waiter";
    public string destroyerString = "destroyer";
    public string shopString = "shop";
    public string playGamesString = "playGames";
    public string touchManager = "TouchManager";

    protected MySceneManager _manager;
    /// <summary>
    /// Caches the manager stored by MySceneManager.Awake; it returns null while there is none and
    /// retries on each access.
    /// </summary>
    public MySceneManager manager
    {
        get
        {
            if(_manager == null)
            {
                var m = MySceneManager.getManager();
                if(m != null)
                {
                    _manager = m.GetComponent<MySceneManager>();
                }
            }
            return _manager;
        }
    }
	
	protected InternationalizationBase _internationalization;
	/// <summary>
	/// Looks first at the cache, then at the manager's direct children, preferring a
	/// LanguageSelector over any InternationalizationBase on each child. If nothing is found, it
	/// instantiates the resource, keeps its LanguageSelector or else its InternationalizationBase,
	/// and parents it under the manager, or under this scene when there is no manager.
	/// </summary>
	public InternationalizationBase internationalization
	{
        get
		{
            if(_internationalization != null)
			{
                return _internationalization;
            }
            Transform parent = transform;
            if(manager != null)
            {
                parent = manager.transform;
                foreach(Transform child in parent)
                {
                    InternationalizationBase b = child.GetComponent<LanguageSelector>();
                    if(b == null)
                    {
                        b = child.GetComponent<InternationalizationBase>();
                    }
                    if(b != null)
                    {
                        _internationalization = b;
                        return _internationalization;
                    }
                }
            }
            GameObject g = Instantiate(Resources.Load(internationalizationString)) as GameObject;
            _internationalization = g.GetComponent<LanguageSelector>();
            if(_internationalization == null)
            {
                _internationalization = g.GetComponent<InternationalizationBase>();
            }
            _internationalization.transform.parent = parent;
            return _internationalization;
        }
    }
	
	protected BackStack _backStack;
	/// <summary>
	/// When true, the manager is not searched, so each scene creates its own back stack under
	/// itself.
	/// </summary>
	public bool recreateBackStack = true;
	public BackStack backStack
	{
        get
		{
			if(_backStack != null)
			{
				return _backStack;
			}
			Transform parent = transform;
            if(manager != null && !recreateBackStack)
            {
                parent = manager.transform;
                foreach(Transform child in parent)
                {
                    BackStack b = child.GetComponent<BackStack>();
                    if(b != null)
                    {
                        _backStack = b;
                        return _backStack;
                    }
                }
            }
			_backStack = (Instantiate(Resources.Load(backStackString)) as GameObject).GetComponent<BackStack>();
			_backStack.transform.parent = parent;
			return _backStack;
		}
	}
	
	protected Data _data;
	/// <summary>
	/// Same lookup as the other services: the cache, then a Data on one of the manager's direct
	/// children, then a new instance from Resources parented under the manager or this scene.
	/// </summary>
	public Data data
	{
        get
		{
			if(_data != null)
			{
				return _data;
			}
			Transform parent = transform;
            if(manager != null)
            {
                parent = manager.transform;
                foreach(Transform child in parent)
                {
                    Data b = child.GetComponent<Data>();
                    if(b != null)
                    {
                        _data = b;
                        return _data;
                    }
                }
            }
			_data = (Instantiate(Resources.Load(dataString)) as GameObject).GetComponent<Data>();
			_data.transform.parent = parent;
			return _data;
        }
    }
    
	protected InputManager _input;
	/// <summary>
	/// Unlike the other services, it never looks under the manager and always creates a new
	/// InputManager under this scene on first access.
	/// </summary>
	public InputManager input
	{
        get
		{
			if(_input != null)
			{
				return _input;
			}
			Transform parent = transform;
			_input = (Instantiate(Resources.Load(inputString)) as GameObject).GetComponent<InputManager>();
			_input.transform.parent = parent;
			print(_input);
			return _input;
        }
    }
    
    protected Wait _waiter;
    /// <summary>
    /// Found on one of the manager's direct children or created from Resources; fadeRoutine stops
    /// it on fade-in and starts it at the end of a fade-out.
    /// </summary>
    public Wait waiter
    {
        get
        {
            if(_waiter != null)
            {
                return _waiter;
            }
            Transform parent = transform;
            if(manager != null)
            {
                parent = manager.transform;
                foreach(Transform child in parent)
                {
                    Wait b = child.GetComponent<Wait>();
                    if(b != null)
                    {
                        _waiter = b;
                        return _waiter;
                    }
                }
            }
            _waiter = (Instantiate(Resources.Load(waiterString)) as GameObject).GetComponent<Wait>();
            _waiter.transform.parent = parent;
            return _waiter;
        }
    }
    
    protected Destroyer _destroyer;
    public Destroyer destroyer
    {
        get
        {
            if(_destroyer != null)
            {
                return _destroyer;
            }
            // Makes sure Awake has run even when the destroyer is requested first from elsewhere.
            // Awake sets initialized before it reaches its own destroyer call, so this nested call
            // returns at once instead of recursing.
            Awake();
            Transform parent = transform;
            if(manager != null)
            {
                parent = manager.transform;
                foreach(Transform child in parent)
                {
                    Destroyer b = child.GetComponent<Destroyer>();
                    if(b != null)
                    {
                        _destroyer = b;
                        return _destroyer;
                    }
                }
            }
            _destroyer = (Instantiate(Resources.Load(destroyerString)) as GameObject).GetComponent<Destroyer>();
            _destroyer.transform.parent = parent;
            return _destroyer;
        }
    }

	protected Shop _shop;
	public Shop shop
	{
        get
        {
            if(_shop != null)
            {
                return _shop;
            }
            Transform parent = transform;
            if(manager != null)
            {
                parent = manager.transform;
                foreach(Transform child in parent)
                {
                    Shop b = child.GetComponent<Shop>();
                    if(b != null)
                    {
                        _shop = b;
                        return _shop;
                    }
                }
            }
            _shop = (Instantiate(Resources.Load(shopString)) as GameObject).GetComponent<Shop>();
            _shop.transform.parent = parent;
            return _shop;
        }
    }

	protected PlayGames _playGames;
	/// <summary>
	/// GetComponentInChildren searches the manager's object and all its active descendants, not
	/// just its direct children as the other services do.
	/// </summary>
	public PlayGames playGames
	{
        get
        {
            if(_playGames != null)
            {
                return _playGames;
            }
            Transform parent = transform;
            if(manager != null)
            {
                parent = manager.transform;
                PlayGames b = parent.GetComponentInChildren<PlayGames>();
                if(b != null)
                {
                    _playGames = b;
                    return _playGames;
                }
            }
            _playGames = (Instantiate(Resources.Load(playGamesString)) as GameObject).GetComponent<PlayGames>();
            _playGames.transform.parent = parent;
            return _playGames;
        }
    }



	/// <summary>
	/// When true, each swap sets canChangeSaving on the data.
	/// </summary>
	public bool canChangeSaving = true;

    /// <summary>
    /// Waits one frame, then moves the music mixer to the snapshot matching the saved withMusic
    /// flag over one second.
    /// </summary>
    System.Collections.IEnumerator SetupSound()
    {
        yield return null;
        if(musicMixer)
        {
            musicMixer.FindSnapshot(!this.DataType<GameData>().withMusic?"WithoutMusic":"WithMusic").TransitionTo(1);
        }
    }

    protected bool initialized;

    /// <summary>
    /// Runs once because of the flag, whether Unity calls it or the destroyer getter does.
    /// </summary>
    protected void Awake()
    {
        if(initialized)
        {
            return;
        }
        initialized = true;
        setupScene();
        actions = new SortedDictionary<float, List<SwapSceneAction>>();
        // The manager is found by the object name SceneManager here, not through the manager
        // property.
        var o = GameObject.Find("SceneManager");
        MySceneManager m = null;
        if(o != null)
        {
            m = o.GetComponent<MySceneManager>();
        }
        Instantiate(Resources.Load(touchManager) as GameObject);
        // Actions that share a level keep the order GetComponents returns them in.
        foreach(var a in GetComponents<SwapSceneAction>())
        {
            if(!actions.ContainsKey(a.level))
            {
                actions[a.level] = new List<SwapSceneAction>();
            }
            actions[a.level].Add(a);
        }
        // With a manager present, the scene disables itself so nothing starts until
        // loadSceneCoroutine enables it and calls swap. Registering through sceneLoaded is what
        // ends that coroutine's wait for current.
        if(m != null)
        {
            enabled = false;
            _manager = m;
            _manager.sceneLoaded(this);
        }
        destroyer.cleanMemory();
	}
    
	protected void Start()
	{
        Easer.Initialize();
    }

    /// <summary>
    /// Sends changeScene with this scene to its own hierarchy and separately to the
    /// internationalization and back stack objects, which may sit under the manager outside this
    /// hierarchy. Runs in Awake and again at the start of every fade-in.
    /// </summary>
    public void setupScene()
    {
        BroadcastMessage("changeScene",this,SendMessageOptions.DontRequireReceiver);
        internationalization.BroadcastMessage("changeScene",this,SendMessageOptions.DontRequireReceiver);
        backStack.BroadcastMessage("changeScene",this,SendMessageOptions.DontRequireReceiver);
        TextBoxShower.resetAll();
        if(shaderVariantCollection != null)
        {
            shaderVariantCollection.WarmUp();
        }
    }
	
	/// <summary>
	/// Stops any running fade so a fade-out and a fade-in never run together, then starts the
	/// fade-in by name.
	/// </summary>
	public void swap()
	{
        StopAllCoroutines();
		StartCoroutine("fadeRoutine",true);
        if(canChangeSaving)
        {
            data.canChangeSaving = true;
        }
    }

    /// <summary>
    /// Without a manager the scene starts its own fade-in; with one, swap comes from
    /// loadSceneCoroutine or from MySceneManager.Start.
    /// </summary>
    protected void OnEnable()
    {
        wasEnabled = true;
        if(manager == null)
        {
            swap();
        }
        StartCoroutine(SetupSound());
    }
    
    protected void OnDisable()
    {
        if(!wasEnabled)
        {
            return;
        }
        
        StopAllCoroutines();
        // A coroutine cannot start on an inactive GameObject, so the fade-out runs only when just
        // this component is disabled.
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine("fadeRoutine",false);
        }
    }
	
	/// <summary>
	/// Called by loadSceneCoroutine; it switches the music snapshot with no transition time before
	/// the fade-out.
	/// </summary>
	public void exitSwap()
	{
        if(musicMixer)
        {
            musicMixer.FindSnapshot(!this.DataType<GameData>().withMusic?"WithoutMusic":"WithMusic").TransitionTo(0);
        }
        StopAllCoroutines();
		StartCoroutine("fadeRoutine",false);
	}
    
    /// <summary>
    /// Runs all actions of each level together and goes to the next level only when every
    /// enumerator of the current level has finished. Fade-in stops the waiter and runs setupScene
    /// again first; fade-out disables inputs first.
    /// </summary>
    protected IEnumerator fadeRoutine(bool fadeIn)
    {
        if(fadeIn)
        {
            waiter.stopWait(true);
            var inps = inputStack;
            setupScene();
        }
        else
        {
            var s = inputStack;
            if(s != null)
            {
                s.disableInputs();
            }
        }
            
		// In each pass, an enumerator that yields null is advanced again in the same frame, one
		// that yields anything else is parked until the next frame, and one that has ended is
		// dropped. Example: A yields null and then 1, and B yields nothing. Pass one keeps A and
		// drops B. Pass two parks A. One frame later A ends, waiting is empty, and the level is
		// done.
		foreach(var level in actions)
		{
            List<IEnumerator> actives = new List<IEnumerator>();
            foreach(var action in level.Value)
            {
                actives.Add(action.fade(fadeIn));
            }
            List<IEnumerator> waiting = new List<IEnumerator>();
            while(true)
            {
                while(actives.Count > 0)
                {
                    List<IEnumerator> next = new List<IEnumerator>();
                    foreach(var e in actives)
                    {
                        if(e.MoveNext())
                        {
                            var c = e.Current;
                            if(c == null)
                            {
                                next.Add(e);
                            }
                            else
                            {
                                waiting.Add(e);
                            }
                        }
                    }
                    actives = next;
                }
                if(waiting.Count == 0)
                {
                    break;
                }
                // Waits one frame before resuming the parked enumerators.
                yield return 1;
                // The swap reuses the now empty actives list as the next waiting list.
                var temp = actives;
                actives = waiting;
                waiting = temp;
            }
        }

        if(fadeIn)
        {
            var s = inputStack;
            if(s != null)
            {
                s.enableInputs();
            }
        }
        else
        {
            var s = inputStack;
            if(s != null)
            {
                inputStack.disableInputs();
            }
            waiter.startWait(true);
        }

        // Only a fade-out reports completion, which releases loadSceneCoroutine.
        if(manager && !fadeIn)
        {
            manager.completeDisabled();
        }
    }
    
    /// <summary>
    /// Resolves to MySceneManager.getCurrent(): the registered scene, or else any SwapScene that is
    /// found.
    /// </summary>
    public static SwapScene GetScene(Transform t = null)
    {
        return MySceneManager.getCurrent();
    }
    
    public static Data GetData(Transform t = null)
    {
        return GetScene(t).data;
    }
    
    /// <summary>
    /// Returns the destroyer of the scene that GetScene resolves to.
    /// </summary>
    public static Destroyer GetDestroyer(Transform t = null)
    {
        return GetScene(null).destroyer;
    }

    /// <summary>
    /// Relays the reference to the whole hierarchy under the name babyAnimationEnded; objects
    /// without a receiver are ignored.
    /// </summary>
    protected void babyAnimationEndedUp(string reference)
    {
        BroadcastMessage("babyAnimationEnded",reference,SendMessageOptions.DontRequireReceiver);
    }
}
