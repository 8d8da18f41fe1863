/*
 * Describes the login screen's bindable state: credentials, a cluster chosen from the supported
 * list and a remember-user option, plus a Login action. It also handles
 * LoadUserPublicInfoCompletedMessage from the event aggregator.
 */
using System;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.Infrastructure;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface ILoginPageViewModel : IHandle<LoadUserPublicInfoCompletedMessage>
    {
        IObservableCollection<DataServerClusterType> SupportedClusters { get; }
        IApplicationConfiguration ApplicationConfiguration { get; }

        Boolean AreUserCredentialsEmpty { get; }

        String UserName { get; set; }
        String UserPassword { get; set; }

        DataServerClusterType CurrentCluster { get; set; }
        Boolean ShouldRememberUser { get; set; }

        void Login();
    }
}
