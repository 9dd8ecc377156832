// Stand-in for the video plug-in's player (MediaPlayerCtrl, global namespace): nothing is decoded or
// shown; a loaded video is ready the next frame, plays for its length (set by the host or a test in
// MediaPlayerCtrl.VideoLengths) and then ends, calling OnEnd.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY = 0, READY = 1, END = 2, PLAYING = 3, PAUSED = 4, STOPPED = 5, ERROR = 6 }
    public delegate void VideoEnd();

    /// <summary>The stand-in's own: video name -> length in seconds; a negative length makes the video fail to load.</summary>
    public static readonly Dictionary<string, float> VideoLengths = new Dictionary<string, float>();
    /// <summary>The stand-in's own: the length of videos not in VideoLengths; negative makes them fail to load.</summary>
    public static float DefaultVideoLength = 5f;

    public string m_strFileName = "";
    public bool m_bAutoPlay = true;
    public bool m_bLoop;

    public event VideoEnd OnEnd;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    string loading;
    bool playWhenReady;
    float length, position;

    [ModuleInitializer]
    internal static void Hook() { Engine.ResetStatics += () => { VideoLengths.Clear(); DefaultVideoLength = 5f; }; }

    void Start()
    {
        if (loading == null && !string.IsNullOrEmpty(m_strFileName)) Load(m_strFileName);
    }

    public MEDIAPLAYER_STATE GetCurrentState() { return state; }

    /// <summary>Starts loading; the video is ready (or failed) on the next frame.</summary>
    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        loading = strFileName;
        state = MEDIAPLAYER_STATE.NOT_READY;
        playWhenReady = m_bAutoPlay;
        position = 0;
    }

    public void Play()
    {
        switch (state)
        {
            case MEDIAPLAYER_STATE.NOT_READY: playWhenReady = true; break;
            case MEDIAPLAYER_STATE.ERROR: break;
            case MEDIAPLAYER_STATE.END: position = 0; state = MEDIAPLAYER_STATE.PLAYING; break;
            default: state = MEDIAPLAYER_STATE.PLAYING; break;
        }
    }

    public void Pause()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
        else if (state == MEDIAPLAYER_STATE.NOT_READY) playWhenReady = false;
    }

    public void Stop()
    {
        if (state == MEDIAPLAYER_STATE.NOT_READY) { playWhenReady = false; return; }
        if (state == MEDIAPLAYER_STATE.ERROR) return;
        state = MEDIAPLAYER_STATE.STOPPED;
        position = 0;
    }

    void Update()
    {
        if (state == MEDIAPLAYER_STATE.NOT_READY && loading != null)
        {
            if (!VideoLengths.TryGetValue(loading, out length)) length = DefaultVideoLength;
            state = length < 0 ? MEDIAPLAYER_STATE.ERROR : playWhenReady ? MEDIAPLAYER_STATE.PLAYING : MEDIAPLAYER_STATE.READY;
            return;
        }
        if (state != MEDIAPLAYER_STATE.PLAYING) return;
        // A video plays in real time, whatever Time.timeScale is.
        position += Time.unscaledDeltaTime;
        if (position < length) return;
        state = MEDIAPLAYER_STATE.END;
        if (m_bLoop) { position = 0; state = MEDIAPLAYER_STATE.PLAYING; }
        if (OnEnd != null) OnEnd();
    }
}
