/*
 * Base for conductors whose child screens are all active together, adding bindable busy and
 * data-loading flags. Setting IsBusy raises change notifications for both busy properties and then
 * the BusinessStateChanged event. The two loading properties share one field and always read as
 * opposites. Disposal only offers an overridable Dispose(bool) hook.
 */
using System;
using System.Linq.Expressions;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public abstract class AllActiveConductorViewModel<T> : Conductor<T>.Collection.AllActive, IViewModel, IDataLoadingProvider, IBusinessProvider, IDisposable
        where T : IScreen
    {
        #region Members

        private bool _isBusy;
        /// <summary>
        /// Single backing field for both IsLoadingData and IsDataLoaded; it starts false, so a new
        /// instance reports IsDataLoaded true until a subclass says otherwise.
        /// </summary>
        private bool _loadingDataIndicator;

        public event EventHandler<System.EventArgs<bool>> BusinessStateChanged;

        #endregion

        #region Properties

        public bool IsBusy
        {
            get
            {
                return this._isBusy;
            }

            // Notifications and the event fire on every set, even when the value does not change.
            protected set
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
                // Stored inverted: IsDataLoaded = false makes the field true, so IsLoadingData
                // then reads true and both properties are notified.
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

        #region Behavior

        private void OnIsBusyChanged(bool isBusy)
        {
            var handler = this.BusinessStateChanged;
            if (handler != null) handler(this, new EventArgs<bool> { Data = isBusy });
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        #endregion
    }
}
