/*
 * Tracks which kinds of user update are still to be sent for one user model, keeping them in a set
 * of pending UserUpdateType values. Property change events and the partial Revert add types
 * through SetUserUpdateTypesAsNotFlushed and raise DeltaChanged only when a type was newly added.
 * The full Revert instead rebuilds the set from the properties that are not at their defaults.
 * Flush removes the requested types that are pending and asks IUserDeltaUtilities to build one
 * sendable update for each of them. Flushing raises no event, and Dispose detaches from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    internal sealed class UserDelta : IUserDelta
    {
        /// <summary>
        /// The 23 update types requested by the parameterless Flush; a pending type not in this
        /// list stays pending through that call.
        /// </summary>
        private static readonly IEnumerable<UserUpdateType> AllUserUpdateTypes = new[]
        {
            UserUpdateType.DisplayNameUpdate,
            UserUpdateType.PresenceUpdate,
            UserUpdateType.CompanyUpdate,
            UserUpdateType.DepartmentUpdate,
            UserUpdateType.DeviceTypeUpdate,
            UserUpdateType.EndpointLocationUpdate,
            UserUpdateType.EmailUpdate,
            UserUpdateType.EnabledUpdate,
            UserUpdateType.IsAgentUpdate,
            UserUpdateType.IsExternalUpdate,
            UserUpdateType.JobTitleUpdate,
            UserUpdateType.LastActiveUpdate,
            UserUpdateType.MeetingLocationUpdate,
            UserUpdateType.MeetingSubjectUpdate,
            UserUpdateType.PersonalNoteUpdate,
            UserUpdateType.PersonalWebUrlUpdate,
            UserUpdateType.PhoneNumberUpdate,
            UserUpdateType.PhysicalAddressUpdate,
            UserUpdateType.PresenceActivityUpdate,
            UserUpdateType.TimeZoneUpdate,
            UserUpdateType.TimeZoneBiasUpdate,
            UserUpdateType.OfficeLocationUpdate,
            UserUpdateType.PhotoUrlUpdate
        }.CreateEnumerable();

        /// <summary>
        /// Types changed or reverted but not yet returned by Flush; being a set, a type marked
        /// pending twice is still sent once.
        /// </summary>
        private readonly HashSet<UserUpdateType> nonFlushedSendableUserUpdateTypes;
        private readonly IUserModel userModel;
        private readonly IUserDeltaUtilities userDeltaUtilities;


        public UserDelta(IUserModel userModel, IUserDeltaUtilities userDeltaUtilities)
        {
            AssertionHelper.NotNull(userModel, nameof(userModel));
            AssertionHelper.NotNull(userDeltaUtilities, nameof(userDeltaUtilities));

            this.userModel = userModel;
            this.userDeltaUtilities = userDeltaUtilities;
            // The handler stays attached until Dispose removes it.
            this.userModel.PropertiesChanged += OnPropertiesChanged;

            nonFlushedSendableUserUpdateTypes = new HashSet<UserUpdateType>();
        }


        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;


        /// <inheritdoc />
        public void Dispose()
        {
            userModel.PropertiesChanged -= OnPropertiesChanged;
        }

        /// <inheritdoc />
        public void Revert()
        {
            // Clearing first leaves the set holding only the non-default types afterwards. If
            // there are none, the set stays empty and no event is raised.
            nonFlushedSendableUserUpdateTypes.Clear();
            IEnumerable<UserUpdateType> updateTypesForNonDefaultProperties =
                this.userDeltaUtilities.GetUserUpdateTypesForNonDefaultProperties(userModel);

            if (!updateTypesForNonDefaultProperties.Any())
            {
                Logger.Verbose(
                    "Abandoning declaring delta in user '{0}' as changed as reverting of the full delta for the user did not generate any non-flushed update types for non-default properties.",
                    this.userModel.Id);
                return;
            }

            Logger.Verbose(
                "Declaring delta in user '{0}' as changed as reverting of the full delta for user generated non-flushed update types for all non-default properties of '{1}'.",
                this.userModel.Id, string.Join(", ", updateTypesForNonDefaultProperties));

            // This path raises DeltaChanged, like the partial revert.
            foreach (UserUpdateType userUpdateType in updateTypesForNonDefaultProperties)
            {
                nonFlushedSendableUserUpdateTypes.Add(userUpdateType);
            }

            this.SafeRaise(ref DeltaChanged, new DeltaChangedEventArgs<object>(this.userModel.Id, null));
        }

        /// <inheritdoc />
        public void Revert(IEnumerable<AbstractUserUpdate> sendableUserUpdates)
        {
            AssertionHelper.NotNull(sendableUserUpdates, nameof(sendableUserUpdates));

            // Each sendable update is mapped back to its type; Select is lazy, so the mapping runs
            // whenever the sequence is enumerated.
            IEnumerable<UserUpdateType> updateTypes =
                sendableUserUpdates.Select(this.userDeltaUtilities.GetUpdateTypeFromUpdate);

            // Example: with {Email} pending, reverting updates of Email and Presence adds
            // Presence, so the call returns true and DeltaChanged is raised. If both were already
            // pending it returns false and nothing is raised.
            if (!SetUserUpdateTypesAsNotFlushed(updateTypes))
            {
                Logger.Verbose(
                    "Abandoning declaring delta of user '{0}' as changed as non-flushed update types were not change by reverting user update types '{1}'. The non-flushed user update types are '{2}'.",
                    userModel.Id, string.Join(", ", updateTypes),
                    string.Join(", ", nonFlushedSendableUserUpdateTypes));
                return;
            }

            Logger.Verbose(
                "Declaring delta in user '{0}' as changed as non-flushed update types were changed from reverting user update types '{1}'. The non-flushed user update types are '{2}'.",
                userModel.Id, string.Join(", ", updateTypes), string.Join(", ", nonFlushedSendableUserUpdateTypes));

            this.SafeRaise(ref DeltaChanged, new DeltaChangedEventArgs<object>(this.userModel.Id, null));
        }

        /// <inheritdoc />
        public IEnumerable<AbstractUserUpdate> Flush()
        {
            return Flush(AllUserUpdateTypes);
        }

        /// <inheritdoc />
        public IEnumerable<AbstractUserUpdate> Flush(IEnumerable<UserUpdateType> userUpdateTypes)
        {
            AssertionHelper.NotNull(userUpdateTypes, nameof(userUpdateTypes));

            // Remove both tests and takes out a type, so only pending types pass and they stop
            // being pending. ToList runs the filter exactly once; enumerating the lazy query again
            // would call Remove again and find nothing. Example: with {Email, Presence} pending, a
            // request of [Email, JobTitle, Email] gives [Email] and leaves {Presence}.
            var actuallyCommittedUpdateTypes = userUpdateTypes
                .Where(userUpdateType => nonFlushedSendableUserUpdateTypes.Remove(userUpdateType))
                .ToList();

            // None of the requested types was pending, so an empty sequence is returned and the
            // set is unchanged.
            if (!actuallyCommittedUpdateTypes.Any())
            {
                Logger.Verbose(
                    "Flushing empty user updates for requested update types '{0}' for user '{1}' as no update types were marked as non-flushed. The non-flushed user update types are '{2}'.",
                    string.Join(", ", userUpdateTypes), userModel.Id,
                    nonFlushedSendableUserUpdateTypes.Any()
                        ? string.Join(", ", nonFlushedSendableUserUpdateTypes)
                        : "<none>");

                return Enumerable.Empty<AbstractUserUpdate>();
            }

            Logger.Verbose(
                "Flushing user update types '{0}' for requested update types '{1}' for user '{2}'. The non-flushed user update types are '{3}'.",
                string.Join(", ", actuallyCommittedUpdateTypes), string.Join(", ", userUpdateTypes), userModel.Id,
                nonFlushedSendableUserUpdateTypes.Any()
                    ? string.Join(", ", nonFlushedSendableUserUpdateTypes)
                    : "<none>");

            // ToList builds the updates now, once per committed type, rather than each time the
            // caller enumerates the result.
            return actuallyCommittedUpdateTypes
                .Select(userUpdateType =>
                    this.userDeltaUtilities.CreateSendableUserUpdate(userUpdateType, userModel)).ToList();
        }


        private void OnPropertiesChanged(object sender, UserPropertiesChangedEventArgs userPropertiesChangedEventArgs)
        {
            UserProperties changedUserProperties = userPropertiesChangedEventArgs.UserProperties;

            // Changed properties are translated to update types; types already pending do not
            // count as a change.
            IEnumerable<UserUpdateType> userUpdateTypes =
                this.userDeltaUtilities.GetUserUpdateTypes(changedUserProperties);

            if (!SetUserUpdateTypesAsNotFlushed(userUpdateTypes))
            {
                Logger.Verbose(
                    "Abandoning declaring delta for user '{0}' as changed during handling of notification of changed properties '{1}' as all of the corresponding update types '{2}' were already marked as non-flushed. The non-flushed user update types are '{3}'.",
                    this.userModel.Id, changedUserProperties, string.Join(", ", userUpdateTypes),
                    string.Join(", ", this.nonFlushedSendableUserUpdateTypes));

                return;
            }

            Logger.Verbose(
                "Declaring delta for user '{0}' as changed as final step of handling of notification of changed properties '{1}' as at least one of the corresponding update types '{2}' were already marked as non-flushed. The non-flushed user update types are '{3}'.",
                this.userModel.Id, changedUserProperties, string.Join(", ", userUpdateTypes), string.Join(", ", this.nonFlushedSendableUserUpdateTypes));

            this.SafeRaise(ref this.DeltaChanged, new DeltaChangedEventArgs<object>(this.userModel.Id, null));
        }

        /// <summary>
        /// Add is evaluated before || so it runs for every type; with current || Add, adding would
        /// stop after the first newly added type. The result is true when at least one type was not
        /// pending before. Example: with {Email} pending, input [Email, JobTitle] yields false then
        /// true, so JobTitle is added and the result is true.
        /// </summary>
        private bool SetUserUpdateTypesAsNotFlushed(IEnumerable<UserUpdateType> userUpdateTypes)
        {
            AssertionHelper.NotNull(userUpdateTypes, nameof(userUpdateTypes));

            bool atLeastOneUpdateTypeSetAsNotFlushed = userUpdateTypes.Aggregate(false,
                (current, sendableUserUpdateType) =>
                    this.nonFlushedSendableUserUpdateTypes.Add(sendableUserUpdateType) || current);
            return atLeastOneUpdateTypeSetAsNotFlushed;
        }
    }
}
