// Stand-in for Unity's main thread as the scripts' tasks meet it: each script call runs as a task
// on this scheduler, so a continuation the script adds (ContinueWith) comes back to the main thread
// and runs in the next frame, in order, where it may touch the scene's objects.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
    internal sealed class MainThread : TaskScheduler
    {
        static readonly MainThread scheduler = new MainThread();
        readonly Queue<Task> queue = new Queue<Task>();

        /// <summary>Runs a script's call at once, with this scheduler as the current one.</summary>
        internal static object Run(Func<object> call)
        {
            object result = null;
            Task task = new Task(() => result = call());
            task.RunSynchronously(scheduler);
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
            return result;
        }

        /// <summary>Runs the continuations queued so far and those they queue; a failed one is logged.</summary>
        internal static void RunPending()
        {
            while (true)
            {
                Task task;
                lock (scheduler.queue)
                {
                    if (scheduler.queue.Count == 0) return;
                    task = scheduler.queue.Dequeue();
                }
                scheduler.TryExecuteTask(task);
                if (task.IsFaulted) Debug.LogException(task.Exception.InnerException);
            }
        }

        internal static void Clear()
        {
            lock (scheduler.queue) scheduler.queue.Clear();
        }

        protected override void QueueTask(Task task)
        {
            lock (queue) queue.Enqueue(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return !taskWasPreviouslyQueued && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (queue) return queue.ToArray();
        }
    }
}
