using System;
using System.Collections.Generic;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Google+ Events client.
    ///
    /// <para>Get it via PlayGamesPlatform.Instance.Events.</para>
    ///
    /// <para>
    /// The Google Play Games Events API is part of the Google Play Games service. Events enable
    /// your game to upload a player's activities to a server hosted by Google. The uploaded
    /// activities can be aggregated to create an aggregate count and summary of the event which
    /// can be later viewed on a server maintained by Google. You can also view the count on the
    /// device using the fetch events API.
    /// </para>
    ///
    /// <para>
    /// To create events for your game, go to Play Console, open
    /// the Events section, and create a new event.
    /// </para>
    ///
    /// <para>
    /// An event represents an action that the player takes in your game, such as exploring a
    /// new area, finding a treasure, or defeating an enemy. Event ID names can be up to 100
    /// characters long.
    /// </para>
    /// </summary>
    public interface IEventsClient
    {




        /// <summary>
        /// The callback gets a response status plus the full event list.
        /// </summary>
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);






        /// <summary>
        /// Looks up one event by id. The callback gets the status and that event.
        /// </summary>
        void FetchEvent(DataSource source, String eventId,
            Action<ResponseStatus, IEvent> callback);






        /// <summary>
        /// stepsToIncrement is unsigned, so counts can only grow; negative steps cannot be passed.
        /// </summary>
        void IncrementEvent(String eventId, uint stepsToIncrement);
    }
}
