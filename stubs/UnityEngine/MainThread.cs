// Stand-in for Unity's main thread as the scripts' tasks meet it: each script call runs as a task
// on this scheduler, so a continuation the script adds (ContinueWith) comes back to the main thread
// and runs in the next frame, in order, where it may touch the scene's objects. During the call the
// main thread's synchronization context posts to the same queue, as Unity's does, so
// TaskScheduler.FromCurrentSynchronizationContext() works there too.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
    internal sealed class MainThread : TaskScheduler
    {
        static readonly MainThread scheduler = new MainThread();
        static readonly Context context = new Context();
        readonly Queue<Task> queue = new Queue<Task>();

        sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state)
            {
                Task.Factory.StartNew(() => callback(state), CancellationToken.None, TaskCreationOptions.None, scheduler);
            }
        }

        /// <summary>Runs a script's call at once, with this scheduler as the current one.</summary>
        internal static object Run(Func<object> call)
        {
            object result = null;
            Task task = new Task(() => result = call());
            SynchronizationContext outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { task.RunSynchronously(scheduler); }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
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
