// Stand-in for the Unity engine's Time, coroutines and yield instructions (UnityEngine); fixed 60 frames per second.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frame = 1f / 60f;
        internal static double t, ut;
        internal static int frames;
        public static float timeScale = 1f;
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, scaled by timeScale, whereas Unity's deltaTime
        /// measures how long the last frame really took.
        /// </summary>
        public static float deltaTime => frame * timeScale;
        public static float unscaledDeltaTime => frame;
        /// <summary>
        /// Defaults to one frame, 1/60 s, whereas Unity's default fixed step is 0.02 s.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = frame;
        public static float time => (float)t;
        public static int frameCount => frames;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime; double until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting { get { if (until < 0) until = Time.ut + waitTime; if (Time.ut < until - 1e-6) return true; until = -1; return false; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double waitUntil = -1;
        internal Coroutine waitFor;
        internal int lastFrame = -1;
        internal Coroutine(MonoBehaviour owner, IEnumerator e) { this.owner = owner; stack.Push(e); }

        internal bool Ready => waitFor != null ? waitFor.done : waitUntil < 0 || Time.t >= waitUntil - 1e-6;

        // Runs the routine until its next yield.
        internal void Step()
        {
            lastFrame = Time.frames;
            waitFor = null; waitUntil = -1;
            while (!done && stack.Count > 0)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Engine.Report(ex); done = true; break; }
                if (!more) { stack.Pop(); continue; }
                switch (e.Current)
                {
                    case WaitForSeconds w: waitUntil = Time.t + w.seconds; return;
                    case Coroutine c: waitFor = c; return;
                    case IEnumerator n: stack.Push(n); if (n is CustomYieldInstruction) return; continue;
                    default: return;
                }
            }
            done = true;
        }
    }
}
