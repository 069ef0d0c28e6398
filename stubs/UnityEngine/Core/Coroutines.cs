// Stand-in for Unity's coroutines and yield instructions: a coroutine is a stack of IEnumerators
// (nested ones pushed) that the engine loop resumes when its wait is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    /// <summary>Waits the given seconds of unscaled time (it goes on while Time.timeScale is 0).</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.ut + waitTime;
                if (Time.ut + 1e-6 < until) return true;
                until = -1; return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> p;
        public WaitUntil(Func<bool> predicate) { p = predicate; }
        public override bool keepWaiting => !p();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> p;
        public WaitWhile(Func<bool> predicate) { p = predicate; }
        public override bool keepWaiting => p();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Other }
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal double until;
        internal Coroutine other;

        internal bool Stop() { done = true; return true; }

        /// <summary>Whether the wait is over in the given phase of the loop.</summary>
        internal bool Ready(Wait phase) => wait switch
        {
            Wait.EndOfFrame => phase == Wait.EndOfFrame,
            Wait.Fixed => phase == Wait.Fixed,
            Wait.Seconds => phase == Wait.Frame && Time.frameCount > frame && Time.t + 1e-6 >= until,
            Wait.Other => phase == Wait.Frame && other.done,
            _ => phase == Wait.Frame && Time.frameCount > frame,
        };

        /// <summary>Runs until the next yield that waits.</summary>
        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); stack.Clear(); }
                if (done) return;
                if (stack.Count == 0) { done = true; Engine.coroutines.Remove(this); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; Engine.coroutines.Remove(this); return; }
                    continue;
                }
                frame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w: wait = Wait.Seconds; until = Time.t + w.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: wait = Wait.Fixed; return;
                    case Coroutine c: if (c.done) continue; wait = Wait.Other; other = c; return;
                    case IEnumerator e: stack.Push(e); continue;
                    default: wait = Wait.Frame; return;
                }
            }
        }
    }
}
