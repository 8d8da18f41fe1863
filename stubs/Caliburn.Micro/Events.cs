// Stand-in for the WP7-era Caliburn.Micro event aggregator and UI-thread helper: synchronous
// IHandle<T>.Handle and IEventAggregator.Publish, and Execute.OnUIThread on the phone's dispatcher.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public interface IHandle
    {
    }

    public interface IHandle<TMessage> : IHandle
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        /// <summary>Subscribes every IHandle&lt;T&gt; of the instance; subscribing twice changes nothing.</summary>
        void Subscribe(object instance);

        void Unsubscribe(object instance);

        /// <summary>
        /// Hands the message, on the UI thread, to each subscriber with an IHandle&lt;T&gt; whose T the
        /// message is assignable to, and returns when they are done.
        /// </summary>
        void Publish(object message);
    }

    internal sealed class EventAggregator : IEventAggregator
    {
        private readonly List<object> _subscribers = new List<object>();

        public void Subscribe(object instance)
        {
            lock (_subscribers)
            {
                if (!IsSubscribed(instance))
                {
                    _subscribers.Add(instance);
                }
            }
        }

        public void Unsubscribe(object instance)
        {
            lock (_subscribers)
            {
                _subscribers.RemoveAll(s => ReferenceEquals(s, instance));
            }
        }

        public void Publish(object message)
        {
            object[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }

            Execute.OnUIThread(() =>
                {
                    foreach (object subscriber in subscribers)
                    {
                        // One that a handler before it unsubscribed gets nothing more.
                        lock (_subscribers)
                        {
                            if (!IsSubscribed(subscriber))
                            {
                                continue;
                            }
                        }

                        foreach (Type handler in subscriber.GetType().GetInterfaces())
                        {
                            if (handler.IsGenericType && handler.GetGenericTypeDefinition() == typeof(IHandle<>)
                                && handler.GetGenericArguments()[0].IsInstanceOfType(message))
                            {
                                handler.GetMethod("Handle").Invoke(subscriber, BindingFlags.DoNotWrapExceptions, null, new[] { message }, null);
                            }
                        }
                    }
                });
        }

        private bool IsSubscribed(object instance)
        {
            return _subscribers.Any(s => ReferenceEquals(s, instance));
        }
    }

    public static class Execute
    {
        /// <summary>
        /// Runs the action on the UI thread and returns when it is done (inline when already there); an
        /// exception it throws comes back to the caller.
        /// </summary>
        public static void OnUIThread(Action action)
        {
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                dispatcher.BeginInvoke(() =>
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                done.Wait();
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }
}
