/*
 * Base for services that turn the data server's asynchronous completion events into their own
 * events. A derived service gets an observable from CreateObservableFromEvent and passes each
 * event's arguments to ProcessResponse with three callbacks. Those callbacks raise its handlers
 * through the OnServiceOperation helpers. Server error codes become ServiceErrorType values in
 * ProcessResponse, while any other exception is converted only when a failure helper raises it.
 */
using System;
using System.Net;
using Microsoft.Phone.Reactive;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;

namespace Dravaza.WOTAssistant.Application.Services.Impl
{
    /// <summary>
    /// Common part of the services: observes the data server's completed events, routes each
    /// response to success, cancel or failure, and raises the service's own events. Every failure
    /// reaches the listeners as a ServiceException.
    /// </summary>
    public abstract class ServiceBase : IDisposable
    {
        /// <summary>
        /// The event is attached by name when the observable is subscribed and detached when the
        /// subscription is disposed.
        /// </summary>
        protected IObservable<IEvent<AsyncOperationCompletedEventArgs<TRequest, TResponse>>> CreateObservableFromEvent<TRequest, TResponse>(object target, string eventName)
            where TRequest : OperationRequest
            where TResponse : OperationResponse
        {
            // The event is looked up by name through reflection, so a misspelt or wrongly typed
            // eventName fails at run time, not at compile time.
            return Observable.FromEvent<AsyncOperationCompletedEventArgs<TRequest, TResponse>>(target, eventName);
        }

        /// <summary>
        /// Cancellation is tested before success, because a cancelled response also counts as
        /// successful. An error status from the server goes to onFailure with its error type.
        /// </summary>
        protected void ProcessResponse<TRequest, TResponse>(
            AsyncOperationCompletedEventArgs<TRequest, TResponse> e,
            Action<TRequest, TResponse> onSuccess,
            Action<TRequest, TResponse> onCancelled,
            Action<TRequest, TResponse, Exception> onFailure)
            where TRequest : OperationRequest
            where TResponse : OperationResponse
        {
            // An exception in the arguments wins over every other state, even a cancelled flag,
            // and is handed on unchanged.
            if (e.Error != null)
            {
                onFailure(e.Request, e.Response, e.Error);
            }
            else if (e.Cancelled || (e.Response != null && e.Response.Status == StatusType.Cancelled))
            {
                onCancelled(e.Request, e.Response);
            }
            else if (e.Response == null)
            {
                onFailure(e.Request, null, new ServiceException(ServiceErrorType.UnexpectedDataServerError));
            }
            else if (e.Response.Success)
            {
                onSuccess(e.Request, e.Response);
            }
            else
            {
                // Example: ErrorType.LoginError becomes a ServiceException coded UserLoginError,
                // which ToServiceException later passes through unchanged.
                onFailure(e.Request, e.Response, new ServiceException(ToServiceErrorType(e.Response.Error)));
            }
        }

        /// <summary>
        /// A null handler means no subscribers, and nothing happens. Because the handler arrives as
        /// a parameter, the null test and the call use the same delegate.
        /// </summary>
        protected void OnServiceOperationSuccess<T>(EventHandler<EventArgs<T>> handler, T data)
        {
            if (handler != null)
            {
                handler(this, new EventArgs<T> { Data = data });
            }
        }

        protected void OnServiceOperationCanceled<T>(EventHandler<EventArgs<T>> handler, T data)
        {
            if (handler != null)
            {
                handler(this, new EventArgs<T> { Data = data });
            }
        }

        /// <summary>
        /// Every error, including null, reaches listeners as a ServiceException.
        /// </summary>
        protected void OnServiceOperationFailed(EventHandler<ServiceErrorEventArgs> handler, Exception error)
        {
            if (handler != null)
            {
                handler(this, new ServiceErrorEventArgs(ToServiceException(error)));
            }
        }

        /// <summary>
        /// When error is left at null, listeners get a ServiceException built with the
        /// parameterless constructor.
        /// </summary>
        protected void OnServiceOperationFailed<T>(EventHandler<ServiceErrorEventArgs<T>> handler, T data, Exception error = null)
        {
            if (handler != null)
            {
                handler(this, new ServiceErrorEventArgs<T>(ToServiceException(error)) { Data = data });
            }
        }

        /// <summary>
        /// A failed connection anywhere in the chain is a network issue; the original exception
        /// stays as the inner one.
        /// </summary>
        private static ServiceException ToServiceException(Exception error)
        {
            // Coded exceptions, such as those built in ProcessResponse, keep their error type.
            if (error is ServiceException)
            {
                return (ServiceException)error;
            }

            if (error == null)
            {
                return new ServiceException();
            }

            // Example: a WebException wrapped inside another exception still gives
            // NetworkConnectivityIssue, and the outer exception, not the WebException, is kept as
            // the inner one.
            for (var inner = error; inner != null; inner = inner.InnerException)
            {
                if (inner is WebException)
                {
                    return new ServiceException(ServiceErrorType.NetworkConnectivityIssue, error);
                }
            }

            return new ServiceException(error);
        }

        private static ServiceErrorType ToServiceErrorType(ErrorType errorType)
        {
            // Five user errors map one to one. Three server-side errors become DataServerError,
            // the four Invalid errors become ApplicationProxyError, and any value not listed
            // becomes UnexpectedDataServerError.
            switch (errorType)
            {
                case ErrorType.PermissionDenied:
                    return ServiceErrorType.UserPermissionDenied;
                case ErrorType.LoginError:
                    return ServiceErrorType.UserLoginError;
                case ErrorType.UserNotFound:
                    return ServiceErrorType.UserNotFound;
                case ErrorType.UserProfileClosed:
                    return ServiceErrorType.UserProfileClosed;
                case ErrorType.ToManyRetries:
                    return ServiceErrorType.ToManyRetries;
                case ErrorType.UnknownError:
                case ErrorType.InternalError:
                case ErrorType.WoTInteractionError:
                    return ServiceErrorType.DataServerError;
                case ErrorType.InvalidDevicePlatform:
                case ErrorType.InvalidApplication:
                case ErrorType.InvalidServer:
                case ErrorType.InvalidRequest:
                    return ServiceErrorType.ApplicationProxyError;
                default:
                    return ServiceErrorType.UnexpectedDataServerError;
            }
        }

        /// <summary>
        /// Dispose(true) lets derived classes release what they hold. SuppressFinalize stops any
        /// finalizer a subclass declares from running afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
