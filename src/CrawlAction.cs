/*
 * Runs a crawling minigame on a child transform. endPlayAnimationUse (not reversed) starts
 * start(), which fades out, parents the child to a random target, shows the play objects and
 * launches animate. animate scrubs the named clip by hand along an eased time curve. At planned
 * "falling" points it holds until a drag on the CrawlDragAction completes. OnGUI draws a bar with
 * a progress indicator and a time indicator, and both OnGUI's timeout and goBackLater leave
 * through backStack. startPlayAnimationUse (reversed) runs stop(), which undoes all of this. Start
 * must run first, since it builds the GUI rects and fetches objectsData and inputStack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class CrawlAction : MonoBehaviour {
	public GameObject[] hideObjects;
	public GameObject[] showObjects;
	public Transform child;
	public Transform[] targets;
	public Transform backTarget;
	public FullscreenFade fadeCamera;
	public Ciuccio[] ciucci;
	public string animationName;
	public float fadeTime = 1;
	public float initialWait = 2;
	public Animation anim;
	public Texture bar;
	public Texture babyIndicator;
	public Texture timeIndicator;
	public float barSize = 0.1f;
	public float barPosition = 0.8f;
	public float realIndicatorWidthStartMultiplier;
	public float realIndicatorWidthStopMultiplier = 1;
	public float gameLength = 120;
	public float minimumInitialWaitForFalling = 10;
	public float maximumInitialWaitForFalling = 20;
	public float minimumWaitForFalling = 10;
	public float maximumWaitForFalling = 20;
	public int minimumFallings = 10;
	public int maximumFallings = 15;
	public int maximumFallingsPerTime = 3;
	public float gamePartLength = 0.95f;
	public float gameFallPartLength = 0.9f;
	public float gameBarLength = 1f;
	public float gameFinishPartLength = 0.95f;
	public float firstFallingWaitTime = 1;
	public float nextFallingWaitTime = 1;
	public float restartWait = 1;
	public float waitAtEnd = 1;
	public float speed = 1;
	public CrawlDragAction action;
	public float interpolationSpace = 1;
	public float interpolationTime = 1;
	public InputSpecialization input;
	public PlayAnimationUse playAnimation;
	public ObjectiveCrawling objective;
	public BarDragInfo[] bars;

	public HelpAction helpAction;
	public HelpSlides slides;

	public string objectsDataString;
	public InputObject[] inputs;

	public GameObject bookBar;
	public MyButton bookButton;
	public DragAnimation[] bookCloseAnimations;
	public DragAnimation[] bookOpenAnimations;

	[HideInInspector]
	public bool terminateSlides;

	protected System.Random r = new System.Random();

	protected InputStack inputStack;
	protected IEnumerator currentAnimation;

	protected bool showBars;
	protected Rect barRect, indicatorRect;
	protected float indicatorMinX, indicatorMaxX;

	protected float startTimeOfGame;
	protected float currentPosition;

	protected bool canGoBack = true;
	protected bool success = false;
	protected bool ended = true;

	protected BackStack backStack;
	protected ObjectsData objectsData;
	protected bool gameStarted = false;

	protected CharacterBase characterBase;
	protected bool completedObjective;

	protected Character character;

	protected void Start() {
		float barHeight = this.barSize * Screen.height;
		float barY = this.barPosition * Screen.height - barHeight / 2;
		// A 250x100 bar gives a ratio of 2.5.
		float barRatio = (float)this.bar.width / this.bar.height;
		// The bar keeps the texture's aspect ratio at the chosen height. With a 1000 px tall
		// screen, barSize 0.1 and the 2.5 ratio, it is 100 px tall and 250 px wide, centred
		// horizontally.
		float barWidth = barRatio * barHeight;
		float barX = Screen.width / 2f - barWidth / 2;
		float indicatorRatio = (float)this.babyIndicator.width / this.babyIndicator.height;
		float indicatorWidth = indicatorRatio * barHeight;
		float indicatorX = Screen.width / 2f;
		// The indicator texture width is scaled to bar height, then multiplied, to get how much of
		// it may overhang at each end.
		float indicatorHideWidthStart = barHeight / this.babyIndicator.height *
			this.realIndicatorWidthStartMultiplier * this.babyIndicator.width;
		float indicatorHideWidthStop = barHeight / this.babyIndicator.height *
			this.realIndicatorWidthStopMultiplier * this.babyIndicator.width;
		// The indicator's left edge travels from centre minus (barWidth - hideStart)/2 to centre
		// plus (barWidth - hideStop)/2. With barWidth 250, hideStart 0 and hideStop 50, it runs
		// from centre-125 to centre+100.
		float indicatorMinLeftShift = (barWidth - indicatorHideWidthStart) / 2;
		float indicatorMaxLeftShift = (barWidth - indicatorHideWidthStop) / 2;
		this.indicatorMinX = indicatorX - indicatorMinLeftShift;
		this.indicatorMaxX = indicatorX + indicatorMaxLeftShift;
		this.barRect = new Rect(barX, barY, barWidth, barHeight);
		this.indicatorRect = new Rect(indicatorX, barY, indicatorWidth, barHeight);
		this.backStack = BackStack.getBackStack();
		SwapScene scene = SwapScene.GetScene(this.transform);
		// The scene data entry named by objectsDataString must hold an ObjectsData, or the `as`
		// cast leaves objectsData null.
		this.objectsData = scene.data[this.objectsDataString].data as ObjectsData;
		this.inputStack = scene.inputStack;
	}

	protected void setup(bool show) {
		foreach (var o in this.hideObjects)
			o.SetActive(!show);
		foreach (var o in this.showObjects)
			o.SetActive(show);
		this.input.enabled = show;

		// The help action is usable only outside the game, and the slides only inside it. The
		// slides are stopped on both transitions.
		this.helpAction.actived = !show;

		this.slides.actived = show;
		this.slides.stop();
	}

	/// <summary>
	/// Waits a frame before each update, then drives the fade factor from 0 to 1 over fadeTime, or
	/// from 1 to 0 when fading out, and ends at the endpoint.
	/// </summary>
	protected IEnumerator fade(bool fadeIn = true) {
		float startTime = Time.time;
		while (true) {
			yield return null;
			float t = Mathf.Clamp((Time.time - startTime) / this.fadeTime, 0, 1);
			if (!fadeIn)
				t = Mathf.Clamp(1 - t, 0, 1);
			this.fadeCamera.factor = t;
			if ((t >= 1 && fadeIn) || (t <= 0 && !fadeIn))
				yield break;
		}
	}

	protected void endPlayAnimationUse(bool reverse) {
		// On the reverse end, inputs come back. If an objective was completed during the run, the
		// book animations snap to their end states and the book button is pressed once, and the
		// flag is cleared so this happens only once.
		if (reverse) {
			this.inputStack.enableInputs();
			if (this.completedObjective) {
				foreach (var a in this.bookCloseAnimations)
					a.expandFast(false, true);
				foreach (var a in this.bookOpenAnimations)
					a.expandFast(true, true);
				this.bookBar.SendMessage("ButtonClicked", this.bookButton.gameObject);
				this.completedObjective = false;
			}
			return;
		}
		// Listed inputs are disabled while the minigame runs.
		this.inputStack.disableInputs(this.inputs, true, false);
		if (this.currentAnimation != null)
			StopCoroutine(this.currentAnimation);
		// Restarting replaces any running start/stop, and halts its fade, so two fades never drive
		// fadeCamera at once.
		StopAllCoroutines();
		this.currentAnimation = this.start();
		StartCoroutine(this.currentAnimation);
	}

	protected void startPlayAnimationUse(bool reverse) {
		// animate was started by name, so it can only be halted by name.
		StopCoroutine("animate");
		// Only the reverse start tears the game down. The forward start just halts animate.
		if (!reverse)
			return;
		if (this.currentAnimation != null)
			StopCoroutine(this.currentAnimation);
		StopAllCoroutines();
		this.currentAnimation = this.stop();
		StartCoroutine(this.currentAnimation);
	}

	protected IEnumerator start() {
		StopCoroutine("goBackLater");
		// Flags are reset before the fade, so OnGUI stops drawing and its timeout can't fire
		// during the transition.
		this.gameStarted = false;
		this.showBars = false;
		this.canGoBack = true;
		this.success = false;
		this.ended = false;
		foreach (var c in this.ciucci)
			c.delete();
		yield return StartCoroutine(this.fade());
		// Random.Next excludes its upper bound, so any target can be picked.
		var target = this.targets[this.r.Next(0, this.targets.Length)];
		this.child.parent = target;
		this.child.localPosition = Vector3.zero;
		this.child.localRotation = Quaternion.identity;
		foreach (var b in this.bars)
			b.instantExpansion(false);
		this.setup(true);
		// The help slides open automatically only on the first game. The flag is saved through
		// change().
		if (!this.objectsData.helpCrawlDone) {
			this.objectsData.helpCrawlDone = true;
			this.objectsData.change();
			this.slides.ButtonClicked();
		}
		StopCoroutine("animate");
		// animate runs alongside the fade back in. Its initial wait of initialWait + fadeTime
		// covers that fade.
		StartCoroutine("animate");
		yield return StartCoroutine(this.fade(false));
	}

	/// <summary>
	/// Maps the flags onto exclusive poses. Up and down together set only crawlingUpDown, up alone
	/// sets crawlingUp, and down alone sets crawlingDown. For example, (true, true, false) gives
	/// crawlingUp, and (true, false, true) gives crawlingDown.
	/// </summary>
	protected void changeState(bool crawling,bool crawlingUp,bool crawlingDown,
			bool crawlingStop=false) {
		if (this.characterBase == null)
			this.characterBase = this.child.GetComponentInChildren<CharacterBase>();
		var state = this.characterBase.state;
		state.crawling = crawling;
		state.crawlingDown = crawlingUp ? false : crawlingDown;
		state.crawlingUp = crawlingUp && !crawlingDown;
		state.crawlingUpDown = crawlingUp ? crawlingDown : false;
		state.crawlingStop = crawlingStop;
		this.characterBase.state = state;
	}

	protected IEnumerator changeState(float time, bool crawling, bool crawlingUp,
			bool crawlingDown, bool crawlingStop=false) {
		this.changeState(crawling, crawlingUp, crawlingDown, crawlingStop);
		yield return StartCoroutine(this.waitPauseForTime(time));
	}

	/// <summary>
	/// Time spent paused still counts toward time, because initialTime is never shifted.
	/// </summary>
	protected IEnumerator waitPauseForTime(float time) {
		float initialTime = Time.time;
		do {
			yield return StartCoroutine(this.waitPause());
		} while (Time.time - initialTime < time);
	}

	/// <summary>
	/// While terminateSlides is set, the character is paused and the bars are hidden. After a
	/// pause, startTimeOfGame is pushed forward by the pause length, so a 5 s pause adds 5 s to the
	/// game clock and the timeout.
	/// </summary>
	protected IEnumerator waitPause() {
		float currentTime = Time.time;
		this.showBars = false;
		bool waited = false;
		if (this.character == null) {
			this.character = this.child.GetComponentInChildren<Character>();
		}
		while (this.terminateSlides) {
			this.character.pause = true;
			waited = true;
			yield return null;
		}
		this.showBars = !this.ended;
		if (waited) {
			this.startTimeOfGame += Time.time - currentTime;
			this.character.pause = false;
		}
	}

	/// <summary>
	/// Eases in with a cubic A·t³+B·t² until interpolationTime, then continues linearly with slope
	/// 1. Value and slope match at the join: with time 1 and space 1, f = -t³+2t², so f(0.5) =
	/// 0.375 and f(t) = t after 1.
	/// </summary>
	protected float interpolate(float t) {
		float T2 = interpolationTime * interpolationTime;
		float T3 = interpolationTime * T2;
		float D = interpolationTime - 2f * interpolationSpace;
		float F = 3f * interpolationSpace - interpolationTime;
		float A = (D / T3);
		float B = (F / T2);
		float t2 = t * t;
		float t3 = t * t2;
		if (t < interpolationTime)
			return A * t3 + B * t2;
		else
			return t - (interpolationTime - interpolationSpace);
	}

	protected IEnumerator animate() {
		var state = this.anim[this.animationName];
		// Speed 0 stops the clip advancing on its own. normalizedTime is set by hand, and Sample
		// applies the pose.
		state.speed = 0;
		state.time = 0;
		this.anim.Play(this.animationName);
		this.anim.Sample();
		this.currentPosition = 0f;
		var fallingTimes = new List<float>();
		// Falling times are in clip seconds. The first is drawn from [minInitial, maxInitial),
		// then steps from [minWait, maxWait) are added while they stay below gameFallPartLength of
		// the clip. A 100 s clip at 0.9 only gets falls before 90 s.
		float fallingTime = (float)this.r.NextDouble() *
			(this.maximumInitialWaitForFalling - this.minimumInitialWaitForFalling) +
			this.minimumInitialWaitForFalling;
		while (fallingTime < state.length * this.gameFallPartLength) {
			fallingTimes.Add(fallingTime);
			fallingTime += (float)this.r.NextDouble() *
				(this.maximumWaitForFalling - this.minimumWaitForFalling) +
				this.minimumWaitForFalling;
		}
		var addableFallingTimes = Enumerable.Range(0, fallingTimes.Count())
			.ToList();
		// The extra falls make the total a random count in [minimumFallings, maximumFallings).
		// Each extra fall goes to a random slot, and a slot leaves the pool once it reaches
		// maximumFallingsPerTime. If the scheduled slots already meet the count, nothing is added.
		int fallingTimesToAdd = r.Next(this.minimumFallings, this.maximumFallings) -
			fallingTimes.Count();
		var fallingTimesCount = Enumerable.Repeat(1, fallingTimes.Count()).ToList();
		for (int i = 0; i < fallingTimesToAdd && addableFallingTimes.Count() > 0; ++i) {
			int index = addableFallingTimes[r.Next(0, addableFallingTimes.Count)];
			if (++fallingTimesCount[index] >= this.maximumFallingsPerTime)
				addableFallingTimes.Remove(index);
		}
		this.showBars = true;
		// The character is held in the stopped crawl pose during the initial wait.
		this.changeState(true, false, false, true);
		this.characterBase.setupAnimationNow(false);
		yield return new WaitForSeconds(this.initialWait + this.fadeTime);
		this.startTimeOfGame = Time.time;
		this.gameStarted = true;
		this.changeState(true, false, false, false);
		float startTime = Time.time;
		int currentFallingTime = 0;
		float normalizedTimeDone = 0;
		while (true) {
			yield return StartCoroutine(this.waitPause());
			float t = Time.time - startTime;
			// Progress is the clip position reached before the last restart, plus the eased curve
			// of the time since then.
			state.normalizedTime = normalizedTimeDone + interpolate(t * this.speed);
			int fallingsToDo = 0;
			if (currentFallingTime < fallingTimes.Count &&
					state.time > fallingTimes[currentFallingTime]) {
				fallingsToDo = fallingTimesCount[currentFallingTime];
				state.time = fallingTimes[currentFallingTime];
				++currentFallingTime;
			}
			this.anim.Sample();
			this.currentPosition = state.normalizedTime;
			bool firstFalling = true;
			while (fallingsToDo-- > 0) {
				// The first fall shows the stopped down pose and later ones the up-down pose. Each
				// waits for a fresh drag, because both action flags are cleared first.
				yield return StartCoroutine(this.changeState(firstFalling ?
					this.firstFallingWaitTime : this.nextFallingWaitTime, true,
					!firstFalling, true));
				this.action.currentAction = false;
				this.action.completedAction = false;
				while (!this.action.completedAction)
					yield return StartCoroutine(this.waitPause());
				firstFalling = false;
			}
			// After any fall, a crawlingUp pose plays for restartWait. The curve then restarts
			// from zero at the current position, so the crawl eases in again.
			if (!firstFalling) {
				yield return StartCoroutine(this.changeState(this.restartWait, true,
					true, false, false));
				startTime = Time.time;
				normalizedTimeDone = state.normalizedTime;
			}
			if (this.canGoBack) {
				if (state.normalizedTime >= this.gamePartLength && !this.success) {
					this.success = true;
					if (this.objective != null) {
						// completedObjective is set only if runs were still needed before tryDone
						// counts this one.
						if (this.objective.timesInTheDay <
								this.objective.numberOfRunsToCompleteObjective)
							this.completedObjective = true;
						this.objective.tryDone();
					}
				}
				if (state.normalizedTime >= this.gameFinishPartLength)
					StartCoroutine("goBackLater");
			}
		}
	}

	protected IEnumerator goBackLater() {
		// Clearing canGoBack first blocks OnGUI's timeout and any further launch from animate.
		this.canGoBack = false;
		yield return new WaitForSeconds(this.waitAtEnd);
		this.backStack.goBack(this.playAnimation);
	}

	protected IEnumerator stop() {
		// Hiding the bars and clearing gameStarted prevents the timeout from firing while the
		// scene is torn down.
		this.showBars = false;
		this.ended = true;
		this.gameStarted = false;
		yield return StartCoroutine(this.fade());
		StopCoroutine("animate");
		this.changeState(false, false, false, false);
		this.child.parent = this.backTarget;
		this.child.localPosition = Vector3.zero;
		this.child.localRotation = Quaternion.identity;
		if (this.characterBase == null)
			this.characterBase = this.child.GetComponentInChildren<CharacterBase>();
		var state = this.characterBase.state;
		state.dressing = false;
		this.characterBase.goAwake(false, state);
		this.characterBase.setupAnimationNow(false);
		foreach (var b in this.bars)
			b.instantExpansion(true);
		this.setup(false);
		yield return StartCoroutine(this.fade(false));
	}

	protected void OnGUI() {
		if (!this.showBars)
			return;

		var currentIndicatorRect = this.indicatorRect;
		var currentTimeIndicatorRect = this.indicatorRect;
		var position = this.indicatorRect.position;
		// The baby indicator follows progress relative to gameBarLength. The time indicator
		// follows elapsed game time relative to gameLength and stays at the start until the game
		// begins. Lerp clamps both at the ends.
		position.x = Mathf.Lerp(this.indicatorMinX, this.indicatorMaxX,
				this.currentPosition / this.gameBarLength);
		currentIndicatorRect.position = position;
		float timeNormalized = 0;
		if (this.gameStarted)
			timeNormalized = (Time.time - this.startTimeOfGame) / this.gameLength;
		position.x = Mathf.Lerp(this.indicatorMinX, this.indicatorMaxX,
				timeNormalized);
		currentTimeIndicatorRect.position = position;
		GUI.DrawTexture(this.barRect, this.bar);
		GUI.DrawTexture(currentIndicatorRect, this.babyIndicator);
		GUI.DrawTexture(currentTimeIndicatorRect, this.timeIndicator);
		// When gameLength elapses, counted from the pause-adjusted start, the game leaves
		// immediately and any pending delayed exit is cancelled.
		if (this.canGoBack && Time.time - this.startTimeOfGame > this.gameLength &&
				this.gameStarted) {
			this.canGoBack = false;
			this.StopCoroutine("goBackLater");
			this.backStack.goBack(this.playAnimation);
		}
	}
}
