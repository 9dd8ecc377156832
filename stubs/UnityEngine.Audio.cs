// Stand-in for Unity's audio (UnityEngine: AudioSource, AudioClip, AudioListener, Microphone). Nothing is
// heard: a source plays until its clip's length has passed (scaled by pitch, in unscaled time); the
// microphone records what the host or a test gives it with Microphone.SetInput.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }

        /// <summary>A silent clip of lengthSamples samples per channel; the host makes the game's clips with it.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[Math.Max(0, lengthSamples * channels)] };
        }
        public bool GetData(float[] buffer, int offsetSamples)
        {
            if (data.Length == 0) return false;
            for (int i = 0; i < buffer.Length; i++) buffer[i] = data[(offsetSamples * channels + i) % data.Length];
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            if (data.Length == 0) return false;
            for (int i = 0; i < buffer.Length; i++) data[(offsetSamples * channels + i) % data.Length] = buffer[i];
            return true;
        }
    }

    /// <summary>Plays nothing. isPlaying stays true (also during a PlayDelayed delay) until the clip's length
    /// has passed at its pitch; a negative pitch plays backwards. Disabling the source or its object stops
    /// it; with playOnAwake it plays its clip whenever it becomes active and enabled. Play restarts a playing
    /// source from the start, or from the time set since.</summary>
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> all = new List<AudioSource>();
        static AudioSource()
        {
            Engine.AfterUpdate += () => { foreach (var s in all.ToArray()) s.Step(Time.unscaledDeltaTime); all.RemoveAll(s => s.destroyed); };
            Engine.ResetStatics += () => all.Clear();
        }
        public AudioSource() { all.Add(this); }

        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public bool playOnAwake = true;

        bool playing, wasActive, seeked;
        float position, delay;
        AudioClip playingClip;

        public bool isPlaying { get { Wake(); return playing && isActiveAndEnabled; } }
        /// <summary>playOnAwake: plays as the source becomes active and enabled, so a script's Start already sees it playing.</summary>
        void Wake() { if (!wasActive && playOnAwake && clip != null && isActiveAndEnabled) Play(); }
        /// <summary>Playback position in seconds.</summary>
        public float time { get { return position; } set { position = value; seeked = true; } }
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(position * clip.frequency); }
            set { time = clip == null || clip.frequency == 0 ? 0 : (float)value / clip.frequency; }
        }

        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) { playing = false; return; }
            if (playing && !seeked) position = 0;
            seeked = false;
            playing = true;
            playingClip = clip;
            this.delay = delay;
            wasActive = true;
        }
        public void Stop() { playing = false; position = 0; delay = 0; seeked = false; }

        void Step(float dt)
        {
            if (destroyed) return;
            bool active = isActiveAndEnabled;
            if (!active) { if (playing) Stop(); wasActive = false; return; }
            Wake();
            wasActive = true;
            if (!playing) return;
            if (clip != playingClip) { Stop(); return; }
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            float len = clip.length;
            position += dt * pitch;
            if (pitch > 0 && position >= len || pitch < 0 && position <= 0)
            {
                if (!loop || len <= 0) Stop();
                else { position %= len; if (position < 0) position += len; }
            }
        }
    }

    public static class AudioListener
    {
        static AudioListener() { Engine.ResetStatics += () => volume = 1f; }
        public static float volume { get; set; } = 1f;
    }

    /// <summary>One device, "Microphone". While recording, the position advances with unscaled time and the
    /// clip fills with the samples given to SetInput (silence by default); the first sample arrives at once.
    /// SetInput(null) takes the device away: as in Unity then, Start gives null and nothing records.</summary>
    public static class Microphone
    {
        static float[] input = new float[0];
        static AudioClip recording;
        static bool recordingLoop;
        static float startTime;
        static int written;

        static Microphone()
        {
            Engine.AfterUpdate += Advance;
            Engine.ResetStatics += () => { input = new float[0]; recording = null; written = 0; };
        }

        public static string[] devices { get { return input == null ? new string[0] : new[] { "Microphone" }; } }

        /// <summary>Stand-in set-up: the sound the device hears, mono samples from the start of a recording; null: no device.</summary>
        public static void SetInput(float[] samples) { input = samples; }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (input == null) return recording = null;
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            recordingLoop = loop;
            startTime = Time.unscaledTime;
            written = 0;
            return recording;
        }
        public static void End(string deviceName) { Advance(); recording = null; }
        public static bool IsRecording(string deviceName) { Advance(); return recording != null; }

        /// <summary>The sample the recording has reached in its clip (wrapping when it loops); 0 when not recording.</summary>
        public static int GetPosition(string deviceName)
        {
            Advance();
            if (recording == null || recording.samples == 0) return 0;
            return Math.Max(1, recordingLoop ? written % recording.samples : Math.Min(written, recording.samples));
        }

        static void Advance()
        {
            if (recording == null) return;
            int now = (int)((Time.unscaledTime - startTime) * recording.frequency);
            if (!recordingLoop) now = Math.Min(now, recording.samples);
            if (now > written)
            {
                var chunk = new float[Math.Min(now - written, recording.samples)];
                for (int i = 0; i < chunk.Length; i++) { int k = now - chunk.Length + i; chunk[i] = input != null && k < input.Length ? input[k] : 0f; }
                recording.SetData(chunk, (now - chunk.Length) % recording.samples);
                written = now;
            }
            if (!recordingLoop && written >= recording.samples) recording = null;
        }
    }
}
