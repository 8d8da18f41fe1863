/*
 * Shows one stored news item at a time for the authenticated user's server cluster, lets the user
 * step to newer or older items, share the item, and open links in the external browser. OnActivate
 * opens a storage repository and subscribes to the news service's content events. OnActivated then
 * schedules a background pass that builds the ordered list of item view models and selects the
 * item whose Guid matches the remembered or navigated one. If that item has no Xaml yet, its
 * content is requested, and the completion handler writes the content back to storage and marks
 * the item read. Busy state gates navigation and sharing, and deactivation unsubscribes, disposes
 * the repository and pending task, and clears the current item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Microsoft.Phone.Reactive;
using Microsoft.Phone.Tasks;
using Tequila.Phone.Infrastructure.DataLoading;
using Tequila.Phone.Reactive.Extensions;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.Models;
using Dravaza.WOTAssistant.Application.Services;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Rss;
using Microsoft.Phone.Controls;
using Dravaza.WOTAssistant.Application.Facades;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
	public class NewsItemPageViewModel : ConductorViewModel
	{
		/// <summary>
		/// Marks that no item is selected yet; the Next and Previous commands do nothing while the
		/// index holds this value.
		/// </summary>
		private const int DefaultCurrentNewsItemIndex = -1;

		private readonly IIsolatedStorageRepositoryFactory _storageRepositoryFactory;
		private readonly INewsService _newsService;
		private readonly IUserManagementFacade _userManagementFacade;
		/// <summary>
		/// Item view models for the current cluster, ordered newest publication date first;
		/// CurrentItemIndex indexes into this list.
		/// </summary>
		private readonly List<NewsItemViewModel> _viewModels = new List<NewsItemViewModel>();

		/// <summary>
		/// Guid of the last item shown, reused when the page is activated again under the same
		/// NavigationId so the user returns to the item they stepped to rather than the one first
		/// navigated to.
		/// </summary>
		private DateTime? _currentUid;
		private IDisposable _prepareDataTask;
		private NewsItemViewModel _currentItem;
		private String _navigationId;
		/// <summary>
		/// NavigationId that the last completed prepare pass ran with; comparing it with
		/// _navigationId tells a fresh navigation from a re-activation.
		/// </summary>
		private String _usedNavigationId;
		private String _currentItemGuid;
		private bool _isAvailable = false;
		private int _currentItemIndex = DefaultCurrentNewsItemIndex;
		private IIsolatedStorageRepository<NewsItem> _newsRepository;

		public NewsItemPageViewModel( IIsolatedStorageRepositoryFactory storageRepositoryFactory,
			INewsService newsService,
			IUserManagementFacade userManagementFacade )
		{
			if (storageRepositoryFactory == null) throw new ArgumentNullException( "storageRepositoryFactory" );
			if (newsService == null) throw new ArgumentNullException( "newsService" );
			if (userManagementFacade == null) throw new ArgumentNullException("userManagementFacade");

			_userManagementFacade = userManagementFacade;
			_storageRepositoryFactory = storageRepositoryFactory;
			_newsService = newsService;
		}

		public bool CanShareNewsItem
		{
			// True only when the index points inside the list and nothing is loading; with 5
			// items, indices 0 through 4 qualify.
			get { return CurrentItemIndex >= 0 && CurrentItemIndex <= _viewModels.Count - 1 && IsNotBusy; }
		}

		public bool CanGoToPreviousNewsItem
		{
			get { return CurrentItemIndex > 0 && IsNotBusy; }
		}

		public bool CanGoToNextNewsItem
		{
			// The -1 check is needed because with a non-empty list -1 < Count - 1 would otherwise
			// pass.
			get { return CurrentItemIndex < _viewModels.Count - 1 && CurrentItemIndex > -1 && IsNotBusy; }
		}

		public DataServerClusterType CurrentClusterType
		{
			get { return _userManagementFacade.AuthenticatedUserSession.UserCredentials.Domain; }
		}

		/// <summary>
		/// Item Guids are DateTime values, so the navigated string is parsed back; null or empty
		/// becomes DateTime.MinValue, and a malformed string makes DateTime.Parse throw.
		/// </summary>
		private static DateTime ToDateTimeUid( String value )
		{
			return string.IsNullOrEmpty( value )
				       ? DateTime.MinValue
				       : DateTime.Parse( value );
		}

		public String CurrentItemGuid
		{
			get { return _currentItemGuid; }
			set { _currentItemGuid = value; }
		}

		public String NavigationId
		{
			get { return _navigationId; }
			set { _navigationId = value; }
		}

		public NewsItemViewModel CurrentItem
		{
			get { return _currentItem; }
			set
			{
				// Any assignment, null included, sets IsAvailable to true; OnDeactivate resets it
				// afterwards.
				_currentItem = value;
				IsAvailable = true;
				NotifyOfPropertyChange( () => CurrentItem );
			}
		}

		/// <summary>
		/// The setter refreshes all three Can properties because each one depends on the index.
		/// </summary>
		private int CurrentItemIndex
		{
			get { return _currentItemIndex; }
			set
			{
				_currentItemIndex = value;
				NotifyOfPropertyChange( () => CanShareNewsItem );
				NotifyOfPropertyChange( () => CanGoToNextNewsItem );
				NotifyOfPropertyChange( () => CanGoToPreviousNewsItem );
			}
		}

		public bool IsAvailable
		{
			get { return _isAvailable; }
			set
			{
				_isAvailable = value;
				NotifyOfPropertyChange( () => IsAvailable );
			}
		}

		protected override void OnActivate()
		{
			// A repository is created on each activation and released in OnDeactivate.
			_newsRepository = _storageRepositoryFactory.CreateRepository<NewsItem, NewsItemEqualityComparer>();
			base.OnActivate();

			// These handlers are removed in OnDeactivate, so content results arriving after
			// deactivation are not handled here.
			_newsService.LoadNewsItemContentFailed += LoadNewsItemContentFailed;
			_newsService.LoadNewsItemContentCompleted += LoadNewsItemContentCompleted;
		}

		protected override void OnDeactivate( bool close )
		{
			_newsService.LoadNewsItemContentFailed -= LoadNewsItemContentFailed;
			_newsService.LoadNewsItemContentCompleted -= LoadNewsItemContentCompleted;

			if (_newsRepository != null)
			{
				_newsRepository.Dispose();
				_newsRepository = null;
			}

			if (_prepareDataTask != null)
			{
				_prepareDataTask.Dispose();
				_prepareDataTask = null;
			}

			base.OnDeactivate( true );
			// The CurrentItem setter sets IsAvailable to true, so it is cleared after it.
			CurrentItem = null;
			IsAvailable = false;
		}

		protected override void OnActivated( ActivationEventArgs e )
		{
			SchedulePrepareData();
		}

		protected override void StopBusiness( bool withDataLoading = false )
		{
			base.StopBusiness( withDataLoading );

			NotifyOfPropertyChange( () => CanShareNewsItem );
			NotifyOfPropertyChange( () => CanGoToPreviousNewsItem );
			NotifyOfPropertyChange( () => CanGoToNextNewsItem );
		}

		private void LoadNewsItemContentFailed( object sender, ServiceErrorEventArgs e )
		{
			// The failure is published as a message for others to show, and busy state ends so the
			// commands become usable again.
			Event.Publish( new LoadNewsFailureMessage { Error = e.Error } );
			StopBusiness();
		}

		private void LoadNewsItemContentCompleted( object sender, EventArgs<NewsItem> e )
		{
			// A result can arrive after deactivation disposed the repository or cleared the
			// current item; it is then ignored.
			if (_newsRepository == null || CurrentItem == null)
				return;

			// The repository entry is looked up again because only it is persisted; the view model
			// only holds a copy of its data.
			var storageItem = _newsRepository.FirstOrDefault( ne => ( ne.ClusterType == CurrentClusterType ) && ( ne.Guid == CurrentItem.Guid ) );

			if (storageItem != null)
			{
				// Remove followed by Save replaces the stored entry; storing the content and the
				// read flag means a later pass that builds view models from storage sees them.
				_newsRepository.Remove( storageItem );
				storageItem.Xaml = e.Data.ItemContent;
				storageItem.IsRead = true;
				_newsRepository.Save( storageItem );

				CurrentItem.Xaml = e.Data.ItemContent;
			}

			StopBusiness();
		}

		public void GoToPreviousNewsItem()
		{
			// The bounds are checked before the decrement: at index 0 nothing happens, and at
			// index 3 the item at index 2 is shown.
			if (IsBusy || CurrentItemIndex <= 0 || CurrentItemIndex == DefaultCurrentNewsItemIndex)
				return;

			// The decrement goes through the CurrentItemIndex setter, so the Can properties are
			// refreshed before loading starts.
			UpdateNewsItem( --CurrentItemIndex );
		}

		public void GoToNextNewsItem()
		{
			if (IsBusy || CurrentItemIndex >= _viewModels.Count - 1 ||
				CurrentItemIndex == DefaultCurrentNewsItemIndex)
				return;

			UpdateNewsItem( ++CurrentItemIndex );
		}

		public void ShareNewsItem()
		{
			if (CurrentItem == null)
				return;

			var title = CurrentItem.Title;
			var link = CurrentItem.Link;
			var shortDescription = CurrentItem.Description;

			// The values are copied into locals first, so the URI is built from the item shown at
			// tap time even if CurrentItem changes before the lambda runs.
			this.NavigateOnUIThread<SharingOptionsPageViewModel>(
				() => new UriBuilder<SharingOptionsPageViewModel>()
					.WithParam( vm => vm.SharingType, SharingType.News )
					.WithParam( vm => vm.Title, title )
					.WithParam( vm => vm.Link, link )
					.WithParam( vm => vm.ShortDescription, shortDescription ) );
		}

		public void NewsBrowserNavigating( NavigatingEventArgs eventArgs )
		{
			// Absolute URIs other than about:blank are cancelled in the embedded browser and
			// opened in the phone's browser; relative URIs and about:blank load in place.
			if (eventArgs.Uri.IsAbsoluteUri && !eventArgs.Uri.AbsoluteUri.Equals( "about:blank", StringComparison.OrdinalIgnoreCase ))
			{
				eventArgs.Cancel = true;

				var browserTask = new WebBrowserTask { Uri = eventArgs.Uri };
				browserTask.Show();
			}
		}

		private void SchedulePrepareData()
		{
			StartBusiness();
			// Runs on a new thread; the handle is kept so OnDeactivate can dispose it.
			_prepareDataTask = Scheduler.NewThread.Schedule( () =>
				{
					InitNewsItemViewModels();

					// The remembered Guid wins only when the page is shown again for the same
					// navigation; a different NavigationId means a new navigation, so
					// CurrentItemGuid is parsed instead.
					var current = _currentUid.HasValue && _navigationId == _usedNavigationId
						          ? _currentUid.Value
						          : ToDateTimeUid( CurrentItemGuid );

					var item = GetItem( _viewModels, current );
					UpdateCurrentItem( item );

					// The handle is null if OnDeactivate already disposed it, in which case
					// _usedNavigationId is left unchanged.
					if (_prepareDataTask != null)
					{
						_prepareDataTask.Dispose();
						_prepareDataTask = null;
						_usedNavigationId = _navigationId;
					}
				} );
		}

		private void InitNewsItemViewModels()
		{
			// The list is cleared first, so it stays empty when no repository is open.
			_viewModels.Clear();

			if (_newsRepository == null)
				return;

			var news = from e in _newsRepository
					   where e.ClusterType == CurrentClusterType
					   select new NewsItemViewModel( e );

			// Newest first, so Previous moves to newer items and Next moves to older ones.
			var list = news.OrderByDescending( e => e.PublicationDate ).ToList();
			_viewModels.AddRange( list );
		}

		private static NewsItemViewModel GetItem( IEnumerable<NewsItemViewModel> container, DateTime uid )
		{
			// Returns null for a null container or when no item has the Guid, which makes
			// UpdateCurrentItem clear the current item.
			return container == null ? null : container.FirstOrDefault( e => e.Guid == uid );
		}

		/// <summary>
		/// Every busy-state change refreshes the navigation guards, which read IsNotBusy.
		/// </summary>
		protected override void Business( bool isBusy )
		{
			base.Business( isBusy );
			NotifyOfPropertyChange( () => CanGoToNextNewsItem );
			NotifyOfPropertyChange( () => CanGoToPreviousNewsItem );
		}

		private void UpdateNewsItem( int index )
		{
			// Busy is set before the load, so repeated taps are refused by the IsBusy checks until
			// StopBusiness runs. StopBusiness runs right away for cached content, or later from a
			// content-service handler.
			StartBusiness();
			UpdateCurrentItem( _viewModels[ index ] );
		}

		private void UpdateCurrentItem( NewsItemViewModel vm )
		{
			// When there is no match, the current item is cleared while the index and the
			// remembered Guid keep their values.
			if (vm == null)
			{
				CurrentItem = null;
				return;
			}

			_currentUid = vm.Guid;
			// The index is looked up from the list so it agrees with the bounds used by Next and
			// Previous.
			CurrentItemIndex = _viewModels.IndexOf( vm );
			CurrentItemGuid = vm.Guid.ToString();
			UpdateItemContent( vm, CurrentClusterType );
			CurrentItem = vm;
		}

		private void UpdateItemContent( INewsItemViewModel currentItem, DataServerClusterType cluster )
		{
			// Only items without Xaml trigger a request, built from just the Guid and Link; the
			// result comes back through the handlers subscribed in OnActivate.
			if (currentItem != null && string.IsNullOrEmpty( currentItem.Xaml ))
			{
				_newsService.BeginLoadNewsItemContent( new NewsItem { Guid = currentItem.Guid, Link = currentItem.Link },
															cluster );
			}
			else
			{
				// When the content is already present, or the item is null, busy state ends at
				// once.
				StopBusiness();
			}
		}
	}
}
