// Stand-in for the Tequila library's LocalizationManagerBase (Tequila.Phone.Infrastructure.Localization)
// and RepeatableTask (Tequila.Phone.Infrastructure.ObjectModel): only the members the project calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using Microsoft.Phone.Reactive;

namespace Tequila.Phone.Infrastructure.Localization
{
    /// <summary>
    /// Base of a bindable holder of localized resources; the last one made is Current. A subclass's
    /// ResetResources tells the bindings to read the resources again when the culture changes (nothing
    /// here changes it).
    /// </summary>
    public abstract class LocalizationManagerBase : INotifyPropertyChanged
    {
        protected LocalizationManagerBase()
        {
            Current = this;
        }

        public static LocalizationManagerBase Current { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
            }
        }

        protected abstract void ResetResources();
    }
}

namespace Tequila.Phone.Infrastructure.ObjectModel
{
    /// <summary>
    /// Starts at once: runs the action on the scheduler every period, the first time one period from now,
    /// until disposed. An exception goes to onError and the repetition goes on.
    /// </summary>
    public sealed class RepeatableTask : IDisposable
    {
        private readonly object _sync = new object();
        private readonly IScheduler _scheduler;
        private readonly Action<object> _action;
        private readonly Action<Exception> _onError;
        private readonly Timer _timer;
        private IDisposable _scheduled;
        private bool _disposed;

        public RepeatableTask(TimeSpan period, IScheduler scheduler, Action<object> action, Action<Exception> onError)
        {
            _scheduler = scheduler;
            _action = action;
            _onError = onError;
            _timer = new Timer(state => Tick(), null, period, period);
        }

        public void Dispose()
        {
            lock (_sync)
            {
                _disposed = true;
                _timer.Dispose();
                if (_scheduled != null)
                {
                    _scheduled.Dispose();
                }
            }
        }

        private void Tick()
        {
            lock (_sync)
            {
                if (!_disposed)
                {
                    _scheduled = _scheduler.Schedule(Run);
                }
            }
        }

        private void Run()
        {
            try
            {
                _action(null);
            }
            catch (Exception e)
            {
                _onError(e);
            }
        }
    }
}
