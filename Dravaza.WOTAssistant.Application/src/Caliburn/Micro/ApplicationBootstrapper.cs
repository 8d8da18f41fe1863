using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Caliburn.Micro
{
    /// <summary>
    /// Enables an application to support <see cref="ApplicationLifetime"/> for phone application.
    /// </summary>
    public abstract class ApplicationBootstrapper : PhoneBootstrapper
    {
        /// <summary>
        /// Gets the navigation service.
        /// </summary>
        /// <value>The navigation service.</value>
        protected INavigationService NavigationService { get; private set; }

        /// <summary>
        /// Gets the event aggregator.
        /// </summary>
        /// <value>The event aggregator.</value>
        protected IEventAggregator EventAggregator { get; private set; }

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        protected PhoneContainer Container { get; private set; }

        /// <summary>
        /// Override to configure the framework and setup your IoC container.
        /// </summary>
        protected override void Configure()
        {
            // Phone services must be registered before horizontal services are resolved from the
            // container.
            Container = new PhoneContainer(RootFrame);
            Container.RegisterPhoneServices();

            // Fails fast if the container cannot supply the aggregator or the navigation service.
            InitializeHorizontalServices();
            // Runs after phone services and before ConfigureContainer, so local registrations can
            // rely on both.
            RegisterCustomHorizontalServices(Container);
            ConfigureContainer(Container);
        }

        /// <summary>
        /// Creates an instance of the navigation service
        /// in addition to the type mappings created by the base class.
        /// </summary>
        /// <param name="container">The container.</param>
        protected virtual void ConfigureContainer(PhoneContainer container)
        {
        }

        /// <summary>
        /// Custom registrations for horizontal services
        /// Invoked after phone services has been registered, before
        /// you extended container configration for local models
        /// </summary>
        /// <param name="container">The container.</param>
        protected virtual void RegisterCustomHorizontalServices(PhoneContainer container)
        {
        }

        /// <summary>
        /// Initializes the horizontal services.
        /// </summary>
        void InitializeHorizontalServices()
        {
            EventAggregator = Container.GetInstance(typeof(IEventAggregator), null) as IEventAggregator;
            if (EventAggregator == null)
                throw new InvalidOperationException();

            NavigationService = Container.GetInstance(typeof(INavigationService), null) as INavigationService;
            if (NavigationService == null)
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Deactivates the navigation service.
        /// </summary>
        void DeactivateNavigationService()
        {
            // Mirrors ActivateNavigationService exactly, so handlers are not attached twice across
            // activate and deactivate cycles.
            NavigationService.Navigating -= OnNavigating;
            NavigationService.Navigated -= OnNavigated;
            NavigationService.NavigationFailed -= OnNavigationFailed;
            NavigationService.NavigationStopped -= OnNavigationStopped;
        }

        /// <summary>
        /// Activates the navigation service.
        /// </summary>
        void ActivateNavigationService()
        {
            // Called on launch and on activate. It must be paired with a deactivate before the
            // next activate, or the handlers fire twice.
            NavigationService.Navigating += OnNavigating;
            NavigationService.Navigated += OnNavigated;
            NavigationService.NavigationFailed += OnNavigationFailed;
            NavigationService.NavigationStopped += OnNavigationStopped;
        }

        /// <summary>Occurs when the page is being navigated to, but the navigating event hasn't fired yet
        /// </summary>
        /// <param name="sender">Navigation service/</param>
        /// <param name="e">Event arguments containing the URI to navigate to.
        /// This event is cancelable.</param>
        protected virtual void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
        }

        /// <summary>Occurs after the page has been navigated to
        /// </summary>
        /// <param name="sender">Navigation service.</param>
        /// <param name="e">Event arguments containing the URI navigated to.</param>
        protected virtual void OnNavigated(object sender, NavigationEventArgs e)
        {
        }

        /// <summary>Occurs when an error is encountered while navigating to the requested content.
        /// </summary>
        /// <param name="sender">Navigation service.</param>
        /// <param name="e">Event arguments describing the navigation failure.</param>
        protected virtual void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
        }

        /// <summary>Occurs when the application calls the <see cref="M:System.Windows.Navigation.NavigationService.StopLoading"/> method with regard to a <see cref="T:System.Windows.Controls.Frame"/> or the <see cref="T:System.Windows.Navigation.NavigationService"/> object of a page that is currently being navigated to. Also occurs when the user calls the Stop method of the IWebBrowser2 COM interface that is associated with the object.
        /// </summary>
        /// <param name="sender">Frame only</param>
        /// <param name="e">Event arguments containing the URI of the page
        /// loading when the navigation stop occurred.</param>
        protected virtual void OnNavigationStopped(object sender, NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Subscribes the instance.
        /// </summary>
        /// <param name="obj">Target instance.</param>
        protected virtual void SubscribeInstance(object obj)
        {
        }

        /// <summary>
        /// Unsubscribe instance.
        /// </summary>
        /// <param name="obj">Target instance.</param>
        protected virtual void UnsubscribeInstance(object obj)
        {
        }

        /// <summary>
        /// Tries the handle unhandled exception.
        /// </summary>
        /// <param name="exception">Exception.</param>
        /// <returns>Was exception handled.</returns>
        protected virtual bool TryHandleUnhandledException(Exception exception)
        {
            return false;
        }

        /// <summary>
        /// Uses the container to resolve an instance and subscribes it.
        /// </summary>
        /// <param name="service">The service to resolve.</param>
        /// <param name="key">The key to resolve.</param>
        /// <returns>The instance that matches the requested type.</returns>
        protected override object GetInstance(Type service, string key)
        {
            // Every resolved instance is passed to SubscribeInstance, including ones the container
            // resolves repeatedly.
            var instance = Container.GetInstance(service, key);
            SubscribeInstance(instance);
            return instance;
        }

        /// <summary>
        /// Uses the container to return all matching instances for a service.
        /// </summary>
        /// <param name="service">The service to resolve.</param>
        /// <returns>The instances that match the requested type.</returns>
        protected override IEnumerable<object> GetAllInstances(Type service)
        {
            return Container.GetAllInstances(service);
        }

        /// <summary>
        /// Asks the container for a given instance. The container is also requested
        /// to satisfy the dependacies of the target instance.
        /// </summary>
        /// <param name="instance">The target instance.</param>
        protected override void BuildUp(object instance)
        {
            Container.BuildUp(instance);
        }
        
        /// <summary>
        /// Handles the <see cref="E:Activate"/> event of the application.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActivatedEventArgs"/> instance containing the event data.</param>
        protected override void OnActivate(object sender, ActivatedEventArgs e)
        {
            base.OnActivate(sender, e);

            // The base activation runs first, then navigation events are attached.
            ActivateNavigationService();
        }

        /// <summary>
        /// Handles the <see cref="E:Deactivate"/> event of the application.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DeactivatedEventArgs"/> instance containing the event data.</param>
        protected override void OnDeactivate(object sender, DeactivatedEventArgs e)
        {
            base.OnDeactivate(sender, e);

            DeactivateNavigationService();
        }

        /// <summary>
        /// Handles the <see cref="E:Launch"/> event of the application.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LaunchingEventArgs"/> instance containing the event data.</param>
        protected override void OnLaunch(object sender, LaunchingEventArgs e)
        {
            base.OnLaunch(sender, e);

            ActivateNavigationService();
        }

        /// <summary>
        /// Handles the <see cref="E:Exit"/> event of the application.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnExit(object sender, EventArgs e)
        {
            // Handlers are detached before the base exit logic runs.
            DeactivateNavigationService();

            base.OnExit(sender, e);
        }
        
        /// <summary>
        /// Handles the <see cref="E:UnhandledException"/> event of the application.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.ApplicationUnhandledExceptionEventArgs"/> instance containing the event data.</param>
        protected override void OnUnhandledException(object sender, System.Windows.ApplicationUnhandledExceptionEventArgs e)
        {
            // Base handling runs only if neither the override nor an earlier handler set Handled.
            if (TryHandleUnhandledException(e.ExceptionObject))
            {
                e.Handled = true;
            }

            if (!e.Handled)
            {
                base.OnUnhandledException(sender, e);
            }
        }
    }
}
