namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface defining the Game Services Events API. They can be accessed
    /// through PlayGamesPlatform.Instance.Events.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Asynchronously retrieves the events visible to the current player.
        /// </summary>
        /// <param name="source">Whether to load events from the cache or from
        /// the network. The recommended default setting is ReadCacheOrNetwork.</param>
        /// <param name="callback">Callback that returns the response code together
        /// with the list of events.</param>
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Retrieves the event metadata of the event with the given ID.
        /// </summary>
        /// <param name="source">Whether to load events from the cache or from
        /// the network. The recommended default setting is ReadCacheOrNetwork.</param>
        /// <param name="eventId">The Event identifier.</param>
        /// <param name="callback">Callback that returns the response code together
        /// with the event data.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Submits an event increment to the server.
        /// </summary>
        /// <param name="eventId">The Event identifier.</param>
        /// <param name="stepsToIncrement">Amount to increment the event.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }

    /// <summary>
    /// Possible states for an event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Event is hidden. Hidden events will typically be withheld from end users.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Event is revealed.
        /// </summary>
        Revealed = 2
    }
}
