/*
 * Turns the data server's asynchronous news calls into service events. The constructor subscribes
 * to the server's two completion events through observables built by the base class. The Begin
 * methods only start requests. Each completion then goes through ProcessResponse, which raises
 * either the matching Completed event or the matching Failed event. The subscriptions stay active
 * until Dispose releases them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Phone.Reactive;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Rss;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;

namespace Dravaza.WOTAssistant.Application.Services.Impl
{
	public class NewsService : ServiceBase, INewsService
	{
		#region Private members
		private readonly ILogger _logger;

		private readonly IDataServer _dataServer;

		/// <summary>
		/// Kept so Dispose can detach from the data server; nulling after disposal makes a second
		/// Dispose skip it.
		/// </summary>
		private IDisposable _newsSubscription;

		private IDisposable _newsContentSubscription;
		#endregion

		#region INewsService Members
		/// <summary>
		/// Only dataServer is required; a null factory falls back to DefaultLoggerFactory. The
		/// event name strings must match the data server's completion events.
		/// </summary>
		public NewsService(ILoggerFactory factory, IDataServer dataServer)
		{
			if (dataServer == null)
			{
				throw new ArgumentNullException("dataServer");
			}

			ILoggerFactory loggerfactory = factory;

			if (factory == null)
				loggerfactory = new DefaultLoggerFactory();

			_logger = loggerfactory.Get(GetType());

			_dataServer = dataServer;

			IObservable<IEvent<AsyncOperationCompletedEventArgs<OperationRequest, OperationResponse<IEnumerable<NewsItem>>>>> newsObservable
				= CreateObservableFromEvent<OperationRequest, OperationResponse<IEnumerable<NewsItem>>>(_dataServer, "LoadingNewsCompleted");

			// Errors from the observable itself are reported through LoadNewsFailed; the
			// completion callback does nothing.
			_newsSubscription = newsObservable.Subscribe(data =>
			{
				ProcessLoadNewsResponse(data.EventArgs);

			}, ex => OnServiceOperationFailed(LoadNewsFailed, ex), () =>
			{

			});

			IObservable<IEvent<AsyncOperationCompletedEventArgs<NewsItemRequest, OperationResponse<NewsItem>>>> newsItemsObservable
				= CreateObservableFromEvent<NewsItemRequest, OperationResponse<NewsItem>>(_dataServer, "LoadingNewsItemContentCompleted");

			_newsContentSubscription = newsItemsObservable.Subscribe(data =>
			{
				ProcessLoadNewsItemContentResponse(data.EventArgs);

			}, ex => OnServiceOperationFailed(LoadNewsItemContentFailed, ex), () =>
			{

			});
		}

        /// <summary>
        /// Returns as soon as the request starts; the result arrives later through the
        /// LoadingNewsCompleted subscription. DataServerInteractivityException is logged and
        /// rethrown wrapped in ServiceException, while other exception types pass through
        /// unwrapped.
        /// </summary>
        public void BeginLoadNews(DataServerClusterType clusterType)
		{
			try
			{
				_dataServer.LoadNewsAsync(new OperationRequest(clusterType));
			}
			catch (DataServerInteractivityException ex)
			{
				_logger.Write(Level.Error, ex);

				// error log
				throw new ServiceException(ex);
			}
		}

		public void BeginLoadNewsItemContent(NewsItem item, DataServerClusterType cluster)
		{
			try
			{
				// item must not be null; its Guid and Link identify the content to load.
				_dataServer.LoadNewsItemContentAsync(new NewsItemRequest(cluster) { Guid = item.Guid, Url = item.Link });
			}
			catch (DataServerInteractivityException ex)
			{
				_logger.Write(Level.Error, ex);

				// error log
				throw new ServiceException(ex);
			}
		}

		public event EventHandler<EventArgs<IEnumerable<NewsItem>>> LoadNewsCompleted;

		public event EventHandler<ServiceErrorEventArgs> LoadNewsFailed;

		public event EventHandler<EventArgs<NewsItem>> LoadNewsItemContentCompleted;

		public event EventHandler<ServiceErrorEventArgs> LoadNewsItemContentFailed;
		#endregion

		#region Private methods
		/// <summary>
		/// The second callback raises LoadNewsCompleted with an empty sequence rather than null, so
		/// subscribers always get a list. Any exception thrown here, including from subscriber
		/// handlers, is logged and reported as LoadNewsFailed.
		/// </summary>
		private void ProcessLoadNewsResponse(AsyncOperationCompletedEventArgs<OperationRequest, OperationResponse<IEnumerable<NewsItem>>> eventArgs)
		{
			try
			{
                ProcessResponse(eventArgs, 
					(request, response) =>
					{
                        OnServiceOperationSuccess(LoadNewsCompleted, response.Data);
					},
					(request, response) =>
					{
                        OnServiceOperationSuccess(LoadNewsCompleted, Enumerable.Empty<NewsItem>());
					},
					(request, response, error) =>
					{
						OnServiceOperationFailed(LoadNewsFailed, error);
					}
				);
			}
			catch (Exception ex)
			{
				_logger.Write(Level.Error, ex);

				OnServiceOperationFailed(LoadNewsFailed, ex);
			}
		}

		private void ProcessLoadNewsItemContentResponse(AsyncOperationCompletedEventArgs<NewsItemRequest, OperationResponse<NewsItem>> eventArgs)
		{
			try
			{
				ProcessResponse(eventArgs,
					(request, response) =>
					{
						OnServiceOperationSuccess(LoadNewsItemContentCompleted, response.Data);
					},
					(request, response) =>
					{
						// Unlike the news list, the empty case here passes a null item, so
						// subscribers must check for null.
						OnServiceOperationSuccess(LoadNewsItemContentCompleted, (NewsItem)null);
					},
					(request, response, error) =>
					{
						OnServiceOperationFailed(LoadNewsItemContentFailed, error);
					}
				);
			}
			catch (Exception ex)
			{
				_logger.Write(Level.Error, ex);

				OnServiceOperationFailed(LoadNewsItemContentFailed, ex);
			}
		}
		#endregion
		#region Overrides
		/// <summary>
		/// Releases both event subscriptions before the base class disposes, so no further
		/// completions reach this instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_newsSubscription != null)
				{
					_newsSubscription.Dispose();

					_newsSubscription = null;
				}

				if (_newsContentSubscription != null)
				{
					_newsContentSubscription.Dispose();

					_newsContentSubscription = null;
				}
			}

			base.Dispose(disposing);
		}
		#endregion
	}
}
