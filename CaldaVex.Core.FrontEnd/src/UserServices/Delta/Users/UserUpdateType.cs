/*
 * Names each kind of user update that the delta code builds, flushes or reverts.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Users
{
    internal enum UserUpdateType
    {
        /// <summary>
        /// Members take implicit values counting up from zero. Reordering or inserting a member
        /// shifts the number of every member after it.
        /// </summary>
        DisplayNameUpdate,
        EnabledUpdate,
        PresenceUpdate,
        CompanyUpdate,
        DepartmentUpdate,
        EmailUpdate,
        IsExternalUpdate,
        JobTitleUpdate,
        OfficeLocationUpdate,
        PersonalWebUrlUpdate,
        PhysicalAddressUpdate,
        PresenceActivityUpdate,
        PersonalNoteUpdate,
        DeviceTypeUpdate,
        LastActiveUpdate,
        PhoneNumberUpdate,
        TimeZoneUpdate,
        TimeZoneBiasUpdate,
        IsAgentUpdate,
        EndpointLocationUpdate,
        MeetingLocationUpdate,
        MeetingSubjectUpdate,
        PhotoUrlUpdate,
    }
}
