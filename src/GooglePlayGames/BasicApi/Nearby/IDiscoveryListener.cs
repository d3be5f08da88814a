namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Provides callbacks for being notified when other endpoints become
    /// discoverable.
    /// </summary>
    public interface IDiscoveryListener
    {








        void OnEndpointFound(EndpointDetails discoveredEndpoint);








        /// <summary>
        /// Only the id arrives here, so details kept from OnEndpointFound must be looked up by id.
        /// </summary>
        void OnEndpointLost(string lostEndpointId);
    }
}
