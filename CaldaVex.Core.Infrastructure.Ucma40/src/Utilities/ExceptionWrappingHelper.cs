/*
 * Runs a caller-supplied operation and replaces selected UCMA signaling and persistent chat
 * exceptions with whatever UcmaExceptionConverter.ToWrappedException returns for them, while every
 * other exception passes through untouched. Three entry points cover a value-returning task, a
 * plain task and a synchronous value-returning call. Each validates the delegate first, invokes it
 * once inside a try block, and maps the same fifteen exception types in the same order. The class
 * holds no fields, so separate calls share no state.
 */
namespace CaldaVex.Core.Infrastructure.Ucma40.Utilities
{
    using System;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The three methods carry identical catch lists, so a type added to one should be added to all
    /// three to keep their behaviour consistent.
    /// </summary>
    internal static class ExceptionWrappingHelper
    {
        /// <summary>
        /// Executes the provided operation wrapping any exceptions thrown.
        /// <param name="operation">The operation to execute.</param>
        /// </summary>
        public static async Task<T> ExecuteAndWrapExceptionsAsync<T>(Func<Task<T>> operation)
        {
            // The null check sits outside the try block, so anything AssertionHelper.NotNull
            // throws reaches the caller without conversion.
            AssertionHelper.NotNull(operation, nameof(operation));

            try
            {
                // Calling operation inside the try captures exceptions thrown synchronously before
                // a task is returned, as well as those surfaced by await, which rethrows a faulted
                // task's exception with its original type so the clauses below can match it. A
                // canceled task surfaces an OperationCanceledException, which none of the clauses
                // catch.
                return await operation();
            }
            catch (Microsoft.Rtc.Signaling.AuthenticationException ex)
            {
                // Each clause names one exact type, so ToWrappedException receives ex with that
                // compile-time type and overload resolution picks the best-matching conversion at
                // compile time; merging clauses into one broader catch could change which
                // conversion runs. For example, an AuthenticationException is handled here, before
                // the RealTimeException clause further down is ever tried.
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
                // Clauses are tried top to bottom and the first match wins, and C# rejects a
                // clause placed after one for its base type; any new type that derives from
                // RealTimeException must therefore be inserted above this clause.
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
            catch (Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionStateException ex)
            {
                // PersistentChatException closes the chat group, so the three more specific chat
                // exception types are listed before it and get their own clauses wherever they
                // derive from it.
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
                // Exceptions matching none of the fifteen clauses, such as argument or
                // invalid-operation errors raised by the operation, propagate unchanged with their
                // own stack trace.
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
        }

        /// <summary>
        /// Executes the provided operation wrapping any exceptions thrown.
        /// <param name="operation">The operation to execute.</param>
        /// </summary>
        public static async Task ExecuteAndWrapExceptionsAsync(Func<Task> operation)
        {
            // This overload follows the same contract as the value-returning one, for operations
            // whose task carries no result; the method completes once the awaited task finishes
            // successfully.
            AssertionHelper.NotNull(operation, nameof(operation));

            try
            {
                // Awaiting here, rather than returning the task, keeps the fault inside this try
                // block; a task returned directly would fault only after the method had left its
                // catch clauses.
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
                // As in the other overloads, this clause must remain below any listed type derived
                // from RealTimeException, or the code no longer compiles.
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
        /// Executes the provided operation wrapping any exceptions thrown.
        /// <param name="operation">The operation to execute.</param>
        /// </summary>
        public static T ExecuteAndWrapExceptions<T>(Func<T> operation)
        {
            // In this synchronous form, only exceptions raised while operation runs on the calling
            // thread are converted.
            AssertionHelper.NotNull(operation, nameof(operation));

            try
            {
                // If T is itself a Task, the operation hands it back without awaiting, so a later
                // fault in that task bypasses these clauses; use the async overloads for such
                // operations.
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
                // Only instances of RealTimeException or its subclasses that no earlier clause
                // matched reach this one.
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
                // Callers receive the exception object that ToWrappedException returns, so their
                // catch clauses should match the types that method produces.
                throw UcmaExceptionConverter.ToWrappedException(ex);
            }
        }
    }
}
