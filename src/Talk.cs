/*
 * Records the player's voice while the button is held and plays it back through the baby character
 * after a delay. Playback runs forward or in reverse by chance, and the forward chance grows with
 * the baby's talking ability. drag starts and ends a press, and AudioPlay starts the microphone
 * once a press has begun. Stop ends the recording, picks the direction and schedules
 * SetupAnimation and StopTalking with Invoke. StopTalking releases the baby's cry and sleep blocks
 * and, after a forward playback, raises the ability and tries the objective. Start also serves as
 * a lazy initializer that other members call before touching baby or objective.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(InputObject))]
[RequireComponent(typeof(Image))]
public class Talk : MonoBehaviour, DragGesture.IDragGesture
{
    public Sprite pushSprite;
    public Transform babyReference;
    public TextBoxShower box;

    public int maximumSeconds = 10;
    public float waitForSecondsBeforeTalk = 2f;
    public float timeShow = 1f;
    public float startingPercentage = 0.1f;
    public int maxSteps = 30;
    public int maxNonPremiumSteps = 15;
    public string ObjectiveName = "talk";

    public bool interactive = true;
    System.Random r = new System.Random();
    /// <summary>
    /// The input component is live only when interaction is allowed and this component is enabled.
    /// Inside OnDisable, enabled is already false, so inputs gets switched off.
    /// </summary>
    public void Interactive(bool b){
        interactive = b;
        inputs.enabled = interactive&&enabled;
    }
    /// <summary>
    /// This is the chance of forward playback. For example, with startingPercentage 0.1, maxSteps
    /// 30 and ability 15, it is 0.1 + 15 * 0.9 / 30 = 0.55.
    /// </summary>
    public float Percentage{
        get{
            Start();
            if(babyData.talkingAbility == maxSteps) return 1f;
            return startingPercentage + babyData.talkingAbility * (1f-startingPercentage)  / maxSteps;
        }
    }
    /// <summary>
    /// Publishes named values for localized text. For example, ability 15 of 30 formats as about 50
    /// percent, and talkingCapped is "Yes" when a non-premium baby has reached maxNonPremiumSteps.
    /// </summary>
    public void CalculateTalking(){
        InternationalizationNamedParameter.setupValue("talkingAbility",  string.Format("{0:P0}", (float)babyData.talkingAbility / maxSteps));
        InternationalizationNamedParameter.setupValue("talkingCapped", !objectsData.premium && babyData.talkingAbility >= maxNonPremiumSteps ? "Yes" : "No");
    }
    /// <summary>
    /// Nothing shown here reads or updates this state beyond resetting it in OnDisable.
    /// </summary>
    protected struct RecordingState {
        public bool isRecording;
        public float currentPitchSum;
        public float currentPitchCounter;
        public int currentStoppingSamples;

        public RecordingState(bool rec) {
            isRecording = rec;
            currentPitchSum = 0f;
            currentPitchCounter = 0f;
            currentStoppingSamples = 0;
        }

        public float Pitch() {
            return currentPitchSum/currentPitchCounter;
        }
    }

    protected PitchDetector.RAPTPitchDetector detector = new PitchDetector.RAPTPitchDetector();
    protected RecordingState recordingState = new RecordingState(false);
    public UnityEngine.Events.UnityEvent startRecording;
    public UnityEngine.Events.UnityEvent stopRecording;
    public AudioSource audioSourcePlayback;
    protected AudioSource audioSource;
    protected float startTime;
    protected Objective objective;

    protected bool talking;
    protected bool pressed;
    protected bool completeObjective;


    readonly AnimationClip currentClip;
    private InputObject inputs;
    private Image graphic; 

    private SwapScene scene;

    private CharacterBase baby;
    private BabyData babyData;
    private ObjectsData objectsData;
  

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        inputs = GetComponent<InputObject>();
        graphic = GetComponent<Image>();
        // Hides the button at once. OnEnable later fades it in over timeShow.
        graphic.CrossFadeAlpha(0f, 0f, true);

        scene = SwapScene.GetScene(transform);
        babyData = scene.data["baby"].data as BabyData;
        objectsData = scene.data["objects"].data as ObjectsData;
    }

    /// <summary>
    /// The baby check makes repeat calls return early, so the stateChanged handler is subscribed
    /// only once. If no CharacterBase is found, the lookup runs again on the next call.
    /// </summary>
    private void Start()
    {
        if (baby != null)
            return;

        baby = babyReference.GetComponentInChildren<CharacterBase>();

        objective = scene.objectiveManager.objectives[ObjectiveName];
        if (baby)
        {
            baby.stateChanged += StateChanged;
        }
    }

    private void OnEnable()
    {
        Start();
        Interactive(interactive);

        // drag accepts a press only after this fade reaches full alpha.
        graphic.CrossFadeAlpha(1f, timeShow, true);

        completeObjective = false;
        pressed = false;
        graphic.overrideSprite = null;
    }

    private void OnDisable()
    {
        Interactive(interactive);

        graphic.CrossFadeAlpha(0f, timeShow, true);

        completeObjective = false;


        //in caso seve per evitare molestie audio quando c'e' qualcosa sopra
        AudioListener.volume = 1f;

        audioSourcePlayback.Stop();



        recordingState = new RecordingState(false);
    }

    public void OnDestroy() {
        if(baby != null) {
            baby.stateChanged -= StateChanged;
        }

    }

    /// <summary>
    /// Null clears talking. A value sets talk with talkRight equal to that value. While the baby is
    /// busy, talk is cleared, and the state is written back only if talk was set.
    /// </summary>
    private void SetupCharacter(bool? talkingRight = null)
    {
        const bool right = true;
        Start();
        CharacterBase.State state = baby.state;

        if (DontTalk())
        {
            state.talk = false;
            if(baby.state.talk)
                baby.state = state;
            return;
        }

        state.talk = talkingRight.HasValue;
        state.talkRight = talkingRight == right;
        
        
        baby.state = state;
    }

    
    /// <summary>
    /// CancelInvoke with no name cancels every pending Stop, SetupAnimation and StopTalking call
    /// before StopTalking releases the blocks.
    /// </summary>
    public void TerminateTalking() {
        Start();

        completeObjective = false;

        audioSource.Stop();
        CancelInvoke();
        StopTalking();
    }

    bool playing = false;
    bool canStartPlay = false;
    bool talkingRight;
    private void Stop()
    {
        pressed = false;


        audioSourcePlayback.Stop();
        Microphone.End(null);
        audioSource.clip = audioSourcePlayback.clip;
        // Sample offsets assume 44100 Hz, the rate AudioPlay records at. With maximumSeconds 10
        // the cap is 440999, and a 3 s press gives 132299, so timeAudio is 132299.
        int baseTimeSamples = 44100 * maximumSeconds - 1;

        float time = Time.time - startTime;
        int timeSamples = (int)(44100 * time) - 1;

        int timeAudio = Math.Min(baseTimeSamples, timeSamples);




        
        graphic.overrideSprite = null;

        AudioListener.volume = 1f;
        stopRecording.Invoke();

        // This runs before the new playback is scheduled, because its blanket CancelInvoke would
        // otherwise cancel the SetupAnimation and StopTalking calls made below.
        TerminateTalking();

        canStartPlay = false;

        CancelInvoke("SetupAnimation");

        // playback happens only if AudioPlay actually started recording during this press.
        if (!DontTalk() && playing)
        {
            // With a Percentage of 0.55, about 55 percent of playbacks run forward and can
            // complete the objective.
            talkingRight = r.NextDouble() < Percentage;

            baby.stopCry();
            // These increments are undone in StopTalking, which decrements only while talking is
            // true.
            baby.blockCry += 1;
            baby.blockSleep += 1;

            Invoke("SetupAnimation", waitForSecondsBeforeTalk);

            // A pitch of -1 plays the clip backwards, so reverse playback starts from the last
            // recorded sample instead of from 0.
            audioSource.pitch = this.talkingRight ? 1 : -1;
            audioSource.timeSamples = this.talkingRight ? 0 : timeAudio-1;
            audioSource.PlayDelayed(waitForSecondsBeforeTalk);
            talking = true;
            completeObjective = this.talkingRight;

            // Talking ends after the recorded length plus the start delay, which is as long as the
            // playback itself.
            Invoke("StopTalking", time + waitForSecondsBeforeTalk);
        }
        playing = false;
    }

    private void SetupAnimation() {
        SetupCharacter(talkingRight);
    }

    /// <summary>
    /// A press begins only when the button is fully faded in. A non-premium baby at the step cap
    /// gets the text box instead. Release ends the recording through Stop only if this press
    /// actually began.
    /// </summary>
    public void drag(DragGesture.DragInfo info)
    {
         if (info.start)
        {
            if (graphic.canvasRenderer.GetAlpha() == 1f)
            {
                if(!objectsData.premium && babyData.talkingAbility >= maxNonPremiumSteps)
                {
                    box.show();
                    return;
                }

                pressed = true;

                canStartPlay = true;
                startTime = Time.time;

                


                graphic.overrideSprite = pushSprite;
                startRecording.Invoke();
                baby.stopCry();
            }
        }

        if ((info.stop))
        {
            if (pressed)
            {
                // Releasing early cancels the automatic Stop that AudioPlay scheduled for
                // maximumSeconds.
                CancelInvoke("Stop");
                Stop();
            }
        }
    }

    /// <summary>
    /// This runs only after drag has begun a press. The global volume is muted so other game audio
    /// is not picked up while recording.
    /// </summary>
    public void AudioPlay() {
        if (!canStartPlay)
            return;

        AudioListener.volume = 0f;
        audioSource.Stop();

        // Records on the default device in a looping clip of maximumSeconds length at 44100 Hz,
        // which Stop later plays back.
        audioSourcePlayback.clip = Microphone.Start(null, true, maximumSeconds, 44100);
        // Blocks until the microphone reports its first sample, or at once when it is not recording.
        while (Microphone.GetPosition(null) <= 0 && Microphone.IsRecording(null)) { }
        // Ends recording automatically if the button is still held at the time limit.
        Invoke("Stop", maximumSeconds);


        playing = true;
    }

    /// <summary>
    /// Any one of these activities keeps the baby from talking.
    /// </summary>
    private bool DontTalk()
    {
        return baby.state.feeding ||
               baby.state.pacifier ||
               baby.state.musicBox ||
               baby.state.peluche ||
               baby.state.rattling ||
               baby.state.quiltUp ||
               baby.state.illness;
               
    }

    /// <summary>
    /// Subscribed to the baby's stateChanged in Start. It cuts off an active talk once the baby
    /// becomes busy.
    /// </summary>
    public void StateChanged() {
        if(talking && DontTalk()) {
            TerminateTalking();
        }
    }

    public void StopTalking()
    {
        SetupCharacter(null);

        if (talking)
        {
            baby.blockCry -= 1;
            baby.blockSleep -= 1;

            talking = false;
            if (completeObjective && !objective.done)
            {
                
                // The ability is capped at maxSteps for premium and maxNonPremiumSteps otherwise.
                // At the cap, tryDone is still called.
                if(babyData.talkingAbility < (objectsData.premium ? maxSteps: maxNonPremiumSteps))
                {
                    babyData.talkingAbility += 1;
                    babyData.change();
                }
                objective.tryDone();
            }
            completeObjective = false;
        }
    }
}
