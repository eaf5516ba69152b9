/*
 * Wraps the persistent chat user search in an operation whose completion carries a
 * WrappedFindUsersResult. DoProcess starts the search with the stored name and email filters.
 * FindUsersCompleted runs when the search ends: it fetches the reply, turns each record into a
 * user summary, and completes the operation with those summaries and the more-available flag. If
 * either step throws, the operation completes with that exception instead. Reflection wrappers are
 * unwrapped first, so callers see the underlying error.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat.Management
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Common.Concurrency.Tap;
    using Common.Runtime;
    using ChatServices = Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices;
    using Microsoft.Rtc.Collaboration.PersistentChat;
    using Ucma.Wrappers.Collaboration.PersistentChat.Management;

    internal sealed class FindUsersAsyncOperation : AbstractAsyncOperation<WrappedFindUsersResult>
    {
        private readonly PersistentChatServices persistentChatServices;
        private readonly string firstName;
        private readonly string lastName;
        private readonly string email;

        public FindUsersAsyncOperation(PersistentChatServices persistentChatServices, string firstName, string lastName, string email)
        {
            AssertionHelper.NotNull(persistentChatServices, "persistentChatServices");
            this.persistentChatServices = persistentChatServices;

            // Only the services reference is asserted; the first name, last name and email filters
            // may each be null and are passed on unchanged.
            this.firstName = firstName;
            this.lastName = lastName;
            this.email = email;
        }

        protected override void DoProcess()
        {
            try
            {
                // The search takes the last name before the first name, the reverse of this
                // constructor's parameter order. No state object is passed because the callback
                // reads everything it needs from fields.
                this.persistentChatServices.UserServices.BeginFindUsers(this.lastName, this.firstName, this.email, this.FindUsersCompleted, null);
            }
            catch (TargetInvocationException targetInvocationException)
            {
                this.CompleteWithException(targetInvocationException.InnerException);
            }
            catch (Exception exception)
            {
                this.CompleteWithException(exception);
            }
        }

        private void FindUsersCompleted(IAsyncResult asyncResult)
        {
            try
            {
                // The reply is read by invoking the non-public static GetReply of
                // PersistentChatServices through reflection, with the async result and the
                // endpoint as arguments. An exception thrown inside it arrives as a
                // TargetInvocationException, which the first catch unwraps to its inner exception.
                var reply = (ChatServices.UserSearchReplyMessage)typeof(PersistentChatServices)
                    .GetMethod("GetReply", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { asyncResult, this.persistentChatServices.Endpoint });

                // Each raw record becomes a summary marked as not external. The query is deferred,
                // so the conversion runs only when the sequence is enumerated.
                var summaries = from rawUserDataRecord in reply.results
                                select new WrappedUserPrincipalSummary((Uri)rawUserDataRecord.UserUri, rawUserDataRecord.DisplayName, rawUserDataRecord.Email, isExternal: false);

                this.CompleteWithResult(new WrappedFindUsersResult(summaries, reply.moreAvailable));
            }
            catch (TargetInvocationException targetInvocationException)
            {
                this.CompleteWithException(targetInvocationException.InnerException);
            }
            catch (Exception exception)
            {
                this.CompleteWithException(exception);
            }
        }
    }
}
