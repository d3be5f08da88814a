namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Interface describing an object which will be invoked when a payload is
    /// received or removed.
    /// </summary>
    public interface IMessageListener
    {















        /// <summary>
        /// Reliable and unreliable messages arrive through this same method, told apart by
        /// isReliableMessage.
        /// </summary>
        void OnMessageReceived(string remoteEndpointId, byte[] data,
            bool isReliableMessage);










        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
