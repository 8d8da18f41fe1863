// Stand-in for Silverlight's UI thread: System.Windows.Deployment.Current.Dispatcher, a queue of work
// that one thread runs. The phone host owns that thread and calls Run() on it; until a thread runs the
// queue, every thread counts as the UI thread (CheckAccess is true, so work runs inline).
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows
{
    public sealed class Deployment
    {
        private Deployment()
        {
            Dispatcher = new Threading.Dispatcher();
        }

        public static Deployment Current { get; } = new Deployment();

        public Threading.Dispatcher Dispatcher { get; private set; }
    }
}

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private Thread _thread;
        private int _pendingCount;

        internal Dispatcher()
        {
        }

        /// <summary>Work queued or running; the host polls it to know when the UI thread is idle.</summary>
        public int PendingCount
        {
            get { return Volatile.Read(ref _pendingCount); }
        }

        public bool CheckAccess()
        {
            Thread thread = _thread;
            return thread == null || thread == Thread.CurrentThread;
        }

        public void BeginInvoke(Action action)
        {
            Interlocked.Increment(ref _pendingCount);
            _queue.Add(action);
        }

        /// <summary>
        /// Makes the calling thread the UI thread and runs the queued work on it, for ever. An exception
        /// goes to Application.UnhandledException; one left unhandled ends the loop, as it ends the app.
        /// </summary>
        public void Run()
        {
            _thread = Thread.CurrentThread;
            foreach (Action action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    Application.Run(action);
                }
                finally
                {
                    Interlocked.Decrement(ref _pendingCount);
                }
            }
        }
    }
}
