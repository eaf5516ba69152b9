using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Contains methods that help with the raising of group chat errors.
	/// </summary>
	internal static class GroupChatErrorHelper
	{
		/// <summary>
		/// Handles the specified exception of type <see cref="WrappedChatServerConnectionException"/>, raising an appropriate error.
		/// </summary>
		/// <param name="chatServerConnectionException">
		/// An <see cref="WrappedChatServerConnectionException"/> exception.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="chatServerConnectionException"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="ConnectionException">
		/// An error occured that can be communicated via the Collaboration Platform drivers connection-related exception.
		/// </exception>
		public static void HandleException(WrappedChatServerConnectionException chatServerConnectionException)
		{
			AssertionHelper.NotNull(chatServerConnectionException, "chatServerConnectionException");

			// Matched by exact ordinal text, so any change in wording or case from the server
			// drops through to the general error below.
			if (String.Equals(chatServerConnectionException.Message, "Chat server lookup failed: No channel server is available.", StringComparison.Ordinal))
			{
				throw new ConnectionException(
					"Failed to connect to the group chat server as the channel server is not available.",
					ConnectionFailureReason.ServerNotAvailable);
			}

			// Every other chat server connection failure keeps the original exception as the inner
			// exception, with no specific failure reason.
			throw new ConnectionException(
				"Failed to establish a connection to the group chat server. See the inner exception for details.",
				chatServerConnectionException, ConnectionFailureReason.Unknown);
		}


		/// <summary>
		/// Handles the specified exception of type <see cref="WrappedFailureResponseException"/>, raising an appropriate error.
		/// </summary>
		/// <param name="failureResponseException">
		/// An <see cref="WrappedFailureResponseException"/> exception.
		/// </param>
		/// <param name="lookUpServerAddress">
		/// Address of the look-up server.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="failureResponseException"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="ConnectionException">
		/// An error occured that can be communicated via the Collaboration Platform drivers connection-related exception.
		/// </exception>
		public static void HandleException(WrappedFailureResponseException failureResponseException, Uri lookUpServerAddress)
		{
			AssertionHelper.NotNull(failureResponseException, "failureResponseException");


			WrappedDiagnosticHeader diagnosticInformation = failureResponseException.DiagnosticInformation;

			if (diagnosticInformation != null)
			{
				// e.g. when frontend server cannot resolve the audio/video conferencing server, the diagnostic information will be:
				// "[1007] Mapping failure: (web pool name resolution fail) [AsType type=ExchangeAVMCU ...] [Code=1007]"

				// for when the audio/video conferencing server certificate is expired or invalid:
				// "[1010] Mapping failure

				// e.g. when the group chat server is not resolvable from by the look-up server
				// "[Code=3001][SubCode=33768] Could not resolve named pool: ... 
				// [Code=1038][SubCode=33768][Ucs-Retryable=0] ... connect failed ::Error 10060: A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond 
				// [AsType type=ExchangeTextChatMCU ...] [Code=1038]"

				// e.g. when the group chat server is not running
				// "[Code=1038] Error 10061: No connection could be made because the target machine actively refused it"


				if (diagnosticInformation.ErrorCode == 1007 || (diagnosticInformation.ErrorCode == 1038 && diagnosticInformation.Value.Contains("10060")))
				{
					throw new ConnectionException(
						"Failed to connect to the group chat server as the frontend server could not route the request - the group chat server may not be resolvable. {0}",
						failureResponseException,
						ConnectionFailureReason.ServerNotFound);
				}

				// Error 1038 with socket error 10061 means the connection was refused, so the
				// server is probably not running.
				if (diagnosticInformation.ErrorCode == 1038 && diagnosticInformation.Value.Contains("10061"))
				{
					throw new ConnectionException(
						"Failed to connect to the group chat server as the frontend server could not route the request - the group chat server may not be running.",
						failureResponseException,
						ConnectionFailureReason.ServerNotFound);
				}

				// The text match is case-sensitive; a 1010 without this text falls through to the
				// response code checks.
				if (diagnosticInformation.ErrorCode == 1010 && diagnosticInformation.Value.Contains("Certificate trust"))
				{
					throw new ConnectionException(
						"Failed to connect to the group chat server as the frontend server could not route the request - the group chat server certificate may be expired or invalid.",
						failureResponseException,
						ConnectionFailureReason.RemoteCertificateExpired);
				}

				// Must match IsServerBusyException, which uses the same code.
				if (diagnosticInformation.ErrorCode == 20000)
				{
					throw new ConnectionException(
						"Failed to connect to the group chat server as the server is busy.",
						failureResponseException,
						ConnectionFailureReason.ServerBusy);
				}
			}


			// Checked only when no diagnostic rule has thrown, so a recognised diagnostic code
			// outranks the SIP response code.
			WrappedSipResponseData sipResponseData = failureResponseException.SipResponseData;

			if (sipResponseData != null)
			{
				if (sipResponseData.ResponseCode == WrappedSipErrorCode.NotFound)
				{
					// lookUpServerAddress is not null-checked, so it must be given whenever a
					// NotFound response can occur.
					throw new ConnectionException(
						"Failed to connect to the group chat server as the look up server address '" + lookUpServerAddress.AbsoluteUri + "' was not found.",
						failureResponseException,
						ConnectionFailureReason.ServerComponentNotFound);
				}

				if (sipResponseData.ResponseCode == WrappedSipErrorCode.TemporarilyUnavailable)
				{
					throw new ConnectionException(
						"Failed to connect to the group chat server as the look up server is unavailable.",
						failureResponseException,
						ConnectionFailureReason.ServerNotAvailable);
				}

				// ACHTUNG! As this is the unknown response code exception handler, do not add other cases here. Put them above
				throw new ConnectionException(
					"Failed to connect to the group chat server. See the inner exception for details.",
					failureResponseException, ConnectionFailureReason.Unknown);
			}


			// Reached only when there is neither a matching diagnostic nor any SIP response data.
			throw new ConnectionException(
				"Failed to connect to the group chat server as a failed response was returned. See the inner exception for details.",
				failureResponseException, ConnectionFailureReason.Unknown);
		}


		/// <summary>
		/// Determines whether the source exception is a server busy exception.
		/// </summary>
		/// <param name="exception">
		/// The exception to determine if it is a server busy exception.
		/// </param>
		/// <returns>
		/// <c>true</c> if it is a server busy exception; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="exception"/> is <c>null</c>.
		/// </exception>
		public static bool IsServerBusyException(Exception exception)
		{
			AssertionHelper.NotNull(exception, "exception");

			// Handles both a failure response exception and one wrapped in a command failed
			// exception.
			WrappedDiagnosticHeader diagnosticInformation = GetWrappedDiagnosticHeader(exception);

			if (diagnosticInformation != null)
				return diagnosticInformation.ErrorCode == 20000;

			return false;
		}


		/// <summary>
		/// Gets the wrapped diagnostic header information, if available, from the specified source exception.
		/// </summary>
		/// <param name="exception">
		/// The exception to get the wrapped diagnostic header information from.
		/// </param>
		/// <returns>
		/// <see cref="WrappedDiagnosticHeader"/> containing additional diagnostic information; otherwise, <c>null</c>
		/// if unavailable for the specified exception.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="exception"/> is <c>null</c>.
		/// </exception>
		private static WrappedDiagnosticHeader GetWrappedDiagnosticHeader(Exception exception)
		{
			AssertionHelper.NotNull(exception, "exception");

			WrappedCommandFailedException commandFailedException = exception as WrappedCommandFailedException;

			if (commandFailedException != null)
			{
				// Only the direct inner exception is examined; a failure response nested any
				// deeper is not found.
				if (commandFailedException.InnerException == null)
					return null;

				WrappedFailureResponseException failureResponseException =
					commandFailedException.InnerException as WrappedFailureResponseException;

				if (failureResponseException == null)
					return null;

				return failureResponseException.DiagnosticInformation;
			}


			WrappedFailureResponseException wrappedFailureResponseException = exception as WrappedFailureResponseException;

			if (wrappedFailureResponseException != null)
				return wrappedFailureResponseException.DiagnosticInformation;


			return null;
		}
	}
}
