// Stand-in for the Unity engine, written for this project: coroutines and what they can yield.
// null, numbers and anything else wait for the next frame; WaitForSeconds waits game time;
// WaitForEndOfFrame resumes at the end of the frame.
using System;
using System.Collections;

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
        readonly IEnumerator routine;
        internal bool done;
        int resumeFrame;
        double resumeTime;
        bool atEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        bool OwnerGone => owner.destroyed || owner.gameObject == null || owner.gameObject.destroyed || !owner.gameObject.activeInHierarchy;

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (OwnerGone) { done = true; return false; }
            if (endOfFrame != atEndOfFrame || EngineHost.frame < resumeFrame) return false;
            return Time.now >= resumeTime - 1e-6;
        }

        // Runs the routine up to its next yield that waits.
        internal void Advance()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                done = true;
                EngineHost.ReportException(owner, "coroutine", e);
                return;
            }
            if (done) return;
            if (!more)
            {
                done = true;
                return;
            }
            resumeFrame = EngineHost.frame + 1;
            resumeTime = 0;
            atEndOfFrame = false;
            switch (routine.Current)
            {
                case WaitForSeconds w: resumeTime = Time.now + w.seconds; break;
                case WaitForEndOfFrame _:
                    atEndOfFrame = true;
                    if (EngineHost.inStep) resumeFrame = EngineHost.frame;
                    break;
            }
        }
    }
}
