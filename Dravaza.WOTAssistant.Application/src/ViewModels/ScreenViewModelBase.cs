using System;
using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
	/// <summary>
	/// Screen view model that didn't need model for view model initializing;
	/// </summary>
	public abstract class ScreenViewModelBase : Screen, IScreenViewModel, IDisposable
	{
		#region Initializing

		/// <summary>
		/// Resets the view model's own state; each concrete screen decides what that means.
		/// </summary>
		public abstract void Clear();

		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose() suppresses this finalizer, so Dispose(bool) runs once, either with true or
		/// with false.
		/// </summary>
		~ScreenViewModelBase()
		{
			this.Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{

		}

		#endregion
	}

    /// <summary>
    /// Screen view model with defined model;
    /// Must implement UpdateData method that reflect internal fields and properties value from the model;
    /// Screen view model itself must have public or protected constructor with screenModel argument - it need for correct instantiating of the type in resources (xaml);
    /// </summary>
    public abstract class ScreenViewModelBase<TModel> : ScreenViewModelBase, IScreenViewModel<TModel>
        where TModel : class
    {
        #region members

        private TModel _model;

        #endregion

        protected ScreenViewModelBase()
            : base()
        {

        }

        /// <summary>
        /// A null model is rejected here, but Update and the Model setter both accept null.
        /// </summary>
        protected ScreenViewModelBase(TModel model)
            : this()
        {
            #region to check
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            #endregion

            this._model = model;
        }

        #region Initializing

        protected void Initialize(TModel model)
        {
            this.Update(model);
        }

        /// <summary>
        /// update control properties and private members with corresponding values from screenModel
        /// </summary>
        /// <param name="forceRefresh">Forcely refresh all properties use binding</param>
        public void Update(TModel model, bool forceRefresh = false)
        {
            // The model is stored before UpdateData runs, so overrides can read Model. UpdateData
            // alone raises no notifications; pass forceRefresh to refresh bindings.
            this._model = model;
            this.UpdateData(model);
            if (forceRefresh)
            {
                this.Refresh();
            }
        }

        protected abstract void UpdateData(TModel model);
        #endregion

        #region Bindable public properties

        public TModel Model
		{
            get
            {
                return this._model;
            }
            set
            {
                // Only stores the model and notifies; UpdateData is not called, so the derived
                // properties keep their old values.
                this._model = value;
                this.NotifyOfPropertyChange(() => this.Model); // the model property changed - rise the model changed event
			}
		}

		#endregion
	}
}
