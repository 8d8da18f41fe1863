using Dravaza.WOTAssistant.Core.Diagnostics;

namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    /// <summary>
    /// Network manager implementation for debug purposes
    /// Always assume internet connection is available
    /// </summary>
    public sealed class DebugNetworkManager : INetworkManager
    {
        /// <summary>
        /// IsNetworkConnected is always true, so this never throws.
        /// </summary>
        public void ValidateNetworkState(bool raiseException = true)
        {
            if (raiseException && !IsNetworkConnected)
            {
                throw new NetworkNotAvailableException();
            }
        }

        public bool IsNetworkConnected
        {
            get
            {                
                return true;
            }
        }
        
    }
}
