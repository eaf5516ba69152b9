/*
 * Runs a delegate under another Windows account through the SimpleImpersonation library and
 * returns the delegate's result. Both public RunAsUser overloads check their arguments, wrap them
 * in UserCredentials with or without a domain, and hand off to DoRunAsUser. There, a library
 * ImpersonationException is caught and its native error code is mapped to an
 * ImpersonationFailureReason. It is then rethrown as this namespace's ImpersonationException, with
 * a matching message and the library exception as the inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common.Runtime;
using SimpleImpersonation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    /// Two types named ImpersonationException are in scope, so the library one and the local one
    /// are written with namespace qualifiers, and the attribute silences the tool warning about
    /// those qualifiers.
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    internal sealed class ImpersonationHelper : IImpersonationHelper
    {
        public T RunAsUser<T>(string username, string password, Func<T> function)
        {
            AssertionHelper.NotNullOrEmpty(username, nameof(username));
            AssertionHelper.NotNullOrEmpty(password, nameof(password));
            AssertionHelper.NotNull(function, nameof(function));

            var credentials = new UserCredentials(username, password);
            return DoRunAsUser(credentials, function);
        }

        public T RunAsUser<T>(string domain, string username, string password, Func<T> function)
        {
            AssertionHelper.NotNullOrEmpty(domain, nameof(domain));
            AssertionHelper.NotNullOrEmpty(username, nameof(username));
            AssertionHelper.NotNullOrEmpty(password, nameof(password));
            AssertionHelper.NotNull(function, nameof(function));

            var credentials = new UserCredentials(domain, username, password);
            return DoRunAsUser(credentials, function);
        }

        private static T DoRunAsUser<T>(UserCredentials credentials, Func<T> function)
        {
            AssertionHelper.NotNull(credentials, nameof(credentials));
            AssertionHelper.NotNull(function, nameof(function));

            try
            {
                // Only the library's ImpersonationException is translated below; the function's
                // return value is passed back to the caller as is.
                return Impersonation.RunAsUser(credentials, SimpleImpersonation.LogonType.NewCredentials, function);
            }
            catch (SimpleImpersonation.ImpersonationException exception)
            {
                // Example: native code 0x557 becomes InvalidLogOnType, which selects the message
                // with the domain hint; any other code becomes Unknown and gets the generic
                // message.
                var failureReason = GetFailureReason(exception.NativeErrorCode);
                var message = GetExceptionMessage(failureReason, credentials);
                throw new Database.ImpersonationException(message, exception, failureReason);
            }
        }

        /// <summary>
        /// Only the one listed code is recognised; every other Win32 code, including zero, maps to
        /// Unknown.
        /// </summary>
        private static ImpersonationFailureReason GetFailureReason(int win32ErrorCode)
        {
            switch (win32ErrorCode)
            {
                case 0x557: // ERROR_INVALID_LOGON_TYPE
                    return ImpersonationFailureReason.InvalidLogOnType;

                default:
                    return ImpersonationFailureReason.Unknown;
            }
        }

        /// <summary>
        /// Both messages embed the credentials object's string form; InvalidLogOnType gets its own
        /// text, and every other reason falls through to the shared generic text.
        /// </summary>
        private static string GetExceptionMessage(ImpersonationFailureReason failureReason, UserCredentials credentials)
        {
            switch (failureReason)
            {
                case ImpersonationFailureReason.InvalidLogOnType:
                    return $"Could not impersonate user with credentials '{credentials}' as the log on type is invalid, did you remember to specify a domain e.g. 'domain\\user'?";
            }

            return $"Could not impersonate user with credentials '{credentials}' as impersonation failed. See the inner exception for details.";
        }
    }
}
