// Stands in for UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo and AnimationClip: a state holder. Parameters are
// kept per animator (a clone starts with none, as in Unity); the current state, its tag and clip are set by the host/tests.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds (settable here, unlike Unity, so hosts can lay out clips).</summary>
        public float length { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string name, tag;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        /// <summary>Matches "State" or "Layer.State".</summary>
        public bool IsName(string n) => name != null && (n == name || n.EndsWith("." + name));
        public bool IsTag(string t) => tag != null && t == tag;
    }

    public class Animator : Behaviour
    {
        sealed class State
        {
            public readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public readonly List<string> triggers = new List<string>();
        }
        static readonly ConditionalWeakTable<Animator, State> states = new ConditionalWeakTable<Animator, State>();
        State S => states.GetValue(this, _ => new State());

        /// <summary>Non-Unity: the state the animator is in, its tag and the clip it plays (set by host/tests or Play).</summary>
        public string currentState;
        public string currentTag;
        public AnimationClip currentClip;
        public float speed = 1f;
        float stateTime;

        /// <summary>Non-Unity: puts the animator in a state.</summary>
        public void SetState(string name, string tag = null, AnimationClip clip = null)
        {
            currentState = name; currentTag = tag; stateTime = 0;
            if (clip != null) currentClip = clip;
        }
        public void Play(string stateName) => SetState(stateName, currentTag);
        public void Play(string stateName, int layer) => Play(stateName);

        void Update() => stateTime += Time.deltaTime * speed;

        public void SetBool(string n, bool v) => S.values[n] = v;
        public void SetFloat(string n, float v) => S.values[n] = v;
        public void SetInteger(string n, int v) => S.values[n] = v;
        /// <summary>A trigger is a bool that stays set (no transitions consume it); every call is logged in Triggers.</summary>
        public void SetTrigger(string n) { S.values[n] = true; S.triggers.Add(n); }
        public void ResetTrigger(string n) => S.values[n] = false;
        public bool GetBool(string n) => S.values.TryGetValue(n, out var v) && v is bool b && b;
        public float GetFloat(string n) => S.values.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public int GetInteger(string n) => S.values.TryGetValue(n, out var v) && v is int i ? i : 0;
        /// <summary>Non-Unity: every SetTrigger name in call order.</summary>
        public IReadOnlyList<string> Triggers => S.triggers;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float len = currentClip != null ? currentClip.length : 0f;
            return new AnimatorStateInfo { name = currentState, tag = currentTag, length = len, normalizedTime = len > 0 ? stateTime / len : 0f };
        }
        /// <summary>Empty when no clip is set, as in Unity without a controller.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) =>
            currentClip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = currentClip, weight = 1f } };
    }
}
