/*
 * Shows the news list for the current server cluster and keeps a copy of it in isolated storage.
 * Activation opens the stored news repository and subscribes to the news service. It then either
 * asks the service for fresh news or rebuilds the list from stored items. When a load completes,
 * the fresh items are tagged with the cluster and NewsKeeper removes stored items that are no
 * longer listed and adds new ones. The list is then rebuilt from storage, newest first. A failed
 * load publishes a message and shows the stored items instead. Deactivation disposes the
 * repository, unsubscribes and remembers the cluster.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Caliburn.Micro;
    using Core.DataAccess.IsolatedStorage;
    using Domain;
    using Domain.Rss;
    using Messages;
    using Models;
    using Services;

    #endregion

    public class NewsPageViewModel : ConductorViewModel
    {
        #region Fields

        private DataServerClusterType _currentCluster;
        private readonly INewsService _newsService;
        /// <summary>
        /// Created on each activation and disposed on deactivation, so it is null while the page is
        /// inactive.
        /// </summary>
        private IIsolatedStorageRepository<NewsItem> _newsRepository;
        private IObservableCollection<NewsItemViewModel> _wotNews = new BindableCollection<NewsItemViewModel>();
        private NewsItemViewModel _currentItem;
        /// <summary>
        /// Cluster at the last deactivation, compared on activation to detect a cluster change.
        /// </summary>
        private DataServerClusterType _previousClusterType;
        private readonly IIsolatedStorageRepositoryFactory _storageRepositoryFactory;
        /// <summary>
        /// Set when opening a news item, so the return from the details page reuses stored items
        /// instead of reloading.
        /// </summary>
        private bool _isFromDetails;

        #endregion

        public NewsPageViewModel(INavigationService navigationService, INewsService newsService, IIsolatedStorageRepositoryFactory storageRepositoryFactory)
        {
            if (navigationService == null)
            {
                throw new ArgumentNullException("navigationService");
            }

            if (newsService == null)
            {
                throw new ArgumentNullException("newsService");
            }

            if (storageRepositoryFactory == null)
            {
                throw new ArgumentNullException("storageRepositoryFactory");
            }

            _newsService = newsService;
            _storageRepositoryFactory = storageRepositoryFactory;
        }

        #region Properties

        /// <summary>
        /// Gets or sets CurrentCluster.
        /// </summary>
        /// <value>The current cluster.</value>
        public DataServerClusterType CurrentCluster
        {
            get { return _currentCluster; }
            set
            {
                _currentCluster = value;
                NotifyOfPropertyChange(() => CurrentCluster);
            }
        }

        public IObservableCollection<NewsItemViewModel> WotNews
        {
            get { return _wotNews; }
            set
            {
                _wotNews = value;
                NotifyOfPropertyChange(() => WotNews);
            }
        }

        public NewsItemViewModel CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                NotifyOfPropertyChange(() => CurrentItem);
            }
        }

        #endregion

        protected override void OnActivated(ActivationEventArgs e)
        {
            StartBusiness(true);

            CurrentItem = null;
            // The repository must exist before the handlers are subscribed and a load begins,
            // because every path below reads from it.
            _newsRepository = _storageRepositoryFactory.CreateRepository<NewsItem, NewsItemEqualityComparer>();

            _newsService.LoadNewsFailed += LoadNewsFailed;
            _newsService.LoadNewsCompleted += LoadNewsCompleted;
            // The page loads from the service when no data is loaded yet or the cluster differs
            // from the one at the last deactivation. Returning from details always takes the
            // stored path, even after a cluster change.
            if ((!IsDataLoaded || _previousClusterType != CurrentCluster) && !_isFromDetails)
            {
                _newsService.BeginLoadNews(CurrentCluster);
            }
            else
            {
                this.WotNews = new BindableCollection<NewsItemViewModel>(_newsRepository.Where(n => n.ClusterType == CurrentCluster)
                    .OrderByDescending(n => n.PublicationDate)
                    .Select(n => new NewsItemViewModel(n)));
                StopBusiness(true);
            }

            // Reset so the next activation is judged only on loaded data and cluster.
            _isFromDetails = false;
        }

        protected override void OnDeactivate(bool close)
        {
            if (_newsRepository != null)
            {
                _newsRepository.Dispose();
                _newsRepository = null;
            }

            // Unsubscribing here keeps a load that finishes later from reaching handlers while
            // _newsRepository is null.
            _newsService.LoadNewsFailed -= LoadNewsFailed;
            _newsService.LoadNewsCompleted -= LoadNewsCompleted;
            _previousClusterType = CurrentCluster;
            this.WotNews.Clear();
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Does nothing without a selection. Each call passes a new NavigationId along with the
        /// item's Guid as a string.
        /// </summary>
        public void NavigateToNewsItem()
        {
            if (_currentItem == null)
            {
                return;
            }

            _isFromDetails = true;
            var currentGuid = _currentItem.Guid.ToString();

            this.NavigateOnUIThread<NewsItemPageViewModel>(builder => builder
                .WithParam(vm => vm.CurrentItemGuid, currentGuid)
                .WithParam(vm => vm.NavigationId, Guid.NewGuid().ToString()));
        }

        #region Private

        private void LoadNewsFailed(object sender, ServiceErrorEventArgs e)
        {
            Event.Publish(new LoadNewsFailureMessage { Error = e.Error });

            this.WotNews = new BindableCollection<NewsItemViewModel>(_newsRepository.Where(n => n.ClusterType == CurrentCluster)
                .OrderByDescending(n => n.PublicationDate)
                .Select(n => new NewsItemViewModel(n)));
            StopBusiness(false);
        }

        private void LoadNewsCompleted(object sender, EventArgs<IEnumerable<NewsItem>> e)
        {
            // The service data must be a List<NewsItem>; any other sequence type throws
            // InvalidCastException here.
            var newsItems = (List<NewsItem>)e.Data;
            // Tagging comes first so the keeper's cluster filter matches these items and the saved
            // items carry their cluster.
            newsItems.ForEach(n => n.ClusterType = CurrentCluster);

            // Removal runs before insertion. For example, with stored A and B and fresh B and C, A
            // is removed, C is saved, and B keeps its stored copy.
            var keeper = new NewsKeeper(_newsRepository, CurrentCluster);
            keeper.RemoveOld(newsItems);
            keeper.InsertNew(newsItems);

            this.WotNews = new BindableCollection<NewsItemViewModel>(_newsRepository.Where(n => n.ClusterType == CurrentCluster)
                .OrderByDescending(n => n.PublicationDate)
                .Select(nu => new NewsItemViewModel(nu)));
            StopBusiness(true);
        }

        #endregion
    }

    /// <summary>
    /// Syncs the stored news of one cluster with a freshly loaded list, matching items by Guid.
    /// Stored items of other clusters are never touched.
    /// </summary>
    public class NewsKeeper
    {
        private readonly IIsolatedStorageRepository<NewsItem> _newsRepository;
        private readonly DataServerClusterType _dataServerClusterType;

        public NewsKeeper(IIsolatedStorageRepository<NewsItem> newsRepository, DataServerClusterType dataServerClusterType)
        {
            _newsRepository = newsRepository;
            _dataServerClusterType = dataServerClusterType;
        }

        /// <summary>
        /// Drops the stored items of the cluster that the fresh list no longer has.
        /// </summary>
        public void RemoveOld(List<NewsItem> newsItems)
        {
            // A stored item counts as old when no fresh item has its Guid. The list is
            // materialized before removal, so the repository is not modified while it is being
            // enumerated.
            var oldItems = _newsRepository
                .Where(n => n.ClusterType == _dataServerClusterType && !newsItems.Any(f => f.Guid == n.Guid))
                .ToList();
            _newsRepository.Remove(oldItems);
        }

        /// <summary>
        /// Stores the fresh items not kept yet; a kept item stays as it is, with its read mark and
        /// content.
        /// </summary>
        public void InsertNew(List<NewsItem> newsItems)
        {
            // Stored Guids are copied into a list once, so the filter below does not query the
            // repository again for each fresh item.
            var storedGuids = _newsRepository
                .Where(n => n.ClusterType == _dataServerClusterType)
                .Select(n => n.Guid)
                .ToList();
            _newsRepository.SaveRange(newsItems.Where(n => !storedGuids.Contains(n.Guid)).ToList());
        }
    }
}
