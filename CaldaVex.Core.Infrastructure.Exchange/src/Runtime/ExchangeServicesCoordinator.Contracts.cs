using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Wcf;
using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.WebService;

namespace CaldaVex.Core.Infrastructure.Exchange.Runtime
{
    /// <summary>
    /// Defines the possible states the coordinator can have.
    /// </summary>
    public enum ExchangeServicesCoordinatorState
    {
        /// <summary>
        /// The coordinator has just been created and has not yet been initialized.
        /// </summary>
        InitialState,

        /// <summary>
        /// The coordinator is currently being initialized.
        /// </summary>
        Initializing,

        /// <summary>
        /// The coordinator is fully initialized and ready to call.
        /// </summary>
        Initialized,
            
        /// <summary>
        /// The coordinator has been disposed of and can no longer perform operations.
        /// </summary>
        Disposed
    }

    /// <summary>
    /// Defines a class for resolving the latest (as supported) Exchange build number.
    /// </summary>
    public interface IExchangeServerVersionResolver : IDisposable
    {
        /// <summary>
        /// Initialize the <see cref="IExchangeServerVersionResolver"/> with the exchange mailbox
        /// web services URL.
        /// </summary>
        /// <param name="exchangeWebservicesUrl">The exchange web services URL.</param>
        void Initialize(string exchangeWebservicesUrl);

        /// <summary>
        /// Resolves the latest (as supported) Exchange version build number.
        /// </summary>
        /// <returns>The latest Exchange build number.</returns>
        Task<ExchangeVersion> GetVersionAsync();
    }

    /// <summary>
    /// The interface that the services coordinator should expose to allow for unit testing.
    /// </summary>
    public interface IExchangeServicesCoordinator : IDisposable
    {
        /// <summary>
        /// Gets the Exchange services URL.
        /// </summary>
        string ExchangeServicesUrl { get; }

        /// <summary>
        /// Gets the SMTP email address the coordinator is for.
        /// </summary>
        string EmailAddress { get; }

        /// <summary>
        /// Gets the current state of the coordinator.
        /// </summary>
        ExchangeServicesCoordinatorState State { get; }

        /// <summary>
        /// Initializes the coordinator and it's dependencies.
        /// </summary>
        /// <returns>An asynchronous task.</returns>
        Task InitializeAsync();

        /// <summary>
        /// Check that the conversation history folder exists, and if it does not exist then creates it.
        /// </summary>
        Task EnsureConversationHistoryFolderExistsAsync();

        /// <summary>
        /// Adds the specified contact ID to the SwxIMList group for the current user.
        /// </summary>
        /// <param name="contactId">The item ID of the contact.</param>
        /// <param name="displayName">The display name of the corresponding group.</param>
        /// <returns>An asynchronous task.</returns>
        Task AddNewImContactToGroupAsync(string contactId, string displayName);

        /// <summary>
        /// Removes the specified contact ID from the SwxIMList group for the current user.
        /// </summary>
        /// <param name="contactId">The item ID of the contact.</param>
        /// <returns>An asynchronous task.</returns>
        Task RemoveContactFromImListAsync(string contactId);

        /// <summary>
        /// Stores the conversation history item.
        /// </summary>
        /// <param name="conversationItem">The item to store.</param>
        /// <returns>Task of Item Id for newly created item.</returns>
        Task<string> StoreConversationHistoryItemAsync(ConversationHistoryItem conversationItem);

        /// <summary>
        /// Gets the conversation items.
        /// </summary>
        /// <param name="itemIds">The item IDs.</param>
        /// <returns>A task that contains the list of conversation items.</returns>
        Task<IEnumerable<ConversationHistoryItem>> GetConversationHistoryItemsAsync(IEnumerable<string> itemIds);

        /// <summary>
        /// Finds the conversation history items for the specified remote user.
        /// </summary>
        /// <param name="userId">The remote user ID for which to find conversations.</param>
        /// <param name="offset">The offset to use when a paging view is being used.</param>
        /// <param name="pageSize">The maximum number of results to return.</param>
        /// <param name="sinceDateTime">
        /// If specified, only items since this date/time will be included.
        /// </param>
        Task<FindConversationItemsResult> FindConversationHistoryItemsAsync(
            string userId,
            int offset,
            int pageSize,
            DateTimeOffset? sinceDateTime = null);

        /// <summary>
        /// Check that the missed conversations folder exists, and if it does not exist then creates it.
        /// </summary>
        Task EnsureMissedConversationsFolderExistsAsync();

        /// <summary>
        /// Finds the missed conversation items for the specified remote user.
        /// </summary>
        /// <param name="userId">The remote user ID for which to find conversations.</param>
        /// <param name="offset">The offset to use when a paging view is being used.</param>
        /// <param name="pageSize">The maximum number of results to return.</param>
        /// <param name="sinceDateTime">
        /// If specified, only items since this date/time will be included.
        /// </param>
        Task<FindConversationItemsResult> FindMissedConversationItemsAsync(
               string userId,
               int offset,
               int pageSize,
               DateTimeOffset? sinceDateTime);

        /// <summary>
        /// Stores the missed conversation history item.
        /// </summary>
        /// <param name="conversationItem">The item to store.</param>
        /// <returns>ItemId of new item that is created.</returns>
        Task<string> StoreMissedConversationItemAsync(MissedConversationItem conversationItem);

        /// <summary>
        /// Determines if setting a user photo is supported.
        /// </summary>
        /// <returns>
        /// True if set user photo is supported, otherwise false.
        /// </returns>
        Task<bool> IsSetUserPhotoSupportedAsync();

        /// <summary>
        /// Sets the user photo. 
        /// </summary> 
        /// <param name="content">The stream to upload for the user photo.</param> 
        /// <param name="cancellationToken">A cancellation token.</param>
        Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Defines a factory for creating instances of IExchangeCoordinator.
    /// </summary>
    public interface IExchangeServicesCoordinatorFactory
    {
        /// <summary>
        /// Creates a new corrdinator using the specified parameters.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="exchanageServicesAuthenticationStrategy">The Exchange services authentication strategy containing username and password information.</param>
        /// <param name="localUserEmailResolver">The dependency resolver for getting the current user's email address.</param> 
        /// <param name="userPhotoClient">The user photo client used to set the user's photo.</param>
        /// <param name="exchangeServerVersionResolver">The Exchange server version resolver used to determine the Exchange server build number.</param>
        /// <param name="exchangeHttpClient">The http client used to make ews requests.</param>
        /// <returns>The newly created instance.</returns>
        IExchangeServicesCoordinator Create(
            IExecutionContext executionContext, 
            IExchangeWebServicesAuthenticationStrategy exchanageServicesAuthenticationStrategy,
            IDependencyResolver<IEmailAddressResolutionResult> localUserEmailResolver,
            IUserPhotoClient userPhotoClient, 
            IExchangeServerVersionResolver exchangeServerVersionResolver,
            IExchangeHttpClient exchangeHttpClient);
    }
}
