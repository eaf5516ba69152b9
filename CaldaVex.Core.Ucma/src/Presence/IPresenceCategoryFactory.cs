using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Builds the individual presence categories that are published; each ties an instance
    /// identifier to a container.
    /// </summary>
    internal interface IPresenceCategoryFactory
    {
        /// <summary>
        /// machineState is passed as a raw integer, not as PresenceState, so the caller has already
        /// converted it.
        /// </summary>
        IWrappedPresenceCategoryWithMetadata CreateAggregateStateCategory(int machineState, long instanceId, int containerId, ClientDeviceType clientDeviceType);
        IWrappedPresenceCategoryWithMetadata CreateContactCardCategory(bool isAutomaton, long instanceId, int containerId);
        /// <summary>
        /// gruu and endpointId identify this particular endpoint, so that each device publishes its
        /// own category.
        /// </summary>
        IWrappedPresenceCategoryWithMetadata CreateDeviceCategory(long instanceId, int containerId, string localUserId, string endpointId, string gruu, SupportedModalities supportedModalities);
        IWrappedPresenceCategoryWithMetadata CreateMachineStateCategory(int machineState, long instanceId, int containerId, ClientDeviceType clientDeviceType);
        IWrappedPresenceCategoryWithMetadata CreateServicesCategory(string localUserId, int containerId);
        IWrappedPresenceCategoryWithMetadata CreateUserNoteCategory(string userNote, string localUserId, int containerId);
        IWrappedPresenceCategoryWithMetadata CreateUserStateCategory(int userState, long instanceId, int containerId);
        /// <summary>
        /// Builds a user state that lets only urgent interruptions through, kept apart from the
        /// ordinary user state.
        /// </summary>
        IWrappedPresenceCategoryWithMetadata CreateUrgentInterruptionsOnlyUserStateCategory(long instanceId, int containerId);

        /// <summary>
        /// Creates a photo category that represents a user photo.
        /// </summary>
        /// <param name="ewsUrl">The URL value to include in the photo category.</param>
        /// <param name="userEmail">The email address value to include in the photo category.</param>
        /// <param name="time">The time value to include in the photo category.</param>
        /// <param name="hash">The SHA-1 hash that is a unique identifier for the user photo.</param>
        /// <param name="instanceId">The unique ID of the photo category data.</param>
        /// <param name="containerId">The type of user active endpoint this category represents.</param>
        /// <returns>A category representing the user's published photo.</returns>
        IWrappedPresenceCategoryWithMetadata CreateUserPhotoCategory(string ewsUrl, string userEmail, string time, string hash, long instanceId, int containerId);
    }
}
