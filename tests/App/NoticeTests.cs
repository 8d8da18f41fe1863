/*
 * Checks the cluster notices. The first test logs in through scripted steps and walks the message
 * boxes: two notices come in order, and a second login shows none. The second test builds
 * NotifyMessagesService directly, with an event aggregator that records each published notice
 * text. It feeds the service the busy message and the show-all call page after page until no page
 * is left. It then checks that the long notice came as three pages of at most 255 characters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.Infrastructure;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.Services.Impl;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class NoticeTests : PhoneTestsBase
    {
        [Fact]
        public void LoginShowsTheClustersNoticesInOrderAndTheNextLoginNone()
        {
            Start();

            Run("set UserName ivan@example.com", "set UserPassword tiger1", "set CurrentCluster Ru", "tap Login");
            Assert.Equal("Maintenance", Guide.OpenMessageBox.Title);
            Run("answer 0");
            Assert.Equal(new[] { "Read more", "Next" }, Guide.OpenMessageBox.Buttons);
            Assert.Equal("Clan tournament", Guide.OpenMessageBox.Title);
            Run("answer 1");
            Assert.Null(Guide.OpenMessageBox);

            Run("tap NavigateToExit", "tap Login");
            Assert.Null(Guide.OpenMessageBox);
        }

        [Fact]
        public void ALongNoticeComesInPagesOfAtMost255CharactersThatHoldItsWholeText()
        {
            // Removes a value an earlier run may have stored under this key, so every run starts
            // from the same settings.
            IsolatedStorageSettings.ApplicationSettings.Remove("last_message_eu_id");
            var events = new PublishedNotices();
            var session = new ShowNotifyMessageSession();
            var service = new NotifyMessagesService(null, new RemoteDataServerProxy(null, new DebugNetworkManager()), events,
                new IsolatedStorageRepositoryFactory(null), session);

            service.GetNotifyMessages(DataServerClusterType.Eu);
            var pages = new List<string>();
            string page;
            // Waits up to 10 seconds for the first page, since the publication may come after
            // GetNotifyMessages returns.
            Assert.True(events.Pages.TryTake(out page, TimeSpan.FromSeconds(10)));
            // The first page leaves the session once its publication has returned.
            SpinWait.SpinUntil(() => session.NotifyMessages.Count == 2, TimeSpan.FromSeconds(10));
            do
            {
                pages.Add(page);
                service.Handle(new NotifyServiceIsBusyMessage());
                service.ShowAllNotifyMessages(true);
            }
            while (events.Pages.TryTake(out page));

            Assert.Equal(3, pages.Count);
            Assert.All(pages, p => Assert.True(p.Length <= 255, p.Length + " characters"));
            int last = pages.Count - 1;
            // Every page but the first loses 3 characters at its start, and every page but the
            // last loses 3 at its end. With three pages, that is 3 from the first, 6 from the
            // middle and 3 from the last. What remains must add up to 506 characters.
            Assert.Equal(506, pages.Select((p, i) => p.Length - (i > 0 ? 3 : 0) - (i < last ? 3 : 0)).Sum());
        }

        private sealed class PublishedNotices : IEventAggregator
        {
            public readonly BlockingCollection<string> Pages = new BlockingCollection<string>();

            public void Subscribe(object instance)
            {
            }

            public void Unsubscribe(object instance)
            {
            }

            public void Publish(object message)
            {
                // Every published message is cast to GetNotifyMessageCompletedMessage, so any
                // other message type throws InvalidCastException here.
                Pages.Add(((GetNotifyMessageCompletedMessage)message).NotifyMessage.Message);
            }
        }
    }
}
