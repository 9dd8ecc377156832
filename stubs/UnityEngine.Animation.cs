// Stand-in for Unity's animation (UnityEngine: Animator, AnimatorStateInfo, RuntimeAnimatorController,
// StateMachineBehaviour, legacy Animation and AnimationState, AnimationClip, AnimationEvent). Nothing is
// drawn: states advance each frame after Update by Time.deltaTime * speed, call their behaviours and fire
// their clips' events; a clip poses an object only through the host's `pose` callback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    // ---------------------------------------------------------------- clips and events

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, ClampForever = 8 }

    public class AnimationClip : Object
    {
        List<AnimationEvent> eventList = new List<AnimationEvent>();
        /// <summary>Seconds; set by the host (Unity derives it from the curves).</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get { return eventList.ToArray(); } set { eventList = new List<AnimationEvent>(value ?? new AnimationEvent[0]); } }
        /// <summary>Stand-in for the clip's curves: what sampling it at a time does to an object. Null poses nothing.</summary>
        public Action<GameObject, float> pose;

        public void SampleAnimation(GameObject go, float time) { if (pose != null) pose(go, time); }

        /// <summary>Sends the events whose time lies between from (exclusive unless fromStart) and to, in either direction.</summary>
        internal void FireEvents(GameObject go, float from, float to, bool loop, bool fromStart, Action<AnimationEvent> fill)
        {
            if (eventList.Count == 0 || from == to && !fromStart) return;
            float lo = Math.Min(from, to), hi = Math.Max(from, to);
            if (fromStart) { if (to >= from) lo -= 1e-5f; else hi += 1e-5f; }
            foreach (var e in eventList.OrderBy(x => to >= from ? x.time : -x.time).ToArray())
            {
                int count;
                if (!loop || length <= 0) count = e.time > lo && e.time <= hi ? 1 : 0;
                else count = (int)(Math.Floor((hi - e.time) / length) - Math.Floor((lo - e.time) / length));
                for (int i = 0; i < Math.Min(count, 100); i++)
                {
                    if (go == null || !go.activeInHierarchy) return;
                    var copy = e.Copy();
                    fill(copy);
                    Engine.Send(new[] { go }, e.functionName, copy, e.messageOptions);
                }
            }
        }
    }

    /// <summary>Sent to the animated object's scripts as functionName(AnimationEvent), or functionName() without a parameter.</summary>
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
        public AnimationState animationState { get; internal set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        internal AnimationEvent Copy() { return (AnimationEvent)MemberwiseClone(); }
    }

    // ---------------------------------------------------------------- Animator

    /// <summary>One state of a controller: a path ("Idle", or "Walk.Step" inside the sub-state machine
    /// "Walk"), a length in seconds (or a clip's), and its StateMachineBehaviours.</summary>
    public class AnimatorState
    {
        public readonly string path;
        public float length = 1f;
        public bool loop;
        public float speed = 1f;
        public string tag = "";
        public AnimationClip clip;
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        internal readonly int shortHash, pathHash, fullHash;
        internal AnimatorState(string path)
        {
            this.path = path;
            shortHash = Animator.StringToHash(name);
            pathHash = Animator.StringToHash(path);
            fullHash = Animator.StringToHash(Animator.LayerName + "." + path);
        }
        public string name { get { int i = path.LastIndexOf('.'); return i < 0 ? path : path.Substring(i + 1); } }
        /// <summary>The sub-state machines holding this state, outermost first.</summary>
        internal IEnumerable<string> Machines()
        {
            for (int i = path.IndexOf('.'); i >= 0; i = path.IndexOf('.', i + 1)) yield return path.Substring(0, i);
        }
        internal float Length { get { return clip != null ? clip.length : length; } }
    }

    /// <summary>An animator controller with one layer. The host builds it: AddState (the first is the default
    /// state), AddTransition, AddStateMachineBehaviours; then assigns it to Animator.runtimeAnimatorController.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal readonly Dictionary<string, List<StateMachineBehaviour>> machineBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        /// <summary>Path of the state the animator starts in; the first state added when null.</summary>
        public string defaultState;

        internal class Condition { public int hash; public string op; public double value; }
        internal class Transition { public AnimatorState from, to; public float exitTime = -1; public Condition[] conditions; }

        public AnimatorState AddState(string path, float length = 1f, bool loop = false, params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorState(path) { length = length, loop = loop };
            s.behaviours.AddRange(behaviours);
            states.Add(s);
            return s;
        }
        public AnimatorState AddState(string path, AnimationClip clip, params StateMachineBehaviour[] behaviours)
        {
            var s = AddState(path, clip.length, clip.wrapMode == WrapMode.Loop, behaviours);
            s.clip = clip;
            return s;
        }
        /// <summary>Behaviours of a sub-state machine ("" is the layer's): they get OnStateMachineEnter when
        /// a state inside it is entered from outside, and the state callbacks of every state inside it.</summary>
        public void AddStateMachineBehaviours(string machinePath, params StateMachineBehaviour[] behaviours)
        {
            List<StateMachineBehaviour> list;
            if (!machineBehaviours.TryGetValue(machinePath, out list)) machineBehaviours[machinePath] = list = new List<StateMachineBehaviour>();
            list.AddRange(behaviours);
        }
        /// <summary>A transition without blending, from a state (null: from any state) to another, taken when
        /// all conditions hold: "P" (bool or trigger set), "!P", "P>1.5", "P<0", "P==2", "P!=2". Triggers
        /// used by a transition are reset when it is taken.</summary>
        public void AddTransition(string from, string to, params string[] conditions) { AddTransition(from, to, -1f, conditions); }
        /// <summary>As above, taken only once the state's normalizedTime has reached exitTime (if exitTime >= 0).</summary>
        public void AddTransition(string from, string to, float exitTime, params string[] conditions)
        {
            var t = new Transition { from = from == null ? null : Find(from), to = Find(to), exitTime = exitTime };
            if (t.to == null || from != null && t.from == null) throw new ArgumentException("No state " + (t.to == null ? to : from));
            t.conditions = conditions.Select(Parse).ToArray();
            transitions.Add(t);
        }

        static Condition Parse(string c)
        {
            c = c.Trim();
            foreach (var op in new[] { "==", "!=", ">", "<" })
            {
                int i = c.IndexOf(op, StringComparison.Ordinal);
                if (i > 0) return new Condition { hash = Animator.StringToHash(c.Substring(0, i).Trim()), op = op, value = double.Parse(c.Substring(i + op.Length), CultureInfo.InvariantCulture) };
            }
            if (c.StartsWith("!")) return new Condition { hash = Animator.StringToHash(c.Substring(1).Trim()), op = "false" };
            return new Condition { hash = Animator.StringToHash(c), op = "true" };
        }

        internal AnimatorState Find(string name)
        {
            int h = Animator.StringToHash(name);
            return Find(h);
        }
        internal AnimatorState Find(int hash)
        {
            return states.FirstOrDefault(s => s.fullHash == hash || s.pathHash == hash) ?? states.FirstOrDefault(s => s.shortHash == hash);
        }
        internal AnimatorState Default { get { return (defaultState != null ? Find(defaultState) : null) ?? states.FirstOrDefault(); } }
    }

    /// <summary>
    /// Only these four callbacks exist and are called here; Unity also calls OnStateMachineExit
    /// when a sub-state machine is left, as well as OnStateMove and OnStateIK.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    public struct AnimatorStateInfo
    {
        int shortHash, pathHash, fullHash, tag;
        float time, len, spd;
        bool looping;
        internal AnimatorStateInfo(AnimatorState s, float t)
        {
            shortHash = s.shortHash; pathHash = s.pathHash; fullHash = s.fullHash; tag = Animator.StringToHash(s.tag ?? "");
            len = s.Length; time = len > 0 ? t / len : 0; spd = s.speed; looping = s.loop;
        }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return fullHash != 0 && (h == fullHash || h == pathHash || h == shortHash); }
        public bool IsTag(string tag) { return fullHash != 0 && Animator.StringToHash(tag) == this.tag; }
        public float normalizedTime { get { return time; } }
        public float length { get { return len; } }
        public float speed { get { return spd; } }
        public bool loop { get { return looping; } }
        public int fullPathHash { get { return fullHash; } }
        public int nameHash { get { return fullHash; } }
        public int shortNameHash { get { return shortHash; } }
        public int tagHash { get { return tag; } }
    }

    /// <summary>Keeps the parameters set on it (also without a controller). With a controller it runs the
    /// controller's states: Play and transitions take effect in the next animator update (after Update), where
    /// OnStateEnter of the new state is called before OnStateExit of the old one, as in Unity. Deactivated and
    /// activated again, it restarts from the default state; the parameters are kept.</summary>
    public class Animator : Behaviour
    {
        internal const string LayerName = "Base Layer";
        static readonly List<Animator> all = new List<Animator>();
        static Animator()
        {
            Engine.AfterUpdate += () => { foreach (var a in all.ToArray()) a.Step(Time.deltaTime); all.RemoveAll(a => a.destroyed); };
            Engine.ResetStatics += () => all.Clear();
        }
        public Animator() { all.Add(this); }

        enum Kind { Float, Int, Bool, Trigger }
        struct Param { public Kind kind; public double value; }
        readonly Dictionary<int, Param> parameters = new Dictionary<int, Param>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed { get; set; } = 1f;

        RuntimeAnimatorController running;
        AnimatorState current;
        float stateTime;
        bool needsEnter, hasPending;
        AnimatorState pending;
        float pendingTime;
        readonly Dictionary<object, StateMachineBehaviour[]> instances = new Dictionary<object, StateMachineBehaviour[]>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        /// <summary>
        /// Any id is accepted and takes the kind of its last setter, and an id never set reads as
        /// 0; Unity warns when a parameter does not exist in the controller or has another type.
        /// </summary>
        void Set(int id, Kind kind, double value) { parameters[id] = new Param { kind = kind, value = value }; }
        double Get(int id) { Param p; return parameters.TryGetValue(id, out p) ? p.value : 0; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set(id, Kind.Bool, value ? 1 : 0); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get(id) != 0; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, Kind.Float, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return (float)Get(id); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, Kind.Int, value); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return (int)Get(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { Set(id, Kind.Trigger, 1); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { Set(id, Kind.Trigger, 0); }

        /// <summary>Hash 0 is the current state. normalizedTime -Infinity keeps the time of the current state
        /// and starts another one from 0.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Sync();
            if (running == null) return;
            var s = stateNameHash == 0 ? current : running.Find(stateNameHash);
            if (s == null) { Debug.LogWarning("Animator.Play: state could not be found"); return; }
            pending = s; pendingTime = normalizedTime; hasPending = true;
        }
        /// <summary>
        /// The transition duration is ignored, so the switch happens without blending in the next
        /// animator update; Unity fades between the two states over that duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        /// <summary>Evaluates the animator now by deltaTime (0: takes a pending Play or transition at once).</summary>
        public void Update(float deltaTime) { Step(deltaTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            return current == null ? default(AnimatorStateInfo) : new AnimatorStateInfo(current, stateTime);
        }

        void Sync()
        {
            if (running == runtimeAnimatorController && (running == null || current != null)) return;
            running = runtimeAnimatorController;
            instances.Clear();
            current = running == null ? null : running.Default;
            stateTime = 0;
            needsEnter = current != null;
            hasPending = false;
        }

        StateMachineBehaviour[] Instances(object key, IEnumerable<StateMachineBehaviour> source)
        {
            StateMachineBehaviour[] list;
            if (!instances.TryGetValue(key, out list))
                instances[key] = list = source.Where(b => b != null).Select(b => Instantiate(b)).ToArray();
            return list;
        }
        /// <summary>The behaviours that get a state's callbacks: the layer's, those of its sub-state machines, its own.</summary>
        IEnumerable<StateMachineBehaviour> Behaviours(AnimatorState s)
        {
            foreach (var m in new[] { "" }.Concat(s.Machines()))
            {
                List<StateMachineBehaviour> list;
                if (running.machineBehaviours.TryGetValue(m, out list))
                    foreach (var b in Instances(m, list)) yield return b;
            }
            foreach (var b in Instances(s, s.behaviours)) yield return b;
        }
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Engine.LogException(e); }
        }

        void Enter(AnimatorState s, AnimatorState from)
        {
            var before = from == null ? new string[0] : from.Machines().ToArray();
            foreach (var m in s.Machines())
            {
                List<StateMachineBehaviour> list;
                if (before.Contains(m) || !running.machineBehaviours.TryGetValue(m, out list)) continue;
                int hash = StringToHash(LayerName + "." + m);
                foreach (var b in Instances(m, list)) Guard(() => b.OnStateMachineEnter(this, hash));
            }
            var info = new AnimatorStateInfo(s, stateTime);
            foreach (var b in Behaviours(s).ToArray()) Guard(() => b.OnStateEnter(this, info, 0));
        }

        void Switch(AnimatorState to, float time)
        {
            var old = current;
            var oldInfo = new AnimatorStateInfo(old, stateTime);
            current = to;
            stateTime = time;
            Enter(to, old);
            foreach (var b in Behaviours(old).ToArray()) Guard(() => b.OnStateExit(this, oldInfo, 0));
        }

        bool Holds(RuntimeAnimatorController.Condition c)
        {
            double v = Get(c.hash);
            switch (c.op)
            {
                case "true": return v != 0;
                case "false": return v == 0;
                case ">": return v > c.value;
                case "<": return v < c.value;
                case "==": return v == c.value;
                default: return v != c.value;
            }
        }

        RuntimeAnimatorController.Transition NextTransition()
        {
            float norm = current.Length > 0 ? stateTime / current.Length : 1f;
            foreach (var t in running.transitions.Where(x => x.from == null && x.to != current).Concat(running.transitions.Where(x => x.from == current)))
                if ((t.exitTime < 0 || norm >= t.exitTime) && t.conditions.All(Holds)) return t;
            return null;
        }

        void Step(float dt)
        {
            if (destroyed) return;
            if (!isActiveAndEnabled)
            {
                if (running != null && !needsEnter) current = null;
                return;
            }
            Sync();
            if (current == null) return;
            bool entered = false;
            if (needsEnter)
            {
                needsEnter = false;
                if (hasPending) { current = pending; stateTime = (float.IsNegativeInfinity(pendingTime) ? 0 : pendingTime) * current.Length; hasPending = false; }
                Enter(current, null);
                entered = true;
            }
            else if (hasPending)
            {
                hasPending = false;
                float time = (float.IsNegativeInfinity(pendingTime) ? 0 : pendingTime) * pending.Length;
                if (pending == current) { if (!float.IsNegativeInfinity(pendingTime)) stateTime = time; }
                else { Switch(pending, time); entered = true; }
            }
            else
            {
                var t = NextTransition();
                if (t != null)
                {
                    foreach (var c in t.conditions)
                    {
                        Param p;
                        if (parameters.TryGetValue(c.hash, out p) && p.kind == Kind.Trigger) Set(c.hash, Kind.Trigger, 0);
                    }
                    Switch(t.to, 0);
                    entered = true;
                }
            }
            if (!isActiveAndEnabled || current == null || running != runtimeAnimatorController) return;
            var s = current;
            float from = stateTime;
            stateTime += dt * speed * s.speed;
            if (s.clip != null)
            {
                s.clip.FireEvents(gameObject, from, stateTime, s.loop, entered, e => e.animatorStateInfo = new AnimatorStateInfo(s, stateTime));
                if (current == s) s.clip.SampleAnimation(gameObject, Wrap(stateTime, s.Length, s.loop));
            }
            if (!entered && current == s && isActiveAndEnabled)
            {
                var info = new AnimatorStateInfo(s, stateTime);
                foreach (var b in Behaviours(s).ToArray()) Guard(() => b.OnStateUpdate(this, info, 0));
            }
        }

        internal static float Wrap(float t, float length, bool loop)
        {
            if (length <= 0) return 0;
            if (loop) { t %= length; return t < 0 ? t + length : t; }
            return Mathf.Clamp(t, 0, length);
        }
    }

    // ---------------------------------------------------------------- legacy Animation

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationState
    {
        internal bool queued, started;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
        internal WrapMode Mode { get { var m = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode; return m == WrapMode.Default ? WrapMode.Once : m; } }
    }

    /// <summary>Legacy animation: one state per clip, advancing with time while enabled. A state that does not
    /// loop stops and rewinds at its end. The host adds clips with AddClip and sets the default clip.</summary>
    public class Animation : Behaviour
    {
        static readonly List<Animation> all = new List<Animation>();
        static Animation()
        {
            Engine.AfterUpdate += () => { foreach (var a in all.ToArray()) a.Step(Time.deltaTime); all.RemoveAll(a => a.destroyed); };
            Engine.ResetStatics += () => all.Clear();
        }
        public Animation() { all.Add(this); }

        public AnimationClip clip;
        public bool playAutomatically = true;
        [SerializeField] List<AnimationClip> animations = new List<AnimationClip>();
        [SerializeField] List<string> animationNames = new List<string>();
        readonly List<AnimationState> states = new List<AnimationState>();
        bool wasActive;

        /// <summary>The states, made on first use from the clips added and the default clip.</summary>
        List<AnimationState> States()
        {
            for (int i = 0; i < animations.Count; i++) Add(animations[i], animationNames[i]);
            if (clip != null) Add(clip, clip.name);
            return states;
        }
        void Add(AnimationClip c, string name) { if (c != null && !states.Any(s => s.name == name)) states.Add(new AnimationState(c, name)); }

        public AnimationState this[string name] { get { return States().FirstOrDefault(s => s.name == name); } }
        public void AddClip(AnimationClip clip, string newName)
        {
            animations.Add(clip);
            animationNames.Add(newName);
        }
        public bool isPlaying { get { return States().Any(s => s.enabled); } }
        public bool IsPlaying(string name) { return States().Any(s => s.name == name && s.enabled); }

        public bool Play() { return clip != null && Play(clip.name); }
        /// <summary>Stops (and rewinds) the other states; a state already playing is not rewound.</summary>
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in States().ToArray()) if (o != s) StopState(o);
            s.enabled = true;
            return true;
        }
        /// <summary>Plays a copy of the state after the others have finished (or now with PlayNow).</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            var s = this[animation];
            if (s == null) return null;
            var copy = new AnimationState(s.clip, animation + " - Queued Clone") { queued = true, wrapMode = s.wrapMode };
            states.Add(copy);
            if (queue == QueueMode.PlayNow || !states.Any(o => o.enabled)) { copy.queued = false; copy.enabled = true; }
            return copy;
        }
        public void Stop() { foreach (var s in States().ToArray()) StopState(s); }
        public void Stop(string name) { foreach (var s in States().Where(x => x.name == name).ToArray()) StopState(s); }
        void StopState(AnimationState s)
        {
            s.enabled = false; s.queued = false; s.time = 0; s.started = false;
            if (s.name.EndsWith(" - Queued Clone")) states.Remove(s);
        }

        /// <summary>Poses the object as the playing states are at their current times.</summary>
        public void Sample()
        {
            foreach (var s in States().Where(x => x.enabled).ToArray())
                s.clip.SampleAnimation(gameObject, Animator.Wrap(s.time, s.length, s.Mode == WrapMode.Loop));
        }

        void Step(float dt)
        {
            if (destroyed) return;
            bool active = isActiveAndEnabled;
            if (active && !wasActive && playAutomatically && clip != null) Play();
            wasActive = active;
            if (!active) return;
            foreach (var s in States().ToArray())
            {
                if (s.queued)
                {
                    if (states.Any(o => o.enabled)) continue;
                    s.queued = false; s.enabled = true;
                }
                if (!s.enabled) continue;
                float from = s.time;
                bool first = !s.started;
                s.started = true;
                s.time += dt * s.speed;
                bool loop = s.Mode == WrapMode.Loop;
                var state = s;
                s.clip.FireEvents(gameObject, from, s.time, loop, first, e => e.animationState = state);
                if (!s.enabled) continue;
                s.clip.SampleAnimation(gameObject, Animator.Wrap(s.time, s.length, loop));
                if (s.Mode == WrapMode.Once && (s.speed > 0 && s.time >= s.length || s.speed < 0 && s.time <= 0)) StopState(s);
            }
        }
    }
}
