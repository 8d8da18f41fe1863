/*
 * Base for facades that register with a Caliburn.Micro event aggregator when constructed, publish
 * failure messages through it, and unsubscribe when disposed.
 */
using System;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.Messages;

namespace Dravaza.WOTAssistant.Application.Facades.Impl
{
  public abstract class FacadeBase : IDisposable
  {
    protected FacadeBase(IEventAggregator eventAggregator)
    {
      if (eventAggregator == null)
      {
        throw new ArgumentNullException("eventAggregator");
      }

      Event = eventAggregator;
      // Each facade stays registered from construction until Dispose unsubscribes it.
      Event.Subscribe(this);
    }

    protected IEventAggregator Event { get; private set; }

    protected void PublishServiceFailureEvent<T>(Exception exception, FailureMessageMode mode = FailureMessageMode.Normal) where T : ApplicationServiceFailureMessage, new()
    {
      // The new() constraint lets the message be built here and filled with the mode and
      // exception.
      Event.Publish(new T { Mode = mode, Error = exception });
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        Event.Unsubscribe(this);
      }
    }
  }
}
