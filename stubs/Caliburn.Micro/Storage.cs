// Stand-in for the WP7-era Caliburn.Micro storage handlers, which keep chosen properties of the objects
// the container makes across a deactivation (dormant or tombstoned). The app's StorageHandler<T>
// subclasses are found in the app assembly and made by the container; when the container makes (or
// first hands out) an object assignable to a handler's T, Restore puts the stored values back (a
// RestoreAfterActivation property when the screen is next activated); when the phone deactivates the
// app, Save stores them. Values live in the phone state under "T name:Id value:property name".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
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

                var screen = instance as IScreen;
                if (property.RestoreAfterActivationSet && screen != null)
                {
                    EventHandler<ActivationEventArgs> restore = null;
                    restore = (sender, e) =>
                        {
                            screen.Activated -= restore;
                            property.Info.SetValue(instance, value);
                        };
                    screen.Activated += restore;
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

        private StorageCoordinator()
        {
        }

        public static void Start(SimpleContainer container, IPhoneService phoneService, PhoneApplicationService phoneApplicationService, Assembly appAssembly)
        {
            var coordinator = new StorageCoordinator();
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

                handler.Restore(instance, StorageMode.Temporary);
            }
        }

        /// <summary>Saves every tracked instance, oldest first, so the newest of a kind wins a shared key.</summary>
        private void OnDeactivated(object sender, DeactivatedEventArgs e)
        {
            List<KeyValuePair<IStorageHandler, object>> tracked;
            lock (_tracked)
            {
                tracked = _tracked.ToList();
            }

            foreach (KeyValuePair<IStorageHandler, object> pair in tracked)
            {
                pair.Key.Save(pair.Value, StorageMode.Temporary);
            }
        }
    }
}
