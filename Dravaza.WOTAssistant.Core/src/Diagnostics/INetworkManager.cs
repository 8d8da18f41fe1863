namespace Dravaza.WOTAssistant.Core.Diagnostics
{
    /// <summary>
    /// Tells whether the phone can reach the network.
    /// </summary>
    public interface INetworkManager
    {
        /// <summary>
        /// Throws NetworkNotAvailableException when there is no connection and raiseException is set.
        /// </summary>
        void ValidateNetworkState(bool raiseException = true);

        bool IsNetworkConnected { get; }
    }
}
