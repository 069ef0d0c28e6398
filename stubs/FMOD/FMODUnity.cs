// Stands in for FMOD for Unity 1.x (namespace FMODUnity): RuntimeManager, RuntimeUtils, StudioEventEmitter
// and the EventRef attribute. Instances come from FMOD/EventInstance.cs; nothing is played on a device.
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Marks a string field that holds an event path ("event:/...").</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class EventRefAttribute : System.Attribute { }

    public static class RuntimeManager
    {
        internal static readonly List<EventInstance.Data> live = new List<EventInstance.Data>();

        /// <summary>Stand-in extra: the master bus volume 0..1 (AudioManager sets it). At 0 nothing is printed.</summary>
        public static float MasterVolume { get; set; } = 1f;

        /// <summary>Stand-in extra: the master bus is muted (AudioManager sets it). While muted nothing is printed.</summary>
        public static bool Muted { get; set; }

        /// <summary>Stand-in extra (bank data the host or a test fills): an event's length in seconds (unscaled time, as FMOD plays on during a pause);
        /// a started instance of a listed event stops by itself after it. Events not listed play until stopped.</summary>
        public static readonly Dictionary<string, float> EventLengths = new Dictionary<string, float>();

        /// <summary>Stand-in extra for tests: the path of every event started, in order (audible or not).</summary>
        public static readonly List<string> Started = new List<string>();

        /// <summary>Stand-in extra for tests: every instance not yet released, in creation order.</summary>
        public static List<EventInstance> Instances => live.ConvertAll(d => new EventInstance(d));

        /// <summary>A new stopped instance of the event. An unset (empty) path gives an invalid instance
        /// (stock FMOD would throw EventNotFoundException; the game guards unset fields with isValid()).</summary>
        public static EventInstance CreateInstance(string path)
        {
            if (string.IsNullOrEmpty(path)) return default;
            EventInstance.Data d = new EventInstance.Data { path = path };
            live.Add(d);
            return new EventInstance(d);
        }

        /// <summary>The project's own addition to RuntimeManager: stops and releases every live instance.</summary>
        public static void ReleaseAllInstances()
        {
            foreach (EventInstance.Data d in live.ToArray()) new EventInstance(d).release();
        }

        /// <summary>Stand-in extra for tests: a fresh sound system (no instances, empty Started, full volume, unmuted).</summary>
        public static void Reset()
        {
            ReleaseAllInstances();
            Started.Clear();
            MasterVolume = 1f;
            Muted = false;
        }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this GameObject go, Rigidbody rigidbody = null)
        {
            Transform t = go.transform;
            return new FMOD.ATTRIBUTES_3D
            {
                position = t.position, forward = t.forward, up = t.up,
                velocity = rigidbody != null ? rigidbody.velocity : Vector3.zero
            };
        }
    }

    public enum EmitterGameEvent { None, ObjectStart, ObjectDestroy, ObjectEnable, ObjectDisable }

    /// <summary>Plays its Event on Play() or on the PlayEvent message, stops it on Stop() or on the StopEvent message.</summary>
    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;
        public bool AllowFadeout = true;

        EventInstance instance;

        void Start() { HandleGameEvent(EmitterGameEvent.ObjectStart); }
        void OnEnable() { HandleGameEvent(EmitterGameEvent.ObjectEnable); }
        void OnDisable() { HandleGameEvent(EmitterGameEvent.ObjectDisable); }
        void OnDestroy() { HandleGameEvent(EmitterGameEvent.ObjectDestroy); instance.release(); }

        void HandleGameEvent(EmitterGameEvent e)
        {
            if (PlayEvent == e) Play();
            if (StopEvent == e) Stop();
        }

        public void Play()
        {
            if (!instance.isValid()) instance = RuntimeManager.CreateInstance(Event);
            instance.set3DAttributes(gameObject.To3DAttributes());
            instance.start();
        }

        public void Stop() { instance.stop(AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE); }

        public bool IsPlaying()
        {
            PLAYBACK_STATE state;
            instance.getPlaybackState(out state);
            return state == PLAYBACK_STATE.PLAYING;
        }
    }
}
