// Stand-in for the WP7-era Caliburn.Micro storage handlers, which keep chosen properties of the objects
// the container makes across a deactivation (dormant or tombstoned). The app's StorageHandler<T>
// subclasses are found in the app assembly and made by the container. When the phone deactivates the
// app, Save stores the values of the objects assignable to a handler's T that the container made (or
// first handed out), pages left by Back aside. Only in a run started from a tombstone does Restore put
// them back, into the objects made again for them: the shared objects, the page that was showing and
// the pages that Back makes again from the journal; pages opened later start from their navigation. A
// RestoreAfterActivation property goes back as the screen starts to activate, before its own code.
// Values live in the phone state under "T name:Id value:property name".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Caliburn.Micro
{
    public enum StorageMode
    {
        /// <summary>In the phone state, the only kind the app uses.</summary>
        Temporary
    }

    internal interface IStorageHandler
    {
        Type InstanceType { get; }

        IPhoneService PhoneService { set; }

        void Configure();

        void Save(object instance, StorageMode mode);

        void Restore(object instance, StorageMode mode);
    }

    public abstract class StorageHandler<T> : IStorageHandler
    {
        private readonly List<StoredProperty> _properties = new List<StoredProperty>();
        private Func<T, object> _id = instance => null;
        private IPhoneService _phoneService;

        Type IStorageHandler.InstanceType
        {
            get { return typeof(T); }
        }

        IPhoneService IStorageHandler.PhoneService
        {
            set { _phoneService = value; }
        }

        /// <summary>Says, through Id and Property, what to keep; called once.</summary>
        public abstract void Configure();

        /// <summary>Tells instances of T apart in the stored keys.</summary>
        public void Id(Func<T, object> id)
        {
            _id = id;
        }

        public StoredProperty Property(Expression<Func<T, object>> property)
        {
            Expression body = property.Body is UnaryExpression ? ((UnaryExpression)property.Body).Operand : property.Body;
            var stored = new StoredProperty((PropertyInfo)((MemberExpression)body).Member);
            _properties.Add(stored);
            return stored;
        }

        public virtual void Save(T instance, StorageMode mode)
        {
            foreach (StoredProperty property in _properties.Where(p => p.InPhoneStateSet))
            {
                _phoneService.State[Key(instance, property)] = property.Info.GetValue(instance);
            }
        }

        public virtual void Restore(T instance, StorageMode mode)
        {
            foreach (StoredProperty property in _properties.Where(p => p.InPhoneStateSet))
            {
                object value;
                if (!_phoneService.State.TryGetValue(Key(instance, property), out value))
                {
                    continue;
                }

                var screen = instance as Screen;
                if (property.RestoreAfterActivationSet && screen != null)
                {
                    EventHandler<ActivationEventArgs> restore = null;
                    restore = (sender, e) =>
                        {
                            screen.Activating -= restore;
                            property.Info.SetValue(instance, value);
                        };
                    screen.Activating += restore;
                }
                else
                {
                    property.Info.SetValue(instance, value);
                }
            }
        }

        void IStorageHandler.Save(object instance, StorageMode mode)
        {
            Save((T)instance, mode);
        }

        void IStorageHandler.Restore(object instance, StorageMode mode)
        {
            Restore((T)instance, mode);
        }

        private string Key(T instance, StoredProperty property)
        {
            return typeof(T).Name + ":" + _id(instance) + ":" + property.Info.Name;
        }
    }

    /// <summary>A property a storage handler keeps, and how.</summary>
    public sealed class StoredProperty
    {
        internal StoredProperty(PropertyInfo info)
        {
            Info = info;
        }

        internal PropertyInfo Info { get; private set; }

        internal bool InPhoneStateSet { get; private set; }

        internal bool RestoreAfterActivationSet { get; private set; }

        /// <summary>Keep the value in the phone state.</summary>
        public StoredProperty InPhoneState()
        {
            InPhoneStateSet = true;
            return this;
        }

        /// <summary>Put the value back when the screen is next activated, not when it is made.</summary>
        public StoredProperty RestoreAfterActivation()
        {
            RestoreAfterActivationSet = true;
            return this;
        }
    }

    /// <summary>Sets the app's storage handlers to work on a container.</summary>
    internal sealed class StorageCoordinator
    {
        private readonly List<IStorageHandler> _handlers = new List<IStorageHandler>();
        private readonly List<KeyValuePair<IStorageHandler, object>> _tracked = new List<KeyValuePair<IStorageHandler, object>>();
        private bool _tombstoned;
        private bool _firstPageMade;
        private bool _restorePage;

        private StorageCoordinator()
        {
        }

        public static void Start(SimpleContainer container, IPhoneService phoneService, PhoneApplicationService phoneApplicationService, Frame rootFrame, Assembly appAssembly)
        {
            var coordinator = new StorageCoordinator { _tombstoned = phoneService.StartupMode == StartupMode.Activate };
            if (appAssembly != null)
            {
                foreach (Type type in appAssembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && IsStorageHandler(t)))
                {
                    var handler = (IStorageHandler)container.BuildInstance(type);
                    handler.PhoneService = phoneService;
                    handler.Configure();
                    coordinator._handlers.Add(handler);
                }
            }

            container.InstanceCreated += coordinator.OnInstanceCreated;
            phoneApplicationService.Deactivated += coordinator.OnDeactivated;
            rootFrame.Navigating += coordinator.OnNavigating;
        }

        /// <summary>After a tombstone the first page made is the one that was showing; Back makes only journal pages.</summary>
        private void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            _restorePage = _tombstoned && (!_firstPageMade || e.NavigationMode == NavigationMode.Back);
            _firstPageMade = true;
        }

        private static bool IsStorageHandler(Type type)
        {
            for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(StorageHandler<>))
                {
                    return true;
                }
            }

            return false;
        }

        private void OnInstanceCreated(object instance)
        {
            foreach (IStorageHandler handler in _handlers.Where(h => h.InstanceType.IsInstanceOfType(instance)))
            {
                lock (_tracked)
                {
                    _tracked.Add(new KeyValuePair<IStorageHandler, object>(handler, instance));
                }

                if (_tombstoned && (_restorePage || !(instance is IScreen)))
                {
                    handler.Restore(instance, StorageMode.Temporary);
                }
            }
        }

        /// <summary>Saves every tracked instance but closed pages, oldest first, so the newest of a kind wins a shared key.</summary>
        private void OnDeactivated(object sender, DeactivatedEventArgs e)
        {
            List<KeyValuePair<IStorageHandler, object>> tracked;
            lock (_tracked)
            {
                tracked = _tracked.ToList();
            }

            foreach (KeyValuePair<IStorageHandler, object> pair in tracked.Where(p => !(p.Value is Screen && ((Screen)p.Value).IsClosed)))
            {
                pair.Key.Save(pair.Value, StorageMode.Temporary);
            }
        }
    }
}
