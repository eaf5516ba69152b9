using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Contacts
{
    /// <summary>
    /// Provides the ability to perform remote contact management operations.
    /// </summary>
    internal interface IRemoteContactServices
    {
        /// <summary>
        /// Adds the contact.
        /// </summary>
        /// <param name="contactId">The contact unique identifier.</param>
        /// <param name="displayName">A name consumers can use to identify the contact.</param>
        /// <param name="addContactEventReceivalProvider">Provides access to the registered event receival, if any, for contact additions.</param>
        /// <returns>Returns a task that can be awaited.</returns>
        /// <exception cref="TimeoutException">Thrown when the operation fails to complete after a certain period of time.</exception>
        /// <exception cref="InvalidOperationException">Thrown when attempting to add a contact that is being tracked by the current application.</exception>
        Task AddContactAsync( string contactId, string displayName, IEventReceivalProvider<string> addContactEventReceivalProvider );

        /// <summary>
        /// Removes the contact.
        /// </summary>
        /// <param name="contactId">The contact unique identifier.</param>
        /// <returns>Returns a task that can be awaited.</returns>
        /// <exception cref="TimeoutException">Thrown when the operation fails to complete after a certain period of time.</exception>
        /// <exception cref="InvalidOperationException">Thrown when attempting to remove a contact that is being tracked by the current application.</exception>
        Task RemoveContactAsync( string contactId );
    }
}
