// Stands in for the FMOD Studio low-level API of FMOD for Unity 1.x (namespaces FMOD and FMOD.Studio):
// an EventInstance handle remembers its event path, parameters, 3D attributes and playback state.
// There is no sound device: start() prints "sound: <event path>" through UnityEngine.Engine.Output.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public struct ATTRIBUTES_3D
    {
        public Vector3 position, velocity, forward, up;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STOPPING }

    /// <summary>A handle to an event instance; the default handle is invalid and every call on it does nothing.</summary>
    public struct EventInstance
    {
        internal sealed class Data
        {
            public string path;
            public bool playing, released;
            public float startTime;
            public ATTRIBUTES_3D attributes;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        internal readonly Data data;

        internal EventInstance(Data data) { this.data = data; }

        /// <summary>Stand-in extra for tests: the event path the instance was created from (null if invalid).</summary>
        public string path => data?.path;

        /// <summary>Stand-in extra for tests: the last position given through set3DAttributes.</summary>
        public Vector3 position => isValid() ? data.attributes.position : Vector3.zero;

        public bool isValid() => data != null && !data.released;

        /// <summary>Starts, or restarts from the beginning when already playing.</summary>
        public void start()
        {
            if (!isValid()) return;
            data.playing = true;
            data.startTime = Time.unscaledTime;
            FMODUnity.RuntimeManager.Started.Add(data.path);
            if (!FMODUnity.RuntimeManager.Muted && FMODUnity.RuntimeManager.MasterVolume > 0f)
                Engine.Output?.Invoke("sound: " + data.path);
        }

        public void stop(STOP_MODE mode) { if (isValid()) data.playing = false; }

        /// <summary>The instance is freed; the handle becomes invalid.</summary>
        public void release()
        {
            if (!isValid()) return;
            data.released = true;
            data.playing = false;
            FMODUnity.RuntimeManager.live.Remove(data);
        }

        public void set3DAttributes(ATTRIBUTES_3D attributes) { if (isValid()) data.attributes = attributes; }

        public void setParameterValue(string name, float value) { if (isValid()) data.parameters[name] = value; }

        /// <summary>False, with 0, when the parameter was never set.</summary>
        public bool getParameterValue(string name, out float value)
        {
            value = 0f;
            return isValid() && data.parameters.TryGetValue(name, out value);
        }

        /// <summary>PLAYING from start() until stop(), or until the event's length in RuntimeManager.EventLengths has passed.</summary>
        public void getPlaybackState(out PLAYBACK_STATE state)
        {
            float length;
            if (isValid() && data.playing && FMODUnity.RuntimeManager.EventLengths.TryGetValue(data.path, out length)
                && Time.unscaledTime - data.startTime >= length)
                data.playing = false;
            state = isValid() && data.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
        }
    }
}
