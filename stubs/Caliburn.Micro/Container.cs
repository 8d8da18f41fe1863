// Stand-in for the WP7-era Caliburn.Micro containers: SimpleContainer (instances, singletons and
// per-request registrations, constructor injection with the greediest constructor, null for a service
// not registered) and PhoneContainer, which registers the phone services; and IPhoneService, the
// phone's application state as the storage handlers see it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Microsoft.Phone.Shell;

namespace Caliburn.Micro
{
    public class SimpleContainer
    {
        private readonly List<Entry> _entries = new List<Entry>();

        /// <summary>An instance the container made, or handed out for the first time (the storage handlers watch it).</summary>
        internal event Action<object> InstanceCreated;

        public void RegisterInstance(Type service, string key, object implementation)
        {
            Register(new Entry { Service = service, Key = key, Instance = implementation });
        }

        public SimpleContainer Singleton<TImplementation>()
        {
            return Singleton<TImplementation, TImplementation>();
        }

        public SimpleContainer Singleton<TService, TImplementation>() where TImplementation : TService
        {
            Register(new Entry { Service = typeof(TService), Implementation = typeof(TImplementation), IsSingleton = true });
            return this;
        }

        public SimpleContainer PerRequest<TImplementation>()
        {
            return PerRequest<TImplementation, TImplementation>();
        }

        public SimpleContainer PerRequest<TService, TImplementation>() where TImplementation : TService
        {
            Register(new Entry { Service = typeof(TService), Implementation = typeof(TImplementation) });
            return this;
        }

        /// <summary>The latest registration of the service (or of the key, when service is null); null when none.</summary>
        public object GetInstance(Type service, string key)
        {
            Entry entry;
            lock (_entries)
            {
                entry = _entries.LastOrDefault(e => (service == null || e.Service == service) && e.Key == key);
            }

            return entry == null ? null : Resolve(entry);
        }

        public IEnumerable<object> GetAllInstances(Type service)
        {
            List<Entry> entries;
            lock (_entries)
            {
                entries = _entries.Where(e => e.Service == service).ToList();
            }

            return entries.Select(Resolve).ToList();
        }

        /// <summary>Sets the empty public properties whose type is a registered interface.</summary>
        public void BuildUp(object instance)
        {
            foreach (PropertyInfo property in instance.GetType().GetProperties())
            {
                if (property.PropertyType.IsInterface && property.CanWrite && property.CanRead && property.GetValue(instance) == null)
                {
                    object value = GetInstance(property.PropertyType, null);
                    if (value != null)
                    {
                        property.SetValue(instance, value);
                    }
                }
            }
        }

        /// <summary>Makes the type with its greediest public constructor, each argument from the container.</summary>
        internal object BuildInstance(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            object[] arguments = constructor.GetParameters().Select(p => GetInstance(p.ParameterType, null)).ToArray();
            return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        private void Register(Entry entry)
        {
            lock (_entries)
            {
                _entries.Add(entry);
            }
        }

        private object Resolve(Entry entry)
        {
            if (entry.Implementation == null)
            {
                lock (entry)
                {
                    if (entry.HandedOut)
                    {
                        return entry.Instance;
                    }

                    entry.HandedOut = true;
                    OnInstanceCreated(entry.Instance);
                    return entry.Instance;
                }
            }

            if (!entry.IsSingleton)
            {
                object instance = BuildInstance(entry.Implementation);
                OnInstanceCreated(instance);
                return instance;
            }

            lock (entry)
            {
                if (entry.Instance == null)
                {
                    entry.Instance = BuildInstance(entry.Implementation);
                    OnInstanceCreated(entry.Instance);
                }

                return entry.Instance;
            }
        }

        private void OnInstanceCreated(object instance)
        {
            Action<object> handler = InstanceCreated;
            if (handler != null && instance != null)
            {
                handler(instance);
            }
        }

        private sealed class Entry
        {
            public Type Service;
            public string Key;
            public Type Implementation;
            public bool IsSingleton;
            public object Instance;
            public bool HandedOut;
        }
    }

    public class PhoneContainer : SimpleContainer
    {
        private readonly Frame _rootFrame;

        public PhoneContainer(Frame rootFrame)
        {
            _rootFrame = rootFrame;
        }

        /// <summary>
        /// Registers the container itself, the navigation service on the root frame, the phone service and
        /// one event aggregator, then sets the app's storage handlers to work. Views always count as loaded
        /// here, so treatViewAsLoaded changes nothing.
        /// </summary>
        public virtual void RegisterPhoneServices(bool treatViewAsLoaded = false)
        {
            PhoneApplicationService phoneApplicationService = PhoneApplicationService.Current;
            var phoneService = new PhoneService(phoneApplicationService);
            RegisterInstance(typeof(SimpleContainer), null, this);
            RegisterInstance(typeof(PhoneContainer), null, this);
            RegisterInstance(typeof(INavigationService), null, new FrameAdapter(_rootFrame));
            RegisterInstance(typeof(IPhoneService), null, phoneService);
            Singleton<IEventAggregator, EventAggregator>();
            StorageCoordinator.Start(this, phoneService, phoneApplicationService, _rootFrame, IoC.AppAssembly);
        }
    }

    public interface IPhoneService
    {
        /// <summary>Kept while the app is deactivated, dormant or tombstoned; lost when it closes.</summary>
        IDictionary<string, object> State { get; }

        StartupMode StartupMode { get; }
    }

    internal sealed class PhoneService : IPhoneService
    {
        private readonly PhoneApplicationService _service;

        public PhoneService(PhoneApplicationService service)
        {
            _service = service;
        }

        public IDictionary<string, object> State
        {
            get { return _service.State; }
        }

        public StartupMode StartupMode
        {
            get { return _service.StartupMode; }
        }
    }
}
