// Stand-in for the WP7-era Caliburn.Micro PhoneBootstrapper: made as a resource of App.xaml, it makes the
// root frame (also the application's RootVisual), calls Configure, ties the phone's lifetime events and
// the application's startup, exit and unhandled-exception events to its virtual methods, and routes the
// framework's lookups (IoC) through its GetInstance. A new bootstrapper replaces the lookups of the
// previous one, as a new run of the app does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Caliburn.Micro
{
    public class PhoneBootstrapper
    {
        public PhoneBootstrapper()
        {
            IoC.GetInstance = GetInstance;
            IoC.AppAssembly = GetType().Assembly;

            RootFrame = CreatePhoneApplicationFrame();
            Configure();

            PhoneApplicationService phoneService = PhoneApplicationService.Current;
            phoneService.Launching += OnLaunch;
            phoneService.Activated += OnActivate;
            phoneService.Deactivated += OnDeactivate;
            phoneService.Closing += OnClose;

            Application application = Application.Current;
            if (application != null)
            {
                application.RootVisual = RootFrame;
                application.Startup += OnStartup;
                application.Exit += OnExit;
                application.UnhandledException += OnUnhandledException;
            }
        }

        public PhoneApplicationFrame RootFrame { get; private set; }

        protected virtual PhoneApplicationFrame CreatePhoneApplicationFrame()
        {
            return new PhoneApplicationFrame();
        }

        protected virtual void Configure()
        {
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { GetInstance(service, null) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnExit(object sender, EventArgs e)
        {
        }

        protected virtual void OnUnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
        }

        protected virtual void OnLaunch(object sender, LaunchingEventArgs e)
        {
        }

        protected virtual void OnActivate(object sender, ActivatedEventArgs e)
        {
        }

        protected virtual void OnDeactivate(object sender, DeactivatedEventArgs e)
        {
        }

        protected virtual void OnClose(object sender, ClosingEventArgs e)
        {
        }
    }

    /// <summary>The framework's lookups, set by the running bootstrapper.</summary>
    internal static class IoC
    {
        public static Func<Type, string, object> GetInstance;

        /// <summary>The app assembly (the bootstrapper's): its view models and storage handlers.</summary>
        public static Assembly AppAssembly;
    }
}
