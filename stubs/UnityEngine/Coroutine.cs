// Stand-in for the Unity engine, written for this project: coroutines and what they can yield.
// null, numbers and anything else wait for the next frame; WaitForSeconds waits game time;
// WaitForEndOfFrame resumes at the end of the frame; a nested IEnumerator runs inside the caller;
// a Coroutine waits until that one has finished.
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

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int resumeFrame;
        double resumeTime;
        bool atEndOfFrame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        bool OwnerGone => owner.destroyed || owner.gameObject == null || owner.gameObject.destroyed || !owner.gameObject.activeInHierarchy;

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (OwnerGone) { done = true; return false; }
            if (endOfFrame != atEndOfFrame || EngineHost.frame < resumeFrame) return false;
            return Time.now >= resumeTime - 1e-6 && (waitFor == null || waitFor.done);
        }

        // Runs the routine up to its next yield that waits.
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    done = true;
                    EngineHost.ReportException(owner, "coroutine", e);
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                resumeFrame = EngineHost.frame + 1;
                resumeTime = 0;
                atEndOfFrame = false;
                waitFor = null;
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeTime = Time.now + w.seconds; break;
                    case WaitForEndOfFrame _:
                        atEndOfFrame = true;
                        if (EngineHost.inStep) resumeFrame = EngineHost.frame;
                        break;
                    case Coroutine c: waitFor = c; resumeFrame = EngineHost.frame; break;
                }
                return;
            }
        }
    }
}
