/*
 * Builds a user services session from device, push and connection details, session ids, supported
 * features and server URLs.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Connection;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    public interface IUserServicesSessionFactory
    {
        /// <summary>
        /// sessionId and fileDownloadSessionId sit side by side, as do the two external URL
        /// strings, so swapped arguments still compile.
        /// </summary>
        IUserServicesSession CreateSession(IDeviceIdentifier deviceIdentifier, IPushTokenPolicy pushTokenPolicy, IDevicePushToken devicePushToken, IPushConnectionFactory pushConnectionFactory, string sessionId, string fileDownloadSessionId, DateTimeOffset createdTime, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, string fileTransferServerExternalUrl, string fileDownloadServerExternalUrl);
    }
}
