/*
 * Tracks whether the client preferences have changed since the last flush. When the model raises
 * its update event, the handler caches the model's current package and raises DeltaChanged. Flush
 * hands that cached package out once and clears it, so a second Flush with no update in between
 * returns null. Revert re-marks the model's current package as pending so the next Flush sends it
 * again. Dispose only detaches the handler.
 */
using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ClientPreferences
{
    internal sealed class ClientPreferencesDelta
        : IClientPreferencesDelta
    {
        public ClientPreferencesDelta(IClientPreferencesModel clientPreferencesModel)
        {
            AssertionHelper.NotNull(clientPreferencesModel, "clientPreferencesModel");

            // A null package means nothing is pending, and Flush returns null in that state.
            clientPreferencesPackage = null;

            this.clientPreferencesModel = clientPreferencesModel;

            this.clientPreferencesModel.ClientPreferencesUpdated += OnClientPreferencesUpdated;
        }

        public event EventHandler<EventArgs> DeltaChanged;

        public void Dispose()
        {
            clientPreferencesModel.ClientPreferencesUpdated -= OnClientPreferencesUpdated;
        }

        /// <summary>
        /// Read-and-clear: the cached package is returned and the field reset, so each update is
        /// handed out once only.
        /// </summary>
        public IClientPreferencesPackage Flush()
        {
            if (clientPreferencesPackage == null)
            {
                Logger.Verbose(
                    "Returning empty client preferences package from flush operation as a client preferences package is not marked as dirty.");
                return null;
            }

            var flushedClientPreferencesPackage = clientPreferencesPackage;
            Logger.Verbose(
                "Flushing client preferences package '{0}' from flush operation as it is marked as dirty.",
                flushedClientPreferencesPackage);

            // Clearing here is what makes the delta clean again; without it every later Flush
            // would resend the same package.
            clientPreferencesPackage = null;
            return flushedClientPreferencesPackage;
        }

        public void Revert()
        {
            Logger.Verbose(
                "Reverting entire delta of client preferences package with current client preferences package '{0}'.",
                clientPreferencesModel.ClientPreferencesPackage?.ToString() ?? "<none>");

            // If the model has no package yet, this sets the field to null, which leaves the delta
            // clean rather than dirty.
            clientPreferencesPackage = clientPreferencesModel.ClientPreferencesPackage;
        }

        private void OnClientPreferencesUpdated(object sender, EventArgs eventArgs)
        {
            Logger.Verbose(
                "Handling notification of client preferences update by marking delta as dirty with preferences package '{0}'.",
            clientPreferencesModel.ClientPreferencesPackage);

            // The latest package replaces any one not yet flushed, so several updates before a
            // Flush collapse into one.
            clientPreferencesPackage = clientPreferencesModel.ClientPreferencesPackage;
            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        private readonly IClientPreferencesModel clientPreferencesModel;
        private IClientPreferencesPackage clientPreferencesPackage;
    }
}
