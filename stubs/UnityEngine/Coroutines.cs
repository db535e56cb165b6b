// Stand-in for Unity's coroutines: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation and the scheduler.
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

    // Done unless the engine says otherwise (level loads complete on a later frame).
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        // Steps the routine (and nested IEnumerators, innermost first) until its next wait.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = e.Current;
                var nested = y as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                var w = y as WaitForSeconds;
                co.waitUntil = w != null ? Time.time + w.seconds : 0f;
                var other = y as Coroutine;
                if (other != null && !other.done) other.waiters.Add(co);
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            foreach (var w in co.waiters.ToArray())
                if (!w.done && w.wait == co && w.owner != null && w.owner.gameObject.activeInHierarchy) Advance(w);
        }

        static bool Ready(Coroutine co)
        {
            var y = co.wait;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (y is WaitForSeconds) return Time.frameCount > co.waitFrame && Time.time >= co.waitUntil;
            return Time.frameCount > co.waitFrame;
        }

        // Resumes every waiting routine whose wait is over (after Update).
        internal static void Run()
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }

        // routine null: all of the owner's routines.
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in running.ToArray())
                if (co.owner == owner && (routine == null || co.root == routine)) { co.done = true; running.Remove(co); }
        }

        internal static void StopOwner(Component c) { var m = c as MonoBehaviour; if (m != null) Stop(m, null); }
        internal static void Clear() { running.Clear(); }
    }
}
