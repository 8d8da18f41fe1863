/*
 * Exposes flags for whether data is loading now or already loaded.
 */
using System;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface IDataLoadingProvider
    {
        Boolean IsLoadingData { get; }
        Boolean IsDataLoaded { get; }
    }
}
