namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Interface for discovery listener.
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Called when an endpoint is found.
        /// </summary>
        /// <param name="discoveredEndpoint">Discovered endpoint.</param>

        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Called when endpoint is lost.
        /// </summary>
        /// <param name="lostEndpointId">Lost endpoint.</param>
        void OnEndpointLost(string lostEndpointId);
    }

    /// <summary>
    /// Interface for message listeners.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Raises the message received event.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// <param name="data">Data.</param>
        /// <param name="isReliableMessage">If set to <c>true</c> is reliable message.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Raises the remote endpoint disconnected event.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    /// <summary>
    /// Initialization status.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// The status is ok.
        /// </summary>
        Success = 0,

        /// <summary>
        /// New version is available for download
        /// </summary>
        VersionUpdateRequired = 1,

        /// <summary>
        /// Initialization failed due to internal error
        /// </summary>
        InternalError = 2
    }
}
