/*
 * Base conductor view model that keeps one active child screen and adds busy and data-loading
 * flags with change notifications. Each IsBusy assignment notifies IsBusy and IsNotBusy and then
 * raises BusinessStateChanged with the new value. IsDataLoaded and IsLoadingData are opposite
 * views of one field. Dispose follows the standard pattern, with an empty virtual hook for
 * subclasses.
 */
using System;
using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
	public abstract class OneActiveConductorViewModel<T> : Conductor<T>.Collection.OneActive, IViewModel, IDataLoadingProvider, IBusinessProvider, IDisposable
		where T : IScreen
	{
		private bool _isBusy;
		private bool _loadingDataIndicator;

		public event EventHandler<EventArgs<bool>> BusinessStateChanged;

		public bool IsBusy
		{
			get { return _isBusy; }
			protected set
			{
				_isBusy = value;
				NotifyOfPropertyChange( () => IsBusy );
				NotifyOfPropertyChange( () => IsNotBusy );
				// Raised on every assignment, even when the value does not change.
				OnIsBusyChanged( _isBusy );
			}
		}

		public bool IsNotBusy
		{
			get { return !IsBusy; }
		}

		public virtual bool IsDataLoaded
		{
			// Both properties read the same field, so setting either one changes the other and
			// raises both notifications.
			get { return !_loadingDataIndicator; }
			protected set
			{
				_loadingDataIndicator = !value;
				NotifyOfPropertyChange( () => IsDataLoaded );
				NotifyOfPropertyChange( () => IsLoadingData );
			}
		}

		public virtual bool IsLoadingData
		{
			get { return _loadingDataIndicator; }
			protected set
			{
				_loadingDataIndicator = value;
				NotifyOfPropertyChange( () => IsLoadingData );
				NotifyOfPropertyChange( () => IsDataLoaded );
			}
		}

		private void OnIsBusyChanged( bool isBusy )
		{
			// The handler is copied to a local so an unsubscribe between the null check and the
			// call cannot leave it null.
			var handler = BusinessStateChanged;
			if (handler != null)
				handler.Invoke( this, new EventArgs<bool> { Data = isBusy } );
		}

		#region Implementation of IDisposable

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
		}

		#endregion
	}

	/// <summary>
	/// Non-generic form whose children are plain IScreen instances.
	/// </summary>
	public abstract class OneActiveConductorViewModel : OneActiveConductorViewModel<IScreen>
	{
	}
}
