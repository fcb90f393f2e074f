// Stand-in for the main thread of the macOS host (Xamarin.Mac), which does not run here: work
// sent to the main thread waits in this queue until the host's run loop runs it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Xamarin.Forms.Platform.MacOS
{
    public static class MainThreadQueue
    {
        private static readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();
        private static int _mainThreadId = Thread.CurrentThread.ManagedThreadId;

        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == _mainThreadId;

        /// <summary>
        /// Makes the calling thread the main thread, where async continuations come back to.
        /// </summary>
        public static void BecomeMainThread()
        {
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new QueueSynchronizationContext());
        }

        public static bool HasPending => !_actions.IsEmpty;

        public static void Post(Action aAction)
        {
            _actions.Enqueue(aAction);
        }

        /// <summary>
        /// Runs what waits, and what that sends in turn, until the queue is empty.
        /// </summary>
        public static void RunPending()
        {
            while (_actions.TryDequeue(out var action))
                action();
        }

        private class QueueSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThreadQueue.Post(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
