namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;

    using Protocol.Model.Preferences;

    /// <summary>
    /// An in-memory representation of the user's stored client preferences.
    /// Only one Client Preference per session.
    internal interface IClientPreferencesModel : IPreferencesModel
    {
        /// <summary>
        /// Occurs when the client preferences get updated.
        event EventHandler<EventArgs> ClientPreferencesUpdated;

        /// <summary>
        /// Gets the latest ClientPreferencesPackage.
        IClientPreferencesPackage ClientPreferencesPackage { get; }

        /// <summary>
        /// Set the latest ClientPreferences to the preferences model.
        /// <param name="clientPreferencesPackage">The client preferences package.</param>
        void SetClientPreferencesPackage(IClientPreferencesPackage clientPreferencesPackage);
    }
}
