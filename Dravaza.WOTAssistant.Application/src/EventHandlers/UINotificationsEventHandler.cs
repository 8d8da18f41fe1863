/*
 * Turns failure and sharing messages from the event aggregator into message boxes, and shows
 * server-supplied notices one at a time. UINotificationsEventHandler picks a localized text for
 * each message type; failure messages that are null or whose Mode is Silent show nothing. For
 * service failures, HandleApplicationServiceFailure first lets TryHandleException search the error
 * and its inner exceptions for a known case, and the handler's own text is shown only when none
 * was found. UINotifyMessagesEventHandler shows each notice in an asynchronous box; after the user
 * answers, it publishes NotifyServiceIsBusyMessage and, for Next or a dismissal,
 * ContinueShowingNotifyMessages on the aggregator it was given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Xna.Framework.GamerServices;
using Tequila.Phone.Sharing;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.Services;
using Dravaza.WOTAssistant.Core.Diagnostics;
using Dravaza.WOTAssistant.Core.Messaging;
using Dravaza.WOTAssistant.Localization;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;

namespace Dravaza.WOTAssistant.Application.EventHandlers
{
    /// <summary>
    /// Each Handle overload receives one message type. The failure handlers first check Silent
    /// mode, then pass a title and text to ShowMessageBox, which comes from the UIEventHandler
    /// base.
    /// </summary>
    public class UINotificationsEventHandler : UIEventHandler,
                    IHandle<NetworkRelatedFailureMessage>,
                    IHandle<AuthenticationFailedMessage>,
                    IHandle<LoadUserPublicInfoFailedMessage>,
                    IHandle<LoadUserPrivateAccountInfoFailedMessage>,
                    IHandle<SearchUsersFailureMessage>,
                    IHandle<UnhandledExceptionMessage>,
                    IHandle<ImageSharingServiceFailureMessage>,
                    IHandle<SocialNetworkPostFailureMessage>,
                    IHandle<SocialNetworkPostSuccessMessage>,
                    IHandle<SearchInputValidationMessage>,
                    IHandle<LoadNewsFailureMessage>
    {
        /// <summary>
        /// The private info, public info and news handlers use the same pattern. The generic search
        /// text appears only when HandleApplicationServiceFailure returns false, that is, for a
        /// non-silent message whose error is null or holds no recognized exception.
        /// </summary>
        public void Handle(SearchUsersFailureMessage message)
        {
            if (!HandleApplicationServiceFailure(message))
                ShowMessageBox(ApplicationNotificationResources.GenericError, ApplicationNotificationResources.FailedToLoadSearchResultsError);
        }

        public void Handle(NetworkRelatedFailureMessage message)
        {
            // No exception is inspected here, so any non-silent message gets the network
            // connection text.
            if (IsValidForUINotification(message))
                ShowMessageBox(ApplicationNotificationResources.GenericError,
                    ApplicationNotificationResources.NetworkConnectionProblemError);
        }

        public void Handle(LoadUserPrivateAccountInfoFailedMessage message)
        {
            if (!HandleApplicationServiceFailure(message))
                ShowMessageBox(ApplicationNotificationResources.GenericError, ApplicationNotificationResources.LoadUserPrivateAccountInfoFailedError);
        }

        /// <summary>
        /// A recognized error anywhere in the chain wins; otherwise only the outermost error is
        /// checked for the connectivity type. Example: a ServiceException with ErrorType
        /// NetworkConnectivityIssue matches no case in TryHandleException, so with a null inner
        /// exception false comes back and the connectivity text is shown here. Any other
        /// unrecognized error gets the authorization text.
        /// </summary>
        public void Handle(AuthenticationFailedMessage message)
        {
            if (HandleApplicationServiceFailure(message))
                return;

            if (message.Error is ServiceException && (((ServiceException)message.Error)).ErrorType == ServiceErrorType.NetworkConnectivityIssue)
                ShowMessageBox(ApplicationNotificationResources.GenericError, ApplicationNotificationResources.NetworkConnectivityIssueError);
            else
                ShowMessageBox(ApplicationNotificationResources.GenericError, ApplicationNotificationResources.AuthorizationFailedError);
        }

        public void Handle(LoadUserPublicInfoFailedMessage message)
        {
            if (!HandleApplicationServiceFailure(message))
                ShowMessageBox(ApplicationNotificationResources.GenericError, ApplicationNotificationResources.LoadUserPublicInfoFailedError);       
        }

        /// <summary>
        /// Handled is set from whether TryHandleException showed a box, leaving that result on the
        /// message object for whoever published it. A silent or null message returns early and
        /// leaves Handled unchanged.
        /// </summary>
        public void Handle(UnhandledExceptionMessage message)
        {
            if (!IsValidForUINotification(message))
            {
                return;
            }

            message.Handled = TryHandleException(message.Error);            
        }

        public void Handle(LoadNewsFailureMessage message)
        {
            if (!HandleApplicationServiceFailure(message))
                ShowMessageBox(ApplicationNotificationResources.GenericError, ApplicationNotificationResources.LoadNewsError);
        }

        public void Handle(ImageSharingServiceFailureMessage message)
        {
            if (!IsValidForUINotification(message))
                return;

            string error;
            // Undefined and any unlisted failure type share the unexpected-error text.
            switch (message.FailureType)
            {
                case ImageSharingServiceFailureType.InvalidCredentials:
                    error = ApplicationNotificationResources.ImageSharingServiceInvalidCredentialsError;
                    break;
                case ImageSharingServiceFailureType.ServerError:
                    error = ApplicationNotificationResources.ImageSharingServiceError;
                    break;
                case ImageSharingServiceFailureType.Undefined:
                    error = ApplicationNotificationResources.ImageSharingServiceUnexpectedError;
                    break;
                default:
                    error = ApplicationNotificationResources.ImageSharingServiceUnexpectedError;
                    break;

            }
            ShowMessageBox(ApplicationNotificationResources.GenericError, error);
        }

        /// <summary>
        /// Only a null message is skipped, and no Mode is checked. Facebook and Twitter each have
        /// their own success text, shown with an empty title as an Info notification; any other
        /// network throws ArgumentOutOfRangeException.
        /// </summary>
        public void Handle(SocialNetworkPostSuccessMessage message)
        {
            if (message == null)
                return;

            string notificationText;
            switch (message.SocialNetwork)
            {
                case SocialNetworkType.Facebook:
                    notificationText = ApplicationNotificationResources.FacebookSharingSuccess;
                    break;
                case SocialNetworkType.Twitter:
                    notificationText = ApplicationNotificationResources.TwitterSharingSuccess;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            ShowMessageBox(String.Empty, notificationText, NotificationType.Info);
        }

        public void Handle(SocialNetworkPostFailureMessage message)
        {
            if (!IsValidForUINotification(message))
            {
                return;
            }

            // This starts as the unexpected-error text and is replaced only by a matching case
            // below, so every unmatched combination of network and failure falls back to it.
            string notificationText = ApplicationNotificationResources.SocialNetworkPostFailureUnexpectedError;
            switch (message.SocialNetwork)
            {
                case SocialNetworkType.Facebook:
                    switch (message.FailureMessage)
                    {
                        case SocialNetworkPostFailureMessageType.LoginFailed:
                            notificationText = ApplicationNotificationResources.FailedToLoginOnFacebookError;
                            break;
                        case SocialNetworkPostFailureMessageType.NoImageToShare:
                            notificationText = ApplicationNotificationResources.NoImageToShareFoundError;
                            break;
                        case SocialNetworkPostFailureMessageType.PostFailed:
                            notificationText = ApplicationNotificationResources.FailedToPostError;
                            break;
                        default:
                            break;
                    }
                    break;
                // No Twitter case changes the text, so every Twitter failure shows the
                // unexpected-error text.
                case SocialNetworkType.Twitter:
                    switch (message.FailureMessage)
                    {
                        case SocialNetworkPostFailureMessageType.NoImageToShare:
                            break;
                        case SocialNetworkPostFailureMessageType.LoginFailed:
                            break;
                        case SocialNetworkPostFailureMessageType.PostFailed:
                            break;
                        default:
                            break;
                    }
                    break;
                // NotSupportedSharing, InitFailed and FailedToOpenRequiredPage are checked only
                // here, for networks other than Facebook and Twitter. The same values coming from
                // Facebook keep the unexpected-error text.
                default:
                    switch (message.FailureMessage)
                    {
                        case SocialNetworkPostFailureMessageType.NotSupportedSharing:
                            notificationText = ApplicationNotificationResources.NotSupportedSharingError;
                            break;
                        case SocialNetworkPostFailureMessageType.InitFailed:
                            notificationText = ApplicationNotificationResources.FailedToPostError;
                            break;
                        case SocialNetworkPostFailureMessageType.FailedToOpenRequiredPage:
                            notificationText = ApplicationNotificationResources.FailedToOpenRequiredPageError;
                            break;
                        default:
                            break;
                    }
                    break;
            }
            ShowMessageBox(ApplicationNotificationResources.GenericError, notificationText);
        }

        public void Handle(SearchInputValidationMessage message)
        {
            if (!IsValidForUINotification(message))
            {
                return;
            }

            ShowMessageBox(ApplicationNotificationResources.GenericError, ApplicationNotificationResources.InvalidSearchInput);
        }

        /// <summary>
        /// Searches the exception, then each inner exception in turn. It shows a box for the first
        /// one it recognizes and returns true, and returns false when the chain ends at null
        /// without a match. A ServiceException whose ErrorType has no case here leaves message null
        /// and falls through to its inner exception, as does any exception of another type.
        /// </summary>
        bool TryHandleException(Exception ex)
        {
            if (ex == null)
                return false;

            if (ex is ServiceException)
            {
                var serviceException = ex as ServiceException;
                string message = null;
                switch (serviceException.ErrorType)
                {
                    // Both data server error types share one text.
                    case ServiceErrorType.DataServerError:
                    case ServiceErrorType.UnexpectedDataServerError:
                        message = ApplicationNotificationResources.ServiceErrorDataServerError;
                        break;
                    case ServiceErrorType.ApplicationProxyError:
                        message = ApplicationNotificationResources.ServiceErrorApplicationProxyError;
                        break;
                    case ServiceErrorType.UserPermissionDenied:
                        message = ApplicationNotificationResources.ServiceErrorUserPermissionDenied;
                        break;
                    case ServiceErrorType.UserLoginError:
                        message = ApplicationNotificationResources.ServiceErrorUserLoginError;
                        break;
                    case ServiceErrorType.UserNotFound:
                        message = ApplicationNotificationResources.ServiceErrorUserNotFound;
                        break;
                    case ServiceErrorType.UserProfileClosed:
                        message = ApplicationNotificationResources.ServiceErrorUserProfileClosed;
                        break;
                    case ServiceErrorType.ToManyRetries:
                        message = ApplicationNotificationResources.ToManyRetriesWhileAuthenticateError;
                        break;
                }
                // This check is needed because error types without a case leave message null.
                if (!string.IsNullOrEmpty(message))
                {
                    ShowMessageBox(ApplicationNotificationResources.GenericError, message);
                    return true;
                }
            }
            else if (ex is NetworkNotAvailableException)
            {
                ShowMessageBox(ApplicationNotificationResources.GenericError,
                    ApplicationNotificationResources.NetworkNotAvailableError);
                return true;
            }

            return TryHandleException(ex.InnerException);
        }    

        /// <summary>
        /// True only for a non-null message whose Mode is not Silent.
        /// </summary>
        static bool IsValidForUINotification(FailureMessage message)
        {
            return message != null && message.Mode != FailureMessageMode.Silent;
        }

        /// <summary>
        /// Returns true when the caller must show nothing more: a null or silent message, or an
        /// error that TryHandleException already reported. Returns false for a non-silent message
        /// with no error or an unrecognized one, which leads the caller to show its own text.
        /// </summary>
        bool HandleApplicationServiceFailure(ApplicationServiceFailureMessage message)
        {
            if (message == null)
                return true;

            if (message.Mode == FailureMessageMode.Silent)
                return true;

            var ex = message.Error;
            return ex != null && TryHandleException(ex);
        }
    }
    
    /// <summary>
    /// Shows each notice in an XNA Guide message box and reports the user's choice through the
    /// injected event aggregator.
    /// </summary>
    public class UINotifyMessagesEventHandler :
        IHandle<GetNotifyMessageCompletedMessage>
    {
        private readonly IEventAggregator _eventAggregator;

        public UINotifyMessagesEventHandler(IEventAggregator eventAggregator)
        {
            if (eventAggregator == null)
                throw new ArgumentNullException("eventAggregator");

            _eventAggregator = eventAggregator;
        }

        public void Handle(GetNotifyMessageCompletedMessage message)
        {
            string actionButtonUri = message.NotifyMessage.ActionButtonUri;
            string actionButtonTitle = message.NotifyMessage.ActionButtonTitle;
            string title = message.NotifyMessage.Title;
            string notifyMessage = message.NotifyMessage.Message;

            // The action button is offered only when both its address and its title are non-empty;
            // otherwise the single-button box below is used.
            if (!string.IsNullOrEmpty(actionButtonUri) && !string.IsNullOrEmpty(actionButtonTitle))
            {
                // Buttons are indexed in array order, so 0 is the action button and 1 is Next, and
                // the 0 argument gives the action button the focus. EndShowMessageBox returns null
                // when the box is dismissed without a choice, for example with the Back key.
                Guide.BeginShowMessageBox(title, notifyMessage, new[] {actionButtonTitle, "Next"}, 0,
                                          MessageBoxIcon.None,
                                          asyncResult =>
                                              {
                                                  int? returnedResult = Guide.EndShowMessageBox(asyncResult);

                                                  // Choosing the action button publishes only the busy
                                                  // message and opens the address in the browser;
                                                  // ContinueShowingNotifyMessages is not published on
                                                  // this path.
                                                  if (returnedResult == 0)
                                                  {
                                                      {
                                                          _eventAggregator.Publish(new NotifyServiceIsBusyMessage());

                                                          try
                                                          {
                                                              // UriKind.Absolute makes a relative or malformed
                                                              // address throw UriFormatException, which the empty
                                                              // catch absorbs, so the browser does not open.
                                                              var uriResult =
                                                                  new Uri(actionButtonUri, UriKind.Absolute);
                                                              var webBrowserTask = new Microsoft.Phone.Tasks.WebBrowserTask
                                                                                       {
                                                                                           Uri = uriResult
                                                                                       };
                                                              webBrowserTask.Show();
                                                          }
                                                          catch (UriFormatException)
                                                          {
                                                          }
                                                      }
                                                  }
                                                  else if (returnedResult == 1 || returnedResult == null)
                                                  {
                                                      // Next and a dismissal both lead here: the busy
                                                      // message first, then the request to continue.
                                                      _eventAggregator.Publish(new NotifyServiceIsBusyMessage());
                                                      _eventAggregator.Publish(
                                                          new ContinueShowingNotifyMessages());
                                                  }
                                                  else return;
                                              },
                                          null);
                return;
            }

            Guide.BeginShowMessageBox(title, notifyMessage, new[] {"Next"}, 0, MessageBoxIcon.None,
                                      asyncResult =>
                                          {
                                              int? returnedResult = Guide.EndShowMessageBox(asyncResult);

                                              // With only Next offered, index 0 is Next, so
                                              // choosing it or dismissing the box both publish the
                                              // busy and continue messages.
                                              if (returnedResult == 0 || returnedResult == null)
                                              {
                                                  _eventAggregator.Publish(new NotifyServiceIsBusyMessage());
                                                  _eventAggregator.Publish(new ContinueShowingNotifyMessages());
                                              }
                                              else return;
                                          },
                                      null);
        }
    }
}
