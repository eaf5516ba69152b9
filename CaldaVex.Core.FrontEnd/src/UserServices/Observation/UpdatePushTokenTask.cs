/*
 * Applies a device's requested push token to a session and keeps the session's stored token and
 * the push response manager's connection in step. A null token, or one the policy rejects,
 * disables push by clearing both; a valid token is converted by the policy and, if it differs from
 * the stored one, is stored and paired with a new connection from the factory. Whenever state
 * changes, the connection held beforehand is disposed only after its replacement, or null, has
 * been installed. Every return from Run yields true.
 */
using CaldaVex.Core.FrontEnd.UserServices.Connection;

using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    internal sealed class UpdatePushTokenTask : ISchedulableTask
    {
        public UpdatePushTokenTask(
            IPushResponseManager responseManager,
            IPushConnectionFactory pushConnectionFactory,
            ISessionModel sessionModel,
            IPushTokenPolicy pushTokenPolicy,
            Protocol.Model.Device.IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(responseManager, "responseManager");
            AssertionHelper.NotNull(pushConnectionFactory, "pushConnectionFactory");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            // The device token is not asserted because null is a legitimate request that means
            // push should be turned off.
            AssertionHelper.NotNull(pushTokenPolicy, "pushTokenPolicy");
            
            this.responseManager = responseManager;
            this.pushConnectionFactory = pushConnectionFactory;
            this.sessionModel = sessionModel;
            this.pushTokenPolicy = pushTokenPolicy;
            this.devicePushToken = devicePushToken;
        }

        public bool Run()
        {
            Logger.Verbose("Processing request to update push token with new value: '{0}'.", devicePushToken == null ? "<none>" : devicePushToken.ToString());

            // Captured before any setter runs, because both disabling and updating overwrite
            // PushConnection; without this the old connection could no longer be reached to
            // dispose it.
            var previousPushConnection = this.responseManager.PushConnection;

            if (this.devicePushToken == null)
            {
                // Push is already off, so nothing is cleared and nothing is disposed.
                if (this.sessionModel.DevicePushToken == null)
                {
                    Logger.Verbose("Abandoning processing request to update push token with new value '{0}' as push connectivity is already disabled.", devicePushToken == null ? "<none>" : devicePushToken.ToString());
                    return true;
                }

                DisablePushConnectivity();
                TryDestroyExistingPushConnection(previousPushConnection);
                
                return true;
            }

            // A rejected token is handled like a null one, except that it is logged as a warning.
            if (!this.pushTokenPolicy.IsValidPushToken(devicePushToken))
            {
                if (this.sessionModel.DevicePushToken == null)
                {
                    Logger.Warn("Received a request to update push token with invalid push token '{0}' in session with ID '{1}'. No action will be taken as push connectivity is already disabled.", devicePushToken, sessionModel.SessionId);
                    return true;
                }

                Logger.Warn("Received a request to update push token with invalid push token '{0}' in session with ID '{1}'. Push connectivity will be disabled.", devicePushToken, this.sessionModel.SessionId);

                DisablePushConnectivity();
                TryDestroyExistingPushConnection(previousPushConnection);

                return true;
            }

            var result = this.pushTokenPolicy.GetPushToken(this.devicePushToken);

            // The comparison uses the policy-converted token, not the raw device token, so a
            // repeated request that converts to the stored token keeps the current connection
            // instead of rebuilding it.
            if (result.Equals(this.sessionModel.DevicePushToken))
            {
                Logger.Verbose("Abandoning processing request to update push token with new value '{0}' as a push connection for the same token is already initialized.", devicePushToken.ToString());
                return true;
            }
            
            // The token is stored before the connection is created from it, and the old connection
            // is disposed only at the end.
            this.sessionModel.DevicePushToken = result;
            this.responseManager.PushConnection = this.pushConnectionFactory.CreatePushConnection(result);

            Logger.Info("Push token has been updated to '{0}' with new push connection '{1}' in session with ID '{2}'.", result, this.responseManager.PushConnection, this.sessionModel.SessionId);

            TryDestroyExistingPushConnection(previousPushConnection);
            
            return true;
        }

        /// <summary>
        /// Null means the session had no connection before this update.
        /// </summary>
        private static void TryDestroyExistingPushConnection(IDisposable pushConnection)
        {
            if (pushConnection == null)
            {
                Logger.Verbose("Skipping destroying previous push connection as final stage of updating push token as no previous connection existed.");
                return;
            }

            Logger.Verbose("Destroying previous push connection '{0}' as final stage of updating push token.", pushConnection);
            pushConnection.Dispose();
        }

        /// <summary>
        /// Clears state only; disposing the connection that was replaced is left to the caller.
        /// </summary>
        private void DisablePushConnectivity()
        {
            this.sessionModel.DevicePushToken = null;
            this.responseManager.PushConnection = null;
            Logger.Info("Push connectivity has been disabled in session with ID '{0}'.", this.sessionModel.SessionId);
        }

        private readonly IPushResponseManager responseManager;
        private readonly IPushConnectionFactory pushConnectionFactory;
        private readonly ISessionModel sessionModel;
        private readonly IPushTokenPolicy pushTokenPolicy;
        private readonly Protocol.Model.Device.IDevicePushToken devicePushToken;
    }
}
