using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Turns the exceptions of LDAP requests into <see cref="ActiveDirectoryException"/>s with a failure reason.
    /// </summary>
    internal static class LdapExceptionTranslator
    {
        // LDAP result codes (RFC 4511) and error codes of the LDAP client libraries (winldap.h, Mono's).
        private const int LdapProtocolError = 0x02;
        private const int LdapTimeLimitExceeded = 0x03;
        private const int LdapNoSuchObject = 0x20;
        private const int LdapInvalidCredentials = 0x31;
        private const int LdapBusy = 0x33;
        private const int LdapUnavailable = 0x34;
        private const int LdapServerDown = 0x51;
        private const int LdapLocalError = 0x52;
        private const int LdapTimeout = 0x55;
        private const int LdapFilterError = 0x57;
        private const int LdapParameterError = 0x59;
        private const int LdapConnectError = 0x5b;

        // The Win32 error codes ADSI reports the LDAP errors with (HRESULT 0x8007xxxx).
        private const int Win32LogonFailure = 1326;
        private const int Win32DsProtocolError = 8225;
        private const int Win32DsTimeLimitExceeded = 8226;
        private const int Win32DsBusy = 8206;
        private const int Win32DsUnavailable = 8207;
        private const int Win32DsNoSuchObject = 8240;
        private const int Win32DsServerDown = 8250;
        private const int Win32DsLocalError = 8251;
        private const int Win32DsFilterUnknown = 8254;
        private const int Win32DsParameterError = 8255;
        private const int Win32Timeout = 1460;

        /// <summary>
        /// The exception Mono's System.DirectoryServices passes on from its LDAP client library.
        /// </summary>
        private const string MonoLdapExceptionTypeName = "Novell.Directory.Ldap.LdapException";

        /// <summary>
        /// Determines whether the given exception is one that an LDAP request throws, which
        /// <see cref="Translate"/> turns into an <see cref="ActiveDirectoryException"/>.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns><c>true</c> for LDAP, COM, Win32 and platform failures; otherwise, <c>false</c>.</returns>
        public static bool IsTranslatable(Exception exception)
        {
            return exception is COMException
                || IsMonoLdapException(exception)
                || exception is Win32Exception
                || exception is TimeoutException
                || exception is NotImplementedException
                || exception is PlatformNotSupportedException
                || exception is DllNotFoundException
                || exception is EntryPointNotFoundException;
        }

        /// <summary>
        /// Gets the LDAP result code an exception of an LDAP request reports.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>The result code, or null when the exception reports none.</returns>
        public static int? GetResultCode(Exception exception)
        {
            if (IsMonoLdapException(exception))
            {
                return (int)exception.GetType().GetProperty("ResultCode").GetValue(exception);
            }

            if (!(exception is COMException) || (exception.HResult & 0xffff0000) != 0x80070000)
            {
                return null;
            }

            switch (exception.HResult & 0xffff)
            {
                case Win32LogonFailure:
                    return LdapInvalidCredentials;
                case Win32DsProtocolError:
                    return LdapProtocolError;
                case Win32DsTimeLimitExceeded:
                    return LdapTimeLimitExceeded;
                case Win32DsBusy:
                    return LdapBusy;
                case Win32DsUnavailable:
                    return LdapUnavailable;
                case Win32DsNoSuchObject:
                    return LdapNoSuchObject;
                case Win32DsServerDown:
                    return LdapServerDown;
                case Win32DsLocalError:
                    return LdapLocalError;
                case Win32DsFilterUnknown:
                    return LdapFilterError;
                case Win32DsParameterError:
                    return LdapParameterError;
                case Win32Timeout:
                    return LdapTimeout;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Determines whether the given exception is a bind refused for the credentials.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns><c>true</c> if the server refused the credentials; otherwise, <c>false</c>.</returns>
        public static bool IsInvalidCredentials(Exception exception)
        {
            return GetResultCode(exception) == LdapInvalidCredentials;
        }

        /// <summary>
        /// Wraps the given exception in an <see cref="ActiveDirectoryException"/> with the failure reason that fits it.
        /// </summary>
        /// <param name="message">The message of the new exception.</param>
        /// <param name="exception">The exception of the LDAP request.</param>
        /// <returns>The new exception.</returns>
        public static ActiveDirectoryException Translate(string message, Exception exception)
        {
            return new ActiveDirectoryException(message, exception, GetFailureReason(exception));
        }

        private static bool IsMonoLdapException(Exception exception)
        {
            for (Type type = exception.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == MonoLdapExceptionTypeName)
                {
                    return true;
                }
            }

            return false;
        }

        private static ActiveDirectoryFailureReason GetFailureReason(Exception exception)
        {
            if (exception is TimeoutException)
            {
                return ActiveDirectoryFailureReason.TimeOut;
            }

            switch (GetResultCode(exception))
            {
                case LdapInvalidCredentials:
                    return ActiveDirectoryFailureReason.InvalidAccountCredentials;
                case LdapBusy:
                    return ActiveDirectoryFailureReason.ServerBusy;
                case LdapUnavailable:
                case LdapServerDown:
                    return ActiveDirectoryFailureReason.ServerNotOperational;
                case LdapTimeout:
                case LdapTimeLimitExceeded:
                    return ActiveDirectoryFailureReason.TimeOut;
                case LdapFilterError:
                    return ActiveDirectoryFailureReason.InvalidSearchFilter;
                case LdapParameterError:
                    return ActiveDirectoryFailureReason.InvalidSearchParameters;
                case LdapConnectError:
                    return ActiveDirectoryFailureReason.NotEstablished;
                case LdapProtocolError:
                    return ActiveDirectoryFailureReason.LdapProtocolError;
                case LdapLocalError:
                    return ActiveDirectoryFailureReason.InternalError;
                case LdapNoSuchObject:
                    return ActiveDirectoryFailureReason.NoSearchResultsFound;
                default:
                    return ActiveDirectoryFailureReason.ServerCommunicationError;
            }
        }
    }
}
