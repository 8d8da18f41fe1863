/*
 * Exposes a busy flag, its inverse, and an event carrying the new Boolean state when it changes.
 */
using System;
using Tequila.Phone.Reactive.Extensions;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface IBusinessProvider
    {
        event EventHandler<EventArgs<Boolean>> BusinessStateChanged;
        Boolean IsBusy { get; }
        Boolean IsNotBusy { get; }
    }
}
