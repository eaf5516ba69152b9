using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Runtime
{
	/// <summary>
	/// Turns platform startup exceptions into PlatformInitializationException with a classified
	/// reason where one can be recognised.
	/// </summary>
	internal static class PlatformInitializationHelper
	{
		#region Static Fields

		/// <summary>
		/// These markers are matched as substrings of exception messages with Contains, which is
		/// case-sensitive and ordinal. If the underlying message text changes, the failure falls
		/// back to a generic reason.
		/// </summary>
		private const string PrivateKeyInvalidPermissionsExceptionMessage = "CertificateInfoNative::AcquireCredentialsHandle";

		private const string SubjectNameInvalidExceptionMessage = "CertificateInfoNative::FormatNameFromCert";

		private const string ListenPortInUseExceptionMessage = "Failed to listen";

		#endregion


		#region Public Static Methods

		public static async Task<IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint>> CreateAndInitializePlatformAsync<TLocalEndpoint, TGroupChatEndpoint>(AbstractPlatformInitializationSettings platformInitializationSettings, ICollaborationPlatformFactory<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatformFactory)
			where TLocalEndpoint : IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
			where TGroupChatEndpoint : IWrappedGroupChatEndpoint
		{
			// Check arguments
			AssertionHelper.NotNull(platformInitializationSettings, nameof(platformInitializationSettings));
			AssertionHelper.NotNull(collaborationPlatformFactory, nameof(collaborationPlatformFactory));

			// This is the async exception handling catch for errors caused by configuring
			// a platform in invalid ways. All exceptions are wrapped in an invariant error
			// and returned to the caller as they won't be recovered from when retrying.
			//
			// InvalidOperationException is anything that the wrapper code might throw as
			// a result of the object tree being in a invalid state. So again this is an
			// invariant error.
			//
			// WrappedConnectionFailureException is another single type exception which is a
			// catch-all for problems associated with connection management. So both client
			// and server platforms can throw this when their connection pool or server binding
			// can't be established so the catch and toss is required here.
			//
			// WrappedTlsFailureException is thrown when either party can't locate or authenticate
			// their client or server certificate due to access rights, expiry, or an invalid subject
			// name.
			//
			// UcmaBindingException is a fatal exception thrown when the UCMA runtime cannot
			// be loaded.
			//
			// WrappedRealTimeException would be thrown if this is invoked out of sequence or
			// some unknown / unrecognized error occurred. It is treated as an unknown error and
			// wrapped in the base PlatformInitializationException error type.
			try
			{
				// The platform is returned only after StartupAsync completes. If startup fails,
				// the created platform is not returned to the caller.
				IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform = collaborationPlatformFactory.CreatePlatform(platformInitializationSettings);
				await collaborationPlatform.StartupAsync();

				return collaborationPlatform;
			}
			catch (InvalidOperationException ex)
			{
				// This stays an InvalidOperationException, not a PlatformInitializationException,
				// so callers see a state error here rather than a platform failure.
				throw new InvalidOperationException("Failed to initialize the collaboration platform in the current state. See the inner exception for details.", ex);
			}
			catch (WrappedConnectionFailureException ex)
			{
				if (ex.Message.Contains(ListenPortInUseExceptionMessage))
				{
					// Only server settings have a listen port to report. Other settings get a
					// message without the port.
					ServerPlatformInitializationSettings serverPlatformInitializationSettings = platformInitializationSettings as ServerPlatformInitializationSettings;
					string message = serverPlatformInitializationSettings == null
											? $"Failed to initialize the platform as the listen port is already in use."
											: $"Failed to initialize the platform as the listen port '{serverPlatformInitializationSettings.ListenPort}' is already in use.";
					throw new PlatformInitializationException(message, ex, PlatformInitializationFailureReason.ListenPortInUse);
				}
				throw new PlatformInitializationException("Failed to initialize the collaboration platform due to a connection issue. See the inner exception for details.", ex);
			}
			catch (WrappedTlsFailureException ex)
			{
				// The markers are checked only for unclassified TLS failures that have an inner
				// exception. Any other reason falls through to the generic certificate error.
				if (ex.FailureReason == WrappedTlsFailureReason.Other && ex.InnerException != null)
				{
					if (ex.InnerException.Message.Contains(PrivateKeyInvalidPermissionsExceptionMessage))
					{
						throw new PlatformInitializationException("Failed to initialize the collaboration platform as the service does not have rights to the certificate's private key.", ex, PlatformInitializationFailureReason.CertificatePrivateKeyPermissions);
					}
					if (ex.InnerException.Message.Contains(SubjectNameInvalidExceptionMessage))
					{
						throw new PlatformInitializationException("Failed to initialize the collaboration platform as the subject name of the platform certificate is invalid. See the exception for details.", ex, PlatformInitializationFailureReason.InvalidCertificateSubjectName);
					}
				}
				throw new PlatformInitializationException("Failed to initialize the collaboration platform due to a certificate problem. See the inner exception for details.", ex);
			}
			catch (UcmaBindingException ex)
			{
				throw new PlatformInitializationException("Failed to initialize the collaboration platform as the UCMA runtime could not be loaded. See the inner exception for details.", ex);
			}
			catch (WrappedRealTimeException ex)
			{
				// This catch comes after the more specific handlers so they get the first match.
				// Other exception types pass through unwrapped.
				throw new PlatformInitializationException("Failed to initialize the collaboration platform due to an unknown error. See the inner exception for details.", ex);
			}
		}

		#endregion
	}
}
