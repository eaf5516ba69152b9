namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Runtime;
    using Model.Users;
    using Protocol.Model.Users;

    /// <summary>
    /// Utilities for the user delta: maps changed user properties to update types, and update types
    /// to the protocol updates built from the model's current values. A user counts as enabled once
    /// information about it has been obtained.
    /// </summary>
    internal sealed class UserDeltaUtilities : IUserDeltaUtilities
    {
        /// <summary>
        /// Creates the protocol update of the given type from the model's current values.
        /// </summary>
        /// <param name="userUpdateType">The type of update.</param>
        /// <param name="userModel">The user model. Non-<c>null</c>.</param>
        /// <returns>The update.</returns>
        public AbstractUserUpdate CreateSendableUserUpdate(UserUpdateType userUpdateType, IUserModel userModel)
        {
            AssertionHelper.NotNull(userModel, "userModel");

            switch (userUpdateType)
            {
                case UserUpdateType.DisplayNameUpdate:
                    return new DisplayNameUpdate(userModel.DisplayName);

                case UserUpdateType.EnabledUpdate:
                    return new EnabledUpdate(userModel.SubscriptionState != SubscriptionState.Initial);

                case UserUpdateType.PresenceUpdate:
                    return new PresenceStateUpdate(userModel.Presence);

                case UserUpdateType.CompanyUpdate:
                    return new CompanyUpdate(userModel.Company);

                case UserUpdateType.DepartmentUpdate:
                    return new DepartmentUpdate(userModel.Department);

                case UserUpdateType.EmailUpdate:
                    return new EmailAddressUpdate(userModel.EmailAddress);

                case UserUpdateType.IsExternalUpdate:
                    return new IsExternalUpdate(userModel.IsExternal);

                case UserUpdateType.JobTitleUpdate:
                    return new JobTitleUpdate(userModel.JobTitle);

                case UserUpdateType.OfficeLocationUpdate:
                    return new OfficeLocationUpdate(userModel.OfficeLocation);

                case UserUpdateType.PersonalWebUrlUpdate:
                    return new PersonalWebUrlUpdate(userModel.PersonalWebUrl);

                case UserUpdateType.PhysicalAddressUpdate:
                    return new PhysicalAddressUpdate(userModel.PhysicalAddress);

                case UserUpdateType.PresenceActivityUpdate:
                    return new PresenceActivityUpdate(userModel.PresenceActivity);

                case UserUpdateType.PersonalNoteUpdate:
                    return new PersonalNoteUpdate(userModel.PersonalNote);

                case UserUpdateType.DeviceTypeUpdate:
                    return new DeviceTypeUpdate(userModel.DeviceType);

                case UserUpdateType.LastActiveUpdate:
                    return new LastActiveTimeUpdate(userModel.LastActiveTime?.ToUnixTimeMilliseconds());

                case UserUpdateType.PhoneNumberUpdate:
                    return new PhoneNumbersUpdate(userModel.PhoneNumbers);

                case UserUpdateType.TimeZoneUpdate:
                    return new TimeZoneNameUpdate(userModel.TimeZoneName);

                case UserUpdateType.TimeZoneBiasUpdate:
                    return new TimeZoneBiasUpdate((long?)userModel.TimeZoneBias?.TotalMinutes);

                case UserUpdateType.IsAgentUpdate:
                    return new IsAgentUpdate(userModel.IsAgent);

                case UserUpdateType.EndpointLocationUpdate:
                    return new EndpointLocationUpdate(userModel.EndpointLocation);

                case UserUpdateType.MeetingLocationUpdate:
                    return new MeetingLocationUpdate(userModel.MeetingLocation);

                case UserUpdateType.MeetingSubjectUpdate:
                    return new MeetingSubjectUpdate(userModel.MeetingSubject);

                case UserUpdateType.PhotoUrlUpdate:
                    return new PhotoUrlUpdate(userModel.PhotoUrl);

                default:
                    throw new ArgumentException(string.Format("Cannot create sendable user update for unrecognized user update type '{0}'.", userUpdateType), "userUpdateType");
            }
        }

        /// <summary>
        /// Gets the update types of the properties that differ from their initial values, which are
        /// the ones a client that knows nothing of the user needs.
        /// </summary>
        /// <param name="userModel">The user model. Non-<c>null</c>.</param>
        /// <returns>The update types.</returns>
        public IEnumerable<UserUpdateType> GetUserUpdateTypesForNonDefaultProperties(IUserModel userModel)
        {
            AssertionHelper.NotNull(userModel, "userModel");

            var userUpdateTypes = new List<UserUpdateType>();
            if (userModel.DisplayName != null)
            {
                userUpdateTypes.Add(UserUpdateType.DisplayNameUpdate);
            }

            if (userModel.SubscriptionState != SubscriptionState.Initial)
            {
                userUpdateTypes.Add(UserUpdateType.EnabledUpdate);
            }

            if (userModel.Presence != PresenceState.Unknown)
            {
                userUpdateTypes.Add(UserUpdateType.PresenceUpdate);
            }

            if (userModel.Company != null)
            {
                userUpdateTypes.Add(UserUpdateType.CompanyUpdate);
            }

            if (userModel.Department != null)
            {
                userUpdateTypes.Add(UserUpdateType.DepartmentUpdate);
            }

            if (userModel.EmailAddress != null)
            {
                userUpdateTypes.Add(UserUpdateType.EmailUpdate);
            }

            if (userModel.IsExternal)
            {
                userUpdateTypes.Add(UserUpdateType.IsExternalUpdate);
            }

            if (userModel.JobTitle != null)
            {
                userUpdateTypes.Add(UserUpdateType.JobTitleUpdate);
            }

            if (userModel.OfficeLocation != null)
            {
                userUpdateTypes.Add(UserUpdateType.OfficeLocationUpdate);
            }

            if (userModel.PersonalWebUrl != null)
            {
                userUpdateTypes.Add(UserUpdateType.PersonalWebUrlUpdate);
            }

            if (userModel.PhysicalAddress != null)
            {
                userUpdateTypes.Add(UserUpdateType.PhysicalAddressUpdate);
            }

            if (userModel.PresenceActivity != PresenceActivity.None)
            {
                userUpdateTypes.Add(UserUpdateType.PresenceActivityUpdate);
            }

            if (userModel.PersonalNote != null)
            {
                userUpdateTypes.Add(UserUpdateType.PersonalNoteUpdate);
            }

            if (userModel.DeviceType != DeviceType.Undefined)
            {
                userUpdateTypes.Add(UserUpdateType.DeviceTypeUpdate);
            }

            if (userModel.LastActiveTime != null)
            {
                userUpdateTypes.Add(UserUpdateType.LastActiveUpdate);
            }

            if (userModel.PhoneNumbers.Any())
            {
                userUpdateTypes.Add(UserUpdateType.PhoneNumberUpdate);
            }

            if (userModel.TimeZoneName != null)
            {
                userUpdateTypes.Add(UserUpdateType.TimeZoneUpdate);
            }

            if (userModel.TimeZoneBias != null)
            {
                userUpdateTypes.Add(UserUpdateType.TimeZoneBiasUpdate);
            }

            if (userModel.IsAgent)
            {
                userUpdateTypes.Add(UserUpdateType.IsAgentUpdate);
            }

            if (userModel.EndpointLocation != null)
            {
                userUpdateTypes.Add(UserUpdateType.EndpointLocationUpdate);
            }

            if (userModel.MeetingLocation != null)
            {
                userUpdateTypes.Add(UserUpdateType.MeetingLocationUpdate);
            }

            if (userModel.MeetingSubject != null)
            {
                userUpdateTypes.Add(UserUpdateType.MeetingSubjectUpdate);
            }

            if (userModel.PhotoUrl != null)
            {
                userUpdateTypes.Add(UserUpdateType.PhotoUrlUpdate);
            }

            return userUpdateTypes;
        }

        /// <summary>
        /// Gets the update type of the given update; the inverse of <see cref="CreateSendableUserUpdate"/>.
        /// </summary>
        /// <param name="userUpdate">The update. Non-<c>null</c>.</param>
        /// <returns>The update type.</returns>
        public UserUpdateType GetUpdateTypeFromUpdate(AbstractUserUpdate userUpdate)
        {
            AssertionHelper.NotNull(userUpdate, "userUpdate");

            if (userUpdate is DisplayNameUpdate)
            {
                return UserUpdateType.DisplayNameUpdate;
            }

            if (userUpdate is EnabledUpdate)
            {
                return UserUpdateType.EnabledUpdate;
            }

            if (userUpdate is PresenceStateUpdate)
            {
                return UserUpdateType.PresenceUpdate;
            }

            if (userUpdate is CompanyUpdate)
            {
                return UserUpdateType.CompanyUpdate;
            }

            if (userUpdate is DepartmentUpdate)
            {
                return UserUpdateType.DepartmentUpdate;
            }

            if (userUpdate is EmailAddressUpdate)
            {
                return UserUpdateType.EmailUpdate;
            }

            if (userUpdate is IsExternalUpdate)
            {
                return UserUpdateType.IsExternalUpdate;
            }

            if (userUpdate is JobTitleUpdate)
            {
                return UserUpdateType.JobTitleUpdate;
            }

            if (userUpdate is OfficeLocationUpdate)
            {
                return UserUpdateType.OfficeLocationUpdate;
            }

            if (userUpdate is PersonalWebUrlUpdate)
            {
                return UserUpdateType.PersonalWebUrlUpdate;
            }

            if (userUpdate is PhysicalAddressUpdate)
            {
                return UserUpdateType.PhysicalAddressUpdate;
            }

            if (userUpdate is PresenceActivityUpdate)
            {
                return UserUpdateType.PresenceActivityUpdate;
            }

            if (userUpdate is PersonalNoteUpdate)
            {
                return UserUpdateType.PersonalNoteUpdate;
            }

            if (userUpdate is DeviceTypeUpdate)
            {
                return UserUpdateType.DeviceTypeUpdate;
            }

            if (userUpdate is LastActiveTimeUpdate)
            {
                return UserUpdateType.LastActiveUpdate;
            }

            if (userUpdate is PhoneNumbersUpdate)
            {
                return UserUpdateType.PhoneNumberUpdate;
            }

            if (userUpdate is TimeZoneNameUpdate)
            {
                return UserUpdateType.TimeZoneUpdate;
            }

            if (userUpdate is TimeZoneBiasUpdate)
            {
                return UserUpdateType.TimeZoneBiasUpdate;
            }

            if (userUpdate is IsAgentUpdate)
            {
                return UserUpdateType.IsAgentUpdate;
            }

            if (userUpdate is EndpointLocationUpdate)
            {
                return UserUpdateType.EndpointLocationUpdate;
            }

            if (userUpdate is MeetingLocationUpdate)
            {
                return UserUpdateType.MeetingLocationUpdate;
            }

            if (userUpdate is MeetingSubjectUpdate)
            {
                return UserUpdateType.MeetingSubjectUpdate;
            }

            if (userUpdate is PhotoUrlUpdate)
            {
                return UserUpdateType.PhotoUrlUpdate;
            }

            throw new ArgumentException(string.Format("Cannot get user update type for unrecognized update '{0}'.", userUpdate), "userUpdate");
        }

        /// <summary>
        /// Gets the update types of the changed properties.
        /// </summary>
        /// <param name="userProperties">The changed properties.</param>
        /// <returns>The update types.</returns>
        public IEnumerable<UserUpdateType> GetUserUpdateTypes(UserProperties userProperties)
        {
            var userUpdateTypes = new List<UserUpdateType>();
            if (userProperties.HasFlag(UserProperties.DisplayName))
            {
                userUpdateTypes.Add(UserUpdateType.DisplayNameUpdate);
            }

            if (userProperties.HasFlag(UserProperties.SubscriptionState))
            {
                userUpdateTypes.Add(UserUpdateType.EnabledUpdate);
            }

            if (userProperties.HasFlag(UserProperties.PresenceState))
            {
                userUpdateTypes.Add(UserUpdateType.PresenceUpdate);
            }

            if (userProperties.HasFlag(UserProperties.Company))
            {
                userUpdateTypes.Add(UserUpdateType.CompanyUpdate);
            }

            if (userProperties.HasFlag(UserProperties.Department))
            {
                userUpdateTypes.Add(UserUpdateType.DepartmentUpdate);
            }

            if (userProperties.HasFlag(UserProperties.EmailAddress))
            {
                userUpdateTypes.Add(UserUpdateType.EmailUpdate);
            }

            if (userProperties.HasFlag(UserProperties.IsExternal))
            {
                userUpdateTypes.Add(UserUpdateType.IsExternalUpdate);
            }

            if (userProperties.HasFlag(UserProperties.JobTitle))
            {
                userUpdateTypes.Add(UserUpdateType.JobTitleUpdate);
            }

            if (userProperties.HasFlag(UserProperties.OfficeLocation))
            {
                userUpdateTypes.Add(UserUpdateType.OfficeLocationUpdate);
            }

            if (userProperties.HasFlag(UserProperties.PersonalWebUrl))
            {
                userUpdateTypes.Add(UserUpdateType.PersonalWebUrlUpdate);
            }

            if (userProperties.HasFlag(UserProperties.PhysicalAddress))
            {
                userUpdateTypes.Add(UserUpdateType.PhysicalAddressUpdate);
            }

            if (userProperties.HasFlag(UserProperties.PresenceActivity))
            {
                userUpdateTypes.Add(UserUpdateType.PresenceActivityUpdate);
            }

            if (userProperties.HasFlag(UserProperties.PersonalNote))
            {
                userUpdateTypes.Add(UserUpdateType.PersonalNoteUpdate);
            }

            if (userProperties.HasFlag(UserProperties.DeviceType))
            {
                userUpdateTypes.Add(UserUpdateType.DeviceTypeUpdate);
            }

            if (userProperties.HasFlag(UserProperties.LastActiveTime))
            {
                userUpdateTypes.Add(UserUpdateType.LastActiveUpdate);
            }

            if (userProperties.HasFlag(UserProperties.PhoneNumber))
            {
                userUpdateTypes.Add(UserUpdateType.PhoneNumberUpdate);
            }

            if (userProperties.HasFlag(UserProperties.TimeZoneName))
            {
                userUpdateTypes.Add(UserUpdateType.TimeZoneUpdate);
            }

            if (userProperties.HasFlag(UserProperties.TimeZoneBias))
            {
                userUpdateTypes.Add(UserUpdateType.TimeZoneBiasUpdate);
            }

            if (userProperties.HasFlag(UserProperties.IsAgent))
            {
                userUpdateTypes.Add(UserUpdateType.IsAgentUpdate);
            }

            if (userProperties.HasFlag(UserProperties.EndpointLocation))
            {
                userUpdateTypes.Add(UserUpdateType.EndpointLocationUpdate);
            }

            if (userProperties.HasFlag(UserProperties.MeetingLocation))
            {
                userUpdateTypes.Add(UserUpdateType.MeetingLocationUpdate);
            }

            if (userProperties.HasFlag(UserProperties.MeetingSubject))
            {
                userUpdateTypes.Add(UserUpdateType.MeetingSubjectUpdate);
            }

            if (userProperties.HasFlag(UserProperties.PhotoUrl))
            {
                userUpdateTypes.Add(UserUpdateType.PhotoUrlUpdate);
            }

            return userUpdateTypes;
        }
    }
}
