using System;
using System.ComponentModel;
using System.DirectoryServices.Protocols;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Turns the exceptions of LDAP requests into <see cref="ActiveDirectoryException"/>s with a failure reason.
    /// </summary>
    internal static class LdapExceptionTranslator
    {
        // Error codes of the LDAP client library (winldap.h) that LdapException.ErrorCode carries.
        private const int LdapInvalidCredentials = 0x31;
        private const int LdapBusy = 0x33;
        private const int LdapUnavailable = 0x34;
        private const int LdapServerDown = 0x51;
        private const int LdapLocalError = 0x52;
        private const int LdapTimeout = 0x55;
        private const int LdapFilterError = 0x57;
        private const int LdapParameterError = 0x59;
        private const int LdapConnectError = 0x5b;
        private const int LdapProtocolError = 0x02;

        /// <summary>
        /// Determines whether the given exception is one that an LDAP request throws, which
        /// <see cref="Translate"/> turns into an <see cref="ActiveDirectoryException"/>.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns><c>true</c> for LDAP, Win32 and platform failures; otherwise, <c>false</c>.</returns>
        public static bool IsTranslatable(Exception exception)
        {
            // Where the LDAP client library is missing (Mono on Linux), the request methods throw
            // NotImplementedException, PlatformNotSupportedException or DllNotFoundException.
            return exception is DirectoryException
                || exception is Win32Exception
                || exception is TimeoutException
                || exception is NotImplementedException
                || exception is PlatformNotSupportedException
                || exception is DllNotFoundException
                || exception is EntryPointNotFoundException;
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

        private static ActiveDirectoryFailureReason GetFailureReason(Exception exception)
        {
            switch (exception)
            {
                case LdapException ldapException:
                    switch (ldapException.ErrorCode)
                    {
                        case LdapInvalidCredentials:
                            return ActiveDirectoryFailureReason.InvalidAccountCredentials;
                        case LdapBusy:
                            return ActiveDirectoryFailureReason.ServerBusy;
                        case LdapUnavailable:
                        case LdapServerDown:
                            return ActiveDirectoryFailureReason.ServerNotOperational;
                        case LdapTimeout:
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
                        default:
                            return ActiveDirectoryFailureReason.ServerCommunicationError;
                    }

                case DirectoryOperationException operationException when operationException.Response != null:
                    switch (operationException.Response.ResultCode)
                    {
                        case ResultCode.ProtocolError:
                            return ActiveDirectoryFailureReason.LdapProtocolError;
                        case ResultCode.Busy:
                            return ActiveDirectoryFailureReason.ServerBusy;
                        case ResultCode.Unavailable:
                            return ActiveDirectoryFailureReason.ServerNotOperational;
                        case ResultCode.TimeLimitExceeded:
                            return ActiveDirectoryFailureReason.TimeOut;
                        case ResultCode.NoSuchObject:
                            return ActiveDirectoryFailureReason.NoSearchResultsFound;
                        default:
                            return ActiveDirectoryFailureReason.InvalidQuery;
                    }

                case TimeoutException _:
                    return ActiveDirectoryFailureReason.TimeOut;

                default:
                    return ActiveDirectoryFailureReason.ServerCommunicationError;
            }
        }
    }
}
