/*
 * Base conductor for page view models that adds busy and data-loading state, event-aggregator
 * subscription tied to activation, guarded navigation, and a default reaction to failure and
 * cancellation messages. The constructor hooks the screen's own Activated and Deactivated events
 * to virtual hooks, and activation clears any busy state. OnActivate subscribes to Event and
 * OnDeactivate unsubscribes, so messages arrive only while the screen is active. StartBusiness and
 * StopBusiness marshal flag changes onto the UI thread.
 */
using System;
using Caliburn.Micro;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Application.Messages;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
	public abstract class ConductorViewModel<T> : Conductor<T>, IViewModel, IDataLoadingProvider, IBusinessProvider, IDisposable, IPublisherSubscriber, INavigator, ILoggerHost, IHandle<FailureMessage>, IHandle<CancelledMessage>
		where T : IScreen
	{
        #region members
        
        private bool _isBusy;
        private bool _loadingDataIndicator;

        public event EventHandler<System.EventArgs<bool>> BusinessStateChanged;

        #endregion

		protected ConductorViewModel()
			: base()
		{
            // These handlers are removed again in Dispose(true); removing them with new delegate
            // instances works because delegates compare by target and method.
            base.Activated += new EventHandler<ActivationEventArgs>(this.OnActivated);
            base.Deactivated += new EventHandler<DeactivationEventArgs>(this.OnDeactivated);
		}

		#region Bindable public properties

		/// <summary>
		/// Entire business process for the current view model in process. Mean that all the controls navigated from the current view model must be disabled or something else;
		/// </summary>
        public virtual bool IsBusy
		{
            get
            {
				return this._isBusy;
			}
            set
            {
				this._isBusy = value;

				this.NotifyOfPropertyChange(() => this.IsBusy);
                this.NotifyOfPropertyChange(() => this.IsNotBusy);

                this.OnIsBusyChanged(_isBusy);
			}
		}

		public bool IsNotBusy
		{
			get
			{
				return !this.IsBusy;
			}
		}

		public virtual bool IsDataLoaded
		{
            get
            {
				return !this._loadingDataIndicator;
			}
            protected set
            {
				this._loadingDataIndicator = !value;
				this.NotifyOfPropertyChange(() => this.IsDataLoaded);
                this.NotifyOfPropertyChange(() => this.IsLoadingData);
			}
		}

		public virtual bool IsLoadingData
		{
            get
            {
				return this._loadingDataIndicator;
			}
            protected set
            {
				this._loadingDataIndicator = value;
				this.NotifyOfPropertyChange(() => this.IsLoadingData);
                this.NotifyOfPropertyChange(() => this.IsDataLoaded);
			}
		}

		#endregion

        #region Services

        /// <summary>
        /// Services are set through properties and may be null. OnActivate and OnDeactivate skip
        /// the aggregator when Event is null. Navigating with a null NavigationService throws
        /// InvalidOperationException before anything reaches the UI thread.
        /// </summary>
        public IEventAggregator Event { get; set; }

        public INavigationService NavigationService { get; set; }

        public ILogger Logger { get; set; }

        #endregion

		#region Behavior

		/// <summary>
		/// Example: StartBusiness(true) sets IsBusy true and IsLoadingData true, so IsDataLoaded
		/// reads false; StartBusiness() sets only IsBusy.
		/// </summary>
		protected void StartBusiness(bool withDataLoading = false)
		{
			Execute.OnUIThread(() =>
			{
				this.Business(true, withDataLoading);
			});
		}

		/// <summary>
		/// StopBusiness(false) clears IsBusy but leaves the loading flag as it was, so a page that
		/// is still loading keeps reporting IsLoadingData.
		/// </summary>
		protected virtual void StopBusiness(bool withDataLoading = false)
		{
			Execute.OnUIThread(() =>
			{
				this.Business(false, withDataLoading);
			});
		}

		private void Business(bool isBusy, bool withDataLoading)
		{
			// The virtual overload runs first, so an override of Business(bool) sees the loading
			// flag before it is updated.
			this.Business(isBusy);
			if (withDataLoading)
			{
				this.IsLoadingData = isBusy;
			}
		}

		/// <summary>
		/// Business impelentation.
		/// </summary>
		/// <remarks>Which is view model must do that we can say about the business.</remarks>
		protected virtual void Business(bool isBusy)
		{
			this.IsBusy = isBusy;
		}

		/// <summary>
		/// Navigates through this screen's navigation service; see CaliburnExtensions.
		/// </summary>
		protected void NavigateOnUIThread<TViewModel>(Func<UriBuilder<TViewModel>> uriBuilder)
		{
			// Passes this conductor as the navigator, so navigation happens only while this screen
			// is active.
			CaliburnExtensions.NavigateOnUIThread(this, uriBuilder);
		}

		/// <summary>
		/// The builder handed to uriBuilder is a new one for the target view model.
		/// </summary>
		protected void NavigateOnUIThread<TViewModel>(Func<UriBuilder<TViewModel>, UriBuilder<TViewModel>> uriBuilder)
		{
			// A fresh UriBuilder is created inside the deferred factory, so the caller's function
			// runs on the UI thread for each navigation.
			CaliburnExtensions.NavigateOnUIThread(this, () => uriBuilder(new UriBuilder<TViewModel>()));
		}

		#region Event handling

        /// <summary>
        /// Any busy flag still set from before is cleared on activation, while the loading flag is
        /// left alone.
        /// </summary>
        protected virtual void OnActivated(ActivationEventArgs e)
		{
			// stop any business process - it's wrong way if isn't deployed from we but has any place
			this.StopBusiness(false);
		}

        protected virtual void OnDeactivated(DeactivationEventArgs e)
        {
        }

		protected void HandleIfActive<TMessage>(System.Action<TMessage> action, TMessage message)
		{
			// Returns without acting when the screen is inactive or the action is null, so late
			// messages do not change an inactive page.
			if (!base.IsActive)
			{
				return;
			}
			#region to check
			if (action == null)
			{
				return;
			}
			#endregion
			action(message);
		}

        private void OnIsBusyChanged(bool isBusy)
        {
            var handler = this.BusinessStateChanged;
            if (handler != null) handler(this, new EventArgs<bool> { Data = isBusy });
        }

		#endregion
		#endregion

        #region EventAggregator
        #region IPubSub

        protected override void OnActivate()
        {
            // Base activation runs before subscription, while on deactivation the order is
            // reversed, so the screen stops receiving messages before base deactivation runs.
            base.OnActivate();
            if (this.Event != null)
            {
                this.Event.Subscribe(this);
            }
        }

        protected override void OnDeactivate(bool close)
        {
            if (this.Event != null)
            {
                this.Event.Unsubscribe(this);
            }
            base.OnDeactivate(close);
        }

        #endregion
        #endregion

        #region Event handling
        /// <summary>
        /// Adapts the event-handler signature to the overridable hook of the same name.
        /// </summary>
        private void OnActivated(object sender, ActivationEventArgs e)
		{
			this.OnActivated(e);
		}

        private void OnDeactivated(object sender, DeactivationEventArgs e)
		{
			this.OnDeactivated(e);
        }
		#endregion

        #region IDisposable implementation

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so the base skips unhooking the events on that path.
        /// </summary>
        ~ConductorViewModel()
        {
            this.Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
			if (disposing)
			{
                // free managed resources
                base.Activated -= new EventHandler<ActivationEventArgs>(this.OnActivated);
                base.Deactivated -= new EventHandler<DeactivationEventArgs>(this.OnDeactivated);
			}
        }

        #endregion
        #region IHandle<FailureMessage> Members

        /// <summary>
        /// Optional failure handler;
        /// Handles that the requested action wasn't successful;
        /// </summary>
        /// <param name="message"></param>
        public virtual void Handle(FailureMessage message)
        {
            // A failure clears both IsBusy and the loading flag, leaving IsDataLoaded true even
            // though no data arrived.
            this.HandleIfActive<FailureMessage>(msg =>
            {
                this.StopBusiness(true);
            },
            message);
        }

        #endregion
        #region IHandle<CancelledMessage> Members

        public virtual void Handle(CancelledMessage message)
        {
            this.HandleIfActive<CancelledMessage>(msg =>
            {
                this.StopBusiness(true);
            },
            message);
        }
        #endregion
    }

    /// <summary>
    /// Non-generic form that fixes the conducted item type to IScreen.
    /// </summary>
    public abstract class ConductorViewModel : ConductorViewModel<IScreen>, IViewModel, IDataLoadingProvider
    {
        protected ConductorViewModel() : base()
        {
            
        }
    }
}
