/*
 * Lets a view model be given a Caliburn.Micro event aggregator for publishing and subscribing.
 */
using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface IPublisherSubscriber
    {
        IEventAggregator Event { get; set; }
    }
}
