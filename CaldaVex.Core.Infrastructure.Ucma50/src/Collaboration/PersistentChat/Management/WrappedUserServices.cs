/*
 * Provides user search by first name, last name and email as a task. Each call builds a new
 * FindUsersAsyncOperation over the shared persistent chat services, and failures pass through
 * ExceptionWrappingHelper.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat.Management
{
    using System.Threading.Tasks;
    using Microsoft.Rtc.Collaboration.PersistentChat;
    using Ucma.Wrappers.Collaboration.PersistentChat.Management;
    using Utilities;

    internal sealed class WrappedUserServices : IWrappedUserServices
    {
        private readonly PersistentChatServices services;

        public WrappedUserServices(PersistentChatServices persistentChatServices)
        {
            // There is no null check here; a null services reference is caught by
            // FindUsersAsyncOperation's constructor assertion, inside the wrapped call.
            this.services = persistentChatServices;
        }

        public Task<WrappedFindUsersResult> FindUsersAsync(string firstName, string lastName, string email)
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () =>
                {
                    var ucmaOperation = new FindUsersAsyncOperation(this.services, firstName, lastName, email);

                    // ProcessAsync is not awaited. The caller gets the operation's Promise, which
                    // settles when the search callback completes the operation.
                    ucmaOperation.ProcessAsync();
                    return ucmaOperation.Promise;
                });
        }
    }
}
