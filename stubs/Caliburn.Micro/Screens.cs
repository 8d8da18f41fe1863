// Stand-in for the WP7-era Caliburn.Micro view-model bases: PropertyChangedBase, BindableCollection,
// and Screen and Conductor, which really activate and deactivate (the navigation service drives them)
// with the synchronous OnInitialize / OnActivate / OnDeactivate overrides and the Activated and
// Deactivated events. Change notices are raised on the calling thread (no view listens here).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Caliburn.Micro
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Tells that every property may have changed.</summary>
        public void Refresh()
        {
            Raise(string.Empty);
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            Expression body = property.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }

            Raise(((MemberExpression)body).Member.Name);
        }

        private void Raise(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        void AddRange(IEnumerable<T> items);
    }

    public class BindableCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        public BindableCollection()
        {
        }

        public BindableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }
    }

    public sealed class ActivationEventArgs : EventArgs
    {
    }

    public sealed class DeactivationEventArgs : EventArgs
    {
    }

    public interface IScreen
    {
        bool IsActive { get; }

        event EventHandler<ActivationEventArgs> Activated;

        event EventHandler<DeactivationEventArgs> Deactivated;

        /// <summary>The first time OnInitialize, then OnActivate and the Activated event.</summary>
        void Activate();

        /// <summary>OnDeactivate(close) and the Deactivated event; close when the page leaves for good.</summary>
        void Deactivate(bool close);
    }

    public class Screen : PropertyChangedBase, IScreen
    {
        private bool _isInitialized;

        public Screen()
        {
            DisplayName = GetType().FullName;
        }

        public virtual string DisplayName { get; set; }

        public bool IsActive { get; private set; }

        public event EventHandler<ActivationEventArgs> Activated;

        public event EventHandler<DeactivationEventArgs> Deactivated;

        /// <summary>Raised when the screen starts to activate, before its own activation code (for the storage handlers).</summary>
        internal event EventHandler<ActivationEventArgs> Activating;

        /// <summary>Closed by its last deactivation: the page was left for good.</summary>
        internal bool IsClosed { get; private set; }

        public void Activate()
        {
            if (IsActive)
            {
                return;
            }

            EventHandler<ActivationEventArgs> activating = Activating;
            if (activating != null)
            {
                activating(this, new ActivationEventArgs());
            }

            IsClosed = false;
            if (!_isInitialized)
            {
                _isInitialized = true;
                OnInitialize();
            }

            IsActive = true;
            OnActivate();
            EventHandler<ActivationEventArgs> handler = Activated;
            if (handler != null)
            {
                handler(this, new ActivationEventArgs());
            }
        }

        public void Deactivate(bool close)
        {
            if (!IsActive)
            {
                return;
            }

            IsActive = false;
            IsClosed = close;
            OnDeactivate(close);
            EventHandler<DeactivationEventArgs> handler = Deactivated;
            if (handler != null)
            {
                handler(this, new DeactivationEventArgs());
            }
        }

        /// <summary>The page's view is loaded, then ready (no view is built here: view is a stand-in object).</summary>
        internal void ViewLoadedAndReady(object view)
        {
            OnViewLoaded(view);
            OnViewReady(view);
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate(bool close)
        {
        }

        protected virtual void OnViewLoaded(object view)
        {
        }

        protected virtual void OnViewReady(object view)
        {
        }
    }

    /// <summary>
    /// The conductors: the app uses none of their item handling, only their being screens, so they are
    /// screens; T has no constraint.
    /// </summary>
    public class Conductor<T> : Screen
    {
        public class Collection
        {
            public class OneActive : Screen
            {
            }

            public class AllActive : Screen
            {
            }
        }
    }
}
