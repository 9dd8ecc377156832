// Stand-in for the Fingers gestures plug-in (namespace DigitalRubyShared: FingersScript,
// GestureRecognizer, PanGestureRecognizer, ScaleGestureRecognizer). FingersScript reads the
// stand-in's Input touches each frame and feeds its gestures, which call StateUpdated as they begin,
// go on and end. Distances are in pixels; thresholds are in inches at FingersScript.DefaultDPI.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState { Possible = 1, Began = 2, Executing = 4, Ended = 8, EndPending = 16, Failed = 32 }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    /// <summary>
    /// Tracks the touches while their number is between the minimum and the maximum; once the
    /// movement passes the threshold it begins, then executes on each move, and ends when the
    /// touches leave (deltas are zero at the end). It is Possible again afterwards.
    /// </summary>
    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; private set; } = GestureRecognizerState.Possible;
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;
        public int MinimumNumberOfTouchesToTrack { get; set; } = 1;
        public int MaximumNumberOfTouchesToTrack { get; set; } = 1;
        /// <summary>How far (in inches) the touches must move before the gesture begins.</summary>
        public float ThresholdUnits { get; set; }
        /// <summary>The centre of the tracked touches, in pixels.</summary>
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }
        /// <summary>How far the focus moved since the last update, in pixels.</summary>
        public float DeltaX { get; protected set; }
        public float DeltaY { get; protected set; }

        int[] tracked;
        protected Vector2 StartFocus, LastFocus;

        protected bool Running { get { return State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing; } }

        protected void SetState(GestureRecognizerState state)
        {
            State = state;
            if (StateUpdated != null) StateUpdated(this);
        }

        internal void Process(Touch[] touches, float dpi)
        {
            if (touches.Length < MinimumNumberOfTouchesToTrack || touches.Length > MaximumNumberOfTouchesToTrack)
            {
                if (tracked == null) return;
                tracked = null;
                if (Running) { DeltaX = DeltaY = 0; Ended(); SetState(GestureRecognizerState.Ended); }
                State = GestureRecognizerState.Possible;
                return;
            }
            var focus = new Vector2(touches.Average(t => t.position.x), touches.Average(t => t.position.y));
            FocusX = focus.x; FocusY = focus.y;
            var ids = touches.Select(t => t.fingerId).OrderBy(i => i).ToArray();
            bool fresh = tracked == null;
            if (fresh || !ids.SequenceEqual(tracked))
            {
                // New touches: measure from here on.
                tracked = ids;
                LastFocus = focus;
                if (fresh) StartFocus = focus;
                Track(touches, true);
                return;
            }
            Moved(touches, focus, ThresholdUnits * dpi);
        }

        /// <summary>Called when the set of tracked touches starts or changes.</summary>
        internal virtual void Track(Touch[] touches, bool fresh) { }
        internal virtual void Moved(Touch[] touches, Vector2 focus, float thresholdPixels) { }
        internal virtual void Ended() { }
    }

    /// <summary>One finger by default; DeltaX/DeltaY give the move since the last update (at Began, since the touch went down).</summary>
    public class PanGestureRecognizer : GestureRecognizer
    {
        public PanGestureRecognizer() { ThresholdUnits = 0.2f; }

        internal override void Moved(Touch[] touches, Vector2 focus, float thresholdPixels)
        {
            if (!Running)
            {
                if ((focus - StartFocus).magnitude < thresholdPixels) return;
                DeltaX = focus.x - StartFocus.x; DeltaY = focus.y - StartFocus.y;
                LastFocus = focus;
                SetState(GestureRecognizerState.Began);
                return;
            }
            if (focus == LastFocus) return;
            DeltaX = focus.x - LastFocus.x; DeltaY = focus.y - LastFocus.y;
            LastFocus = focus;
            SetState(GestureRecognizerState.Executing);
        }
    }

    /// <summary>
    /// Two fingers; ScaleMultiplier is the change of their distance since the last update (2 when it
    /// doubled). It begins once the distance changed by the threshold, with an Executing right after.
    /// </summary>
    public class ScaleGestureRecognizer : GestureRecognizer
    {
        public float ScaleMultiplier { get; private set; } = 1f;
        float startDistance, lastDistance;

        public ScaleGestureRecognizer()
        {
            MinimumNumberOfTouchesToTrack = MaximumNumberOfTouchesToTrack = 2;
            ThresholdUnits = 0.15f;
        }

        static float Distance(Touch[] t) { return Vector2.Distance(t[0].position, t[1].position); }

        internal override void Track(Touch[] touches, bool fresh)
        {
            lastDistance = Distance(touches);
            if (!Running) startDistance = lastDistance;
        }

        internal override void Moved(Touch[] touches, Vector2 focus, float thresholdPixels)
        {
            float d = Distance(touches);
            if (!Running)
            {
                if (Mathf.Abs(d - startDistance) < thresholdPixels) return;
                ScaleMultiplier = 1f;
                SetState(GestureRecognizerState.Began);
                ScaleMultiplier = startDistance > 0 ? d / startDistance : 1f;
                lastDistance = d;
                SetState(GestureRecognizerState.Executing);
                return;
            }
            if (d == lastDistance) return;
            ScaleMultiplier = lastDistance > 0 ? d / lastDistance : 1f;
            lastDistance = d;
            SetState(GestureRecognizerState.Executing);
        }

        internal override void Ended() { ScaleMultiplier = 1f; }
    }

    /// <summary>The plug-in's driver: one per scene, made on first use of Instance.</summary>
    public class FingersScript : MonoBehaviour
    {
        static FingersScript instance;
        readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();

        /// <summary>Dots per inch used to turn the gestures' thresholds into pixels.</summary>
        public int DefaultDPI { get; set; } = 200;

        [ModuleInitializer]
        internal static void Hook() { Engine.ResetStatics += () => instance = null; }

        public static FingersScript Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<FingersScript>();
                if (instance == null) instance = new GameObject("FingersScript").AddComponent<FingersScript>();
                return instance;
            }
        }

        void Awake() { if (instance == null) instance = this; }

        public bool AddGesture(GestureRecognizer gesture)
        {
            if (gesture == null || gestures.Contains(gesture)) return false;
            gestures.Add(gesture);
            return true;
        }

        void Update()
        {
            var down = Input.touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).ToArray();
            foreach (var g in gestures.ToArray()) g.Process(down, DefaultDPI);
        }
    }
}
