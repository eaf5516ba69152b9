using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences
{
    /// <summary>
    /// Represents the delta between a model and its stored value in this class.
    /// </summary>
    internal interface INotificationPreferencesDelta : IDisposable
    {
        /// <summary>
        /// Carries no reason metadata; the consumer must call Flush to learn what changed.
        /// </summary>
        event EventHandler<EventArgs> DeltaChanged;

        /// <summary>
        /// <para>
        /// Get a list of the updates that need to be applied and store the current snapshot of the model, so that only changes
        /// since the last call to this method will be returned again if Flush is called.
        /// </para>
        /// <para>
        /// If no changes have occurred since the last time this method was called, an empty list will be returned.
        /// </para>
        /// </summary>
        /// <returns>
        /// The updates that need to be applied.
        /// </returns>
        IEnumerable<INotificationPreferencesUpdate> Flush();

        /// <summary>
        /// Revert back to the last state that was stored.
        /// This method should always be called at the end of processing a command.
        /// </summary>
        void Revert();

        /// <summary>
        /// Revert to the state defined in <paramref name="notificationUpdates"/>.
        /// </summary>
        /// <param name="notificationUpdates">
        /// The updates that will be used to revert back to.
        /// </param>
        void Revert(IEnumerable<INotificationPreferencesUpdate> notificationUpdates);
    }
}
