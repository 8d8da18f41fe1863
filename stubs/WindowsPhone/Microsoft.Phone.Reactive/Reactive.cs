// Stand-in for the WP7 shapes of Microsoft.Phone.Reactive that the System.Reactive package lacks, handing
// the work on to System.Reactive: Observable.FromEvent (by add/remove handlers, or by the target object
// and the event's name, for any delegate of the (sender, args) shape) yielding IEvent<T>, and
// Scheduler.NewThread / ThreadPool with an instance Schedule(Action). Subscribe comes from System.Reactive
// (System.ObservableExtensions); a second one here would make the callers' calls ambiguous.
// Scheduler.PendingCount tells the phone host whether scheduled background work is still running.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;

namespace Microsoft.Phone.Reactive
{
    public interface IEvent<TEventArgs>
    {
        object Sender { get; }

        TEventArgs EventArgs { get; }
    }

    public interface IScheduler
    {
        IDisposable Schedule(Action action);
    }

    public static class Observable
    {
        /// <summary>The handler is attached on Subscribe and detached on Dispose; events come on the raising thread.</summary>
        public static IObservable<IEvent<TEventArgs>> FromEvent<TEventArgs>(Action<EventHandler<TEventArgs>> addHandler,
            Action<EventHandler<TEventArgs>> removeHandler) where TEventArgs : EventArgs
        {
            return System.Reactive.Linq.Observable.Select(
                System.Reactive.Linq.Observable.FromEventPattern<TEventArgs>(addHandler, removeHandler),
                e => (IEvent<TEventArgs>)new Event<TEventArgs>(e.Sender, e.EventArgs));
        }

        /// <summary>The named event of the target, attached on Subscribe and detached on Dispose.</summary>
        public static IObservable<IEvent<TEventArgs>> FromEvent<TEventArgs>(object target, string eventName) where TEventArgs : EventArgs
        {
            return System.Reactive.Linq.Observable.Select(
                System.Reactive.Linq.Observable.FromEventPattern<TEventArgs>(target, eventName),
                e => (IEvent<TEventArgs>)new Event<TEventArgs>(e.Sender, e.EventArgs));
        }

        private sealed class Event<TEventArgs> : IEvent<TEventArgs>
        {
            public Event(object sender, TEventArgs eventArgs)
            {
                Sender = sender;
                EventArgs = eventArgs;
            }

            public object Sender { get; private set; }

            public TEventArgs EventArgs { get; private set; }
        }
    }

    public static class Scheduler
    {
        private static int _pendingCount;

        public static IScheduler NewThread { get; } = new RxScheduler(NewThreadScheduler.Default);

        public static IScheduler ThreadPool { get; } = new RxScheduler(ThreadPoolScheduler.Instance);

        /// <summary>Actions scheduled here that have neither finished nor been cancelled.</summary>
        public static int PendingCount
        {
            get { return Volatile.Read(ref _pendingCount); }
        }

        /// <summary>
        /// Runs each action on a System.Reactive scheduler; disposing before it runs cancels it. An exception
        /// goes to Application.UnhandledException, and one left unhandled ends the app, as on the phone.
        /// </summary>
        private sealed class RxScheduler : IScheduler
        {
            private readonly System.Reactive.Concurrency.IScheduler _scheduler;

            public RxScheduler(System.Reactive.Concurrency.IScheduler scheduler)
            {
                _scheduler = scheduler;
            }

            public IDisposable Schedule(Action action)
            {
                Interlocked.Increment(ref _pendingCount);
                int finished = 0;
                Action finish = () =>
                    {
                        if (Interlocked.Exchange(ref finished, 1) == 0)
                        {
                            Interlocked.Decrement(ref _pendingCount);
                        }
                    };

                IDisposable scheduled = _scheduler.Schedule(() =>
                    {
                        try
                        {
                            Application.Run(action);
                        }
                        finally
                        {
                            finish();
                        }
                    });

                return Disposable.Create(() =>
                    {
                        scheduled.Dispose();
                        finish();
                    });
            }
        }
    }
}
