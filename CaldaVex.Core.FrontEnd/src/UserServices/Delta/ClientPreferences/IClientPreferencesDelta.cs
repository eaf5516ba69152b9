using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ClientPreferences
{
    /// <summary>
    /// Tracks client preference changes. Flush reports only preferences that differ from their
    /// defaults, and Revert returns to the state at the last flush.
    /// </summary>
    internal interface IClientPreferencesDelta : IDisposable
    {
        /// <summary>
        /// Carries no reason metadata; subscribers learn only that something changed.
        /// </summary>
        event EventHandler<EventArgs> DeltaChanged;

        /// <summary>
        /// Get the client preferences that differ from the default values.
        /// </summary>
        /// <returns>
        /// An instance of <see cref="IClientPreferencesPackage"/>.
        /// </returns>
        IClientPreferencesPackage Flush();

        /// <summary>
        /// Revert to the state upon the last flush.
        /// </summary>
        void Revert();
    }
}
