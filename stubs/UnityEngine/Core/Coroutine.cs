// Stand-in for UnityEngine coroutines (engine): Coroutine, yield instructions, AsyncOperation and the scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Offers only isDone and progress, while Unity's AsyncOperation also has allowSceneActivation,
    /// priority and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public virtual bool isDone
        {
            get { return done; }
        }

        public virtual float progress
        {
            // Jumps straight from 0 to 1 in this stub, whereas Unity reports intermediate values
            // while the operation runs.
            get { return isDone ? 1f : 0f; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitOn;
        internal double resumeTime;
        internal int yieldFrame;
        internal bool done;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner && !c.done && match(c))
                {
                    Finish(c);
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            running.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitOn = y;
                c.yieldFrame = Time.frameCount;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null)
                {
                    c.resumeTime = Time.exactTime + w.seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            object y = c.waitOn;
            if (c.yieldFrame >= Time.frameCount)
            {
                return false;
            }
            if (y is WaitForSeconds)
            {
                return Time.exactTime + 1e-6 >= c.resumeTime;
            }
            if (y is Coroutine)
            {
                return ((Coroutine)y).done;
            }
            if (y is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)y).keepWaiting;
            }
            if (y is AsyncOperation)
            {
                return ((AsyncOperation)y).isDone;
            }
            return true;
        }

        internal static void ResumeAll()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObjectRef.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                bool ready;
                try
                {
                    ready = Ready(c);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    continue;
                }
                if (ready)
                {
                    Advance(c);
                }
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }
}
