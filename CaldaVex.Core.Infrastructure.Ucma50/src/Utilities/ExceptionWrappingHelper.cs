/*
 * Runs a caller-supplied delegate and rethrows selected UCMA signaling and Persistent Chat
 * exceptions as whatever UcmaExceptionConverter.ToWrappedException returns, so callers see the
 * converted form instead of the library types. Three entry points share the same catch list: an
 * awaited variant returning a value, an awaited variant with no result, and a synchronous variant
 * returning a value. Exceptions of any type not listed pass out unchanged. The class holds no
 * state, so each call stands on its own.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Utilities
{
    using System;
    using System.Threading.Tasks;
    using global::CaldaVex.Core.Common.Runtime;

    internal static class ExceptionWrappingHelper
    {
        /// <summary>
        /// Both the call to operation and the await sit inside the try, so a listed exception
        /// thrown before the task is returned is converted just like a fault stored in the returned
        /// task; on success the awaited result is passed back as is.
        /// </summary>
        public static async Task<T> ExecuteAndWrapExceptionsAsync<T>(
            Func<Task<T>> operation)
        {
            // This check runs before the try block, so whatever it raises for a null delegate is
            // never converted by the catches below.
            AssertionHelper.NotNull(operation, "operation");

            try
            {
                // If operation returns a null task, awaiting it raises NullReferenceException,
                // which no catch here matches, so it escapes unconverted.
                return await operation();
            }
            catch (Microsoft.Rtc.Signaling.AuthenticationException ex)
            {
                // C# rejects a catch list where a base type sits above a type derived from it, so
                // a new type must go above every type it derives from; the order also decides
                // which clause takes an exception that matches several.
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.PublishSubscribeException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.RegisterException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.ServerPolicyException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.FailureResponseException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.ConnectionFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.MessageParsingException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.OperationTimeoutException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.OperationFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.TlsFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.RealTimeException ex)
            {
                // The declared type of ex in each clause decides which ToWrappedException overload
                // the compiler binds, so merging clauses into a shared base type could send an
                // exception to a different conversion.
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionStateException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.ChatServerConnectionException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.CommandFailedException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatException ex)
            {
                // Only the types listed here are converted; anything else, including an exception
                // raised by the converter itself, propagates unchanged.
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
        }

        /// <summary>
        /// This follows the same flow as the generic async overload, for operations that produce no
        /// value; its catch list must match the other two methods for every entry point to convert
        /// the same failures.
        /// </summary>
        public static async Task ExecuteAndWrapExceptionsAsync(
            Func<Task> operation)
        {
            AssertionHelper.NotNull(operation, "operation");

            try
            {
                // Awaiting inside the try makes faults of the returned task surface here, where
                // the catches can convert them; returning the task without awaiting would let them
                // bypass this method.
                await operation();
            }
            catch (Microsoft.Rtc.Signaling.AuthenticationException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.PublishSubscribeException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.RegisterException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.ServerPolicyException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.FailureResponseException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.ConnectionFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.MessageParsingException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.OperationTimeoutException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.OperationFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.TlsFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.RealTimeException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionStateException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.ChatServerConnectionException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.CommandFailedException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
        }

        /// <summary>
        /// Only exceptions thrown while operation runs on the calling thread are converted; if T is
        /// itself a Task, faults stored in it appear later when the caller awaits it and are not
        /// converted here, so asynchronous work belongs in the async overloads.
        /// </summary>
        public static T ExecuteAndWrapExceptions<T>(Func<T> operation)
        {
            AssertionHelper.NotNull(operation, "operation");

            try
            {
                // The value is returned directly with no await, so nothing that happens after
                // operation returns is checked.
                return operation();
            }
            catch (Microsoft.Rtc.Signaling.AuthenticationException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.PublishSubscribeException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.RegisterException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.ServerPolicyException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.FailureResponseException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.ConnectionFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.MessageParsingException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.OperationTimeoutException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.OperationFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.TlsFailureException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Signaling.RealTimeException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionStateException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.ChatServerConnectionException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.CommandFailedException ex)
            {
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatException ex)
            {
                // As in the other two methods, the throw replaces the caught exception with the
                // converter's result; whether the original is kept as an inner exception depends
                // on ToWrappedException.
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
        }
    }
}
