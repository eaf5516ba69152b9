/*
 * Keeps this client's view of one user's profile, presence and photo, and updates it from batches
 * of metadata that arrive through the connector's metadata event. Each batch is walked in order.
 * Every item is matched by its runtime type, compared with the current value, and applied only
 * when it differs, and a flag bit is collected for each property that changed. The photo URL is
 * worked out at the end of a batch from two separately received inputs: a URL formatted from a
 * photo ID, and a flag saying whether a photo may be shown. One PropertiesChanged event per batch
 * carries all changed bits, and no event is raised when nothing changed. Display name and
 * subscription state can also be set directly, each raising its own single-bit event. The instance
 * stays attached to the connector from construction until Dispose.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DeviceType = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.DeviceType;
    using PhoneNumber = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PhoneNumber;
    using PhysicalAddress = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PhysicalAddress;
    using PresenceActivity = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PresenceActivity;
    using PresenceState = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users.PresenceState;

    /// <summary>
    /// Holds its state only in the public properties and the two private photo fields. Every change
    /// goes through Update, UpdateDisplayName or UpdateSubscriptionState, which is where change
    /// detection and event raising happen.
    /// </summary>
    internal sealed class UserModel : IUserModel, IDisposable
    {
        // Private members
        private readonly IUserPhotoUrlFormatter userPhotoUrlFormatter;
        /// <summary>
        /// Kept so that Dispose can remove the same handler the constructor added. The model makes
        /// no other use of it.
        /// </summary>
        private readonly IConnector connector;
        /// <summary>
        /// Last URL produced from a photo ID. It is stored even while photos are not allowed, so
        /// re-enabling photos later can expose it without a new photo ID. It is null until a photo
        /// ID arrives, or after formatting fails.
        /// </summary>
        private string photoUrl;
        /// <summary>
        /// Starts true, so a photo ID received before any photo state is shown at once. It acts as
        /// the gate between photoUrl and the public PhotoUrl.
        /// </summary>
        private bool isPhotoAllowed;

        // Public constructors
        public UserModel(string userId, IConnector connector, IUserPhotoUrlFormatter userPhotoUrlFormatter)
        {
            // All three arguments are checked before any field is set or the handler is attached.
            AssertionHelper.NotNull(userId, "userId");
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(userPhotoUrlFormatter, "userPhotoUrlFormatter");
            
            this.Id = userId;
            this.connector = connector;
            this.userPhotoUrlFormatter = userPhotoUrlFormatter;
            // Value-type properties and the phone list get explicit defaults here. String
            // properties, PhysicalAddress, LastActiveTime, TimeZoneBias and PhotoUrl start null,
            // so metadata carrying null for them counts as no change. IsExternal and IsAgent start
            // false.
            this.Presence = PresenceState.Unknown;
            this.SubscriptionState = SubscriptionState.Initial;
            // An empty list rather than null, so the SequenceEqual comparison in Update has
            // something to compare against on the first phone number item. An empty incoming list
            // is then ignored.
            this.PhoneNumbers = new List<PhoneNumber>();
            this.DeviceType = DeviceType.Undefined;
            this.PresenceActivity = PresenceActivity.None;
            this.isPhotoAllowed = true;

            // Attached last, once every property holds its default, so an event raised right after
            // subscription finds a fully set-up model. From here on, the connector's event holds a
            // reference to this instance until Dispose removes it.
            this.connector.UserMetadataReceived += this.OnUserMetadataReceived;
        }

        // Public events
        public event EventHandler<UserPropertiesChangedEventArgs> PropertiesChanged;

        // Public properties
        public string Id { get; }
        /// <summary>
        /// Written both by DisplayNameMetadata in Update and by UpdateDisplayName. Whichever call
        /// runs last decides the value.
        /// </summary>
        public string DisplayName { get; private set; }
        public PresenceState Presence { get; private set; }
        public string Company { get; private set; }
        public string Department { get; private set; }
        public string EmailAddress { get; private set; }
        public bool IsExternal { get; private set; }
        public string JobTitle { get; private set; }
        public string OfficeLocation { get; private set; }
        public string PersonalWebUrl { get; private set; }
        public PhysicalAddress PhysicalAddress { get; private set; }
        public PresenceActivity PresenceActivity { get; private set; }
        public string PersonalNote { get; private set; }
        public DeviceType DeviceType { get; private set; }
        public DateTimeOffset? LastActiveTime { get; private set; }
        /// <summary>
        /// Replaced as a whole, never edited in place. After the first changed phone item it holds
        /// the list built in Update.
        /// </summary>
        public IEnumerable<PhoneNumber> PhoneNumbers { get; private set; }
        public string TimeZoneName { get; private set; }
        public TimeSpan? TimeZoneBias { get; private set; }
        public bool IsAgent { get; private set; }
        public string EndpointLocation { get; private set; }
        public string MeetingLocation { get; private set; }
        public string MeetingSubject { get; private set; }
        
        /// <summary>
        /// Derived value: the stored photoUrl when photos are allowed, otherwise null. It is only
        /// recomputed at the end of an Update batch that contained photo metadata.
        /// </summary>
        public string PhotoUrl { get; private set; }
        /// <summary>
        /// Update never touches this. Only UpdateSubscriptionState changes it.
        /// </summary>
        public SubscriptionState SubscriptionState { get; private set; }

        // Public methods
        public void Dispose()
        {
            // Removes the handler added in the constructor, so metadata raised by the connector no
            // longer reaches this model. Direct calls to Update and the other update methods still
            // change the state and raise events.
            this.connector.UserMetadataReceived -= this.OnUserMetadataReceived;
        }

        /// <summary>
        /// Applies the batch in the order given. A later item of the same kind overwrites an
        /// earlier one, and each changed property's bit stays set even if a later item restores the
        /// old value. For example, a display name going 'A', then 'B', then back to 'A' in one
        /// batch still reports DisplayName as changed.
        /// </summary>
        public void Update(IEnumerable<IUserMetadata> userMetadatas)
        {
            AssertionHelper.NotNull(userMetadatas, "userMetadatas");

            // Collects one flag per property whose value actually changed. It stays None if every
            // item matched the current value or was of an unknown kind.
            var updatedProperties = UserProperties.None;
            // Set by either photo case whether or not anything differed. It makes the derived
            // PhotoUrl get recomputed after the loop.
            var isPhotoPropertyUpdated = false;
            string newPhotoUrl;

            foreach (var userMetadata in userMetadatas)
            {
                // Matches on the runtime type of each item. Types without a case reach default and
                // are logged and skipped, so a new metadata kind has no effect until it gets a
                // case here.
                switch (userMetadata)
                {
                    case DisplayNameMetadata displayNameMetadata:
                        
                        // Ordinal comparison treats two nulls as equal, so a null name on a model
                        // that has none yet is a no-op. It is also case-sensitive, so 'anna'
                        // replacing 'Anna' counts as a change.
                        if (string.Equals(this.DisplayName, displayNameMetadata.DisplayName, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of display name for user '{0}' as the display name is already '{1}'.",
                                this.Id,
                                displayNameMetadata.DisplayName,
                                this.DisplayName ?? "<none>");
                            // Moves straight to the next metadata item, skipping the assignment
                            // and the flag. Nothing follows the switch in the loop body, so this
                            // ends the item just as break would.
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of display name for user '{0}' by setting the display name to '{1}'.",
                            this.Id,
                            displayNameMetadata.DisplayName ?? "<none>");

                        this.DisplayName = displayNameMetadata.DisplayName;
                        // OR-ing keeps earlier bits, so a batch that changes display name and
                        // email yields DisplayName | EmailAddress in a single event.
                        updatedProperties |= UserProperties.DisplayName;
                        
                        break;

                    case PresenceStateMetadata presenceStateMetadata:
                        
                        // The incoming state is first converted to this layer's PresenceState, and
                        // the converted value is what gets compared, logged and stored. Two
                        // different incoming states that convert to the same value therefore count
                        // as no change.
                        if (this.Presence == PresenceStateConverter.ToUserServicesPresenceState(presenceStateMetadata.PresenceState))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of presence state for user '{0}' as the presence state is already '{1}'.",
                                this.Id,
                                PresenceStateConverter.ToUserServicesPresenceState(presenceStateMetadata.PresenceState));
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of presence state for user '{0}' by setting the presence state to '{1}'.",
                            this.Id,
                            PresenceStateConverter.ToUserServicesPresenceState(presenceStateMetadata.PresenceState));

                        this.Presence = PresenceStateConverter.ToUserServicesPresenceState(presenceStateMetadata.PresenceState);
                        updatedProperties |= UserProperties.PresenceState;

                        break;

                    case EmailAddressMetadata emailAddressMetadata:
                        
                        if (string.Equals(this.EmailAddress, emailAddressMetadata.EmailAddress, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of email address for user '{0}' as the email address is already '{1}'.",
                                this.Id,
                                emailAddressMetadata.EmailAddress ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of email address for user '{0}' by setting the email address to '{1}'.",
                            this.Id,
                            emailAddressMetadata.EmailAddress ?? "<none>");

                        // Null is stored as given, so metadata with no email address clears a
                        // previously known one and flags EmailAddress.
                        this.EmailAddress = emailAddressMetadata.EmailAddress;
                        updatedProperties |= UserProperties.EmailAddress;
                        
                        break;

                    case CompanyMetadata companyMetadata:
                        
                        if (string.Equals(Company, companyMetadata.Company, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of company for user '{0}' as the company is already '{1}'.",
                                this.Id,
                                companyMetadata.Company ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of company for user '{0}' by setting the company to '{1}'.",
                            this.Id,
                            companyMetadata.Company ?? "<none>");

                        this.Company = companyMetadata.Company;
                        updatedProperties |= UserProperties.Company;
                        break;

                    case DepartmentMetadata departmentMetadata:
                        
                        if (string.Equals(Department, departmentMetadata.Department, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of department for user '{0}' as the department is already '{1}'.",
                                this.Id,
                                departmentMetadata.Department ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of department for user '{0}' by setting the department to '{1}'.",
                            this.Id,
                            departmentMetadata.Department ?? "<none>");

                        this.Department = departmentMetadata.Department;
                        updatedProperties |= UserProperties.Department;
                        break;

                    case ExternalStateMetadata isExternalMetadata:
                        
                        // Plain bool comparison. Since IsExternal starts false, a first item
                        // saying false is ignored and raises nothing.
                        if (this.IsExternal == isExternalMetadata.IsExternal)
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of external state for user '{0}' as the external state is already '{1}'.",
                                this.Id,
                                isExternalMetadata.IsExternal);
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of external state for user '{0}' by setting the external state to '{1}'.",
                            this.Id,
                            isExternalMetadata.IsExternal);

                        this.IsExternal = isExternalMetadata.IsExternal;
                        updatedProperties |= UserProperties.IsExternal;
                        break;

                    case JobTitleMetadata jobTitleMetadata:
                        
                        if (string.Equals(JobTitle, jobTitleMetadata.JobTitle, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of job title for user '{0}' as the job title is already '{1}'.",
                                this.Id,
                                jobTitleMetadata.JobTitle ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of job title for user '{0}' by setting the job title to '{1}'.",
                            this.Id,
                            jobTitleMetadata.JobTitle ?? "<none>");

                        this.JobTitle = jobTitleMetadata.JobTitle;
                        updatedProperties |= UserProperties.JobTitle;
                        break;

                    case OfficeLocationMetadata officeLocationMetadata:
                        
                        // The metadata member is Location, and it is stored into OfficeLocation.
                        // Other location cases below write to their own properties.
                        if (string.Equals(OfficeLocation, officeLocationMetadata.Location, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of office location for user '{0}' as the office location is already '{1}'.",
                                this.Id,
                                officeLocationMetadata.Location ?? "<none>");
                            continue;
                        }
                        
                        Logger.Verbose(
                            @"Handling metadata update of office location for user '{0}' by setting the office location to '{1}'.",
                            this.Id,
                            officeLocationMetadata.Location ?? "<none>");

                        this.OfficeLocation = officeLocationMetadata.Location;
                        updatedProperties |= UserProperties.OfficeLocation;
                        break;

                    case PersonalWebUrlMetadata personalWebUrlMetadata:
                        
                        if (string.Equals(PersonalWebUrl, personalWebUrlMetadata.Url, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of personal web URL for user '{0}' as the personal web URL is already '{1}'.",
                                this.Id,
                                personalWebUrlMetadata.Url ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of personal web URL for user '{0}' by setting the personal web URL to '{1}'.",
                            this.Id,
                            personalWebUrlMetadata.Url ?? "<none>");

                        this.PersonalWebUrl = personalWebUrlMetadata.Url;
                        updatedProperties |= UserProperties.PersonalWebUrl;
                        break;

                    case PhysicalAddressMetadata physicalAddressMetadata:
                        // The null-conditional gives null when the metadata carries no address, so
                        // an absent address clears PhysicalAddress. Otherwise the result of
                        // ToPhysicalAddres is what gets compared and stored.
                        var newPhysicalAddress = physicalAddressMetadata.PhysicalAddress?.ToPhysicalAddres();
                        
                        // object.Equals returns true when both are null and false when only one
                        // is. Otherwise it defers to PhysicalAddress.Equals, so whether an
                        // equal-looking address counts as unchanged depends on that type's
                        // equality.
                        if (object.Equals(this.PhysicalAddress, newPhysicalAddress))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of physical address for user '{0}' as the physical address is already '{1}'.",
                                this.Id,
                                newPhysicalAddress?.ToString() ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of physical address for user '{0}' by setting the physical address to '{1}'.",
                            this.Id,
                            newPhysicalAddress?.ToString() ?? "<none>");

                        this.PhysicalAddress = newPhysicalAddress;
                        updatedProperties |= UserProperties.PhysicalAddress;
                        break;

                    case PresenceActivityMetadata presenceActivityMetadata:
                        // Converted before comparing, as with presence state, so the old and new
                        // values are both of this layer's PresenceActivity type.
                        var newPresenceActivity = ModelTypeConverter.ToPresenceActivity(presenceActivityMetadata.PresenceActivity);

                        if (object.Equals(this.PresenceActivity, newPresenceActivity))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of presence activity for user '{0}' as the presence activity is already '{1}'.",
                                this.Id,
                                newPresenceActivity);
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of presence activity for user '{0}' by setting the presence activity to '{1}'.",
                            this.Id,
                            newPresenceActivity);

                        this.PresenceActivity = newPresenceActivity;
                        updatedProperties |= UserProperties.PresenceActivity;
                        break;

                    case UserNoteMetadata personalNoteMetadata:

                        if (string.Equals(this.PersonalNote, personalNoteMetadata.Note, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of personal note for user '{0}' as the personal note is already '{1}'.",
                                this.Id,
                                personalNoteMetadata.Note ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of personal note for user '{0}' by setting the personal note to '{1}'.",
                            this.Id,
                            personalNoteMetadata.Note ?? "<none>");

                        this.PersonalNote = personalNoteMetadata.Note;
                        updatedProperties |= UserProperties.PersonalNote;
                        break;

                    case DeviceTypeMetadata deviceTypeMetadata:
                        // The alias at the top makes DeviceType the protocol model's type. The
                        // converter maps the metadata's value onto it before the comparison.
                        var newDeviceType = ModelTypeConverter.ToDeviceType(deviceTypeMetadata.DeviceType);

                        if (this.DeviceType == newDeviceType)
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of device type for user '{0}' as the device type is already '{1}'.",
                                this.Id,
                                newDeviceType);
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of device type for user '{0}' by setting the device type to '{1}'.",
                            this.Id,
                            newDeviceType);

                        this.DeviceType = newDeviceType;
                        updatedProperties |= UserProperties.DeviceType;
                        break;

                    case LastActiveTimeMetadata lastActiveTimeMetadata:
                        var newLastActiveTime = lastActiveTimeMetadata.Timestamp;

                        // Lifted equality on DateTimeOffset?: two nulls are equal, null against a
                        // value is not, and two values are compared by the instant they denote. So
                        // 10:00 +00:00 followed by 12:00 +02:00 counts as unchanged and raises
                        // nothing.
                        if (this.LastActiveTime == newLastActiveTime)
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of last active time for user '{0}' as the last active time is already '{1}'.",
                                this.Id,
                                newLastActiveTime?.ToString() ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of last active time for user '{0}' by setting the last active time to '{1}'.",
                            this.Id,
                            newLastActiveTime?.ToString() ?? "<none>");

                        this.LastActiveTime = newLastActiveTime;
                        updatedProperties |= UserProperties.LastActiveTime;
                        break;

                    case PhoneNumbersMetadata phoneNumbersMetadata:
                        // Materialised into a list up front, so the comparison, both log texts and
                        // the stored property all use the same converted items and the conversion
                        // runs once.
                        var newPhoneNumbers = phoneNumbersMetadata.PhoneNumbers.Select(pn => pn.ToPhoneNumber()).ToList();

                        // SequenceEqual compares element by element, in order, using PhoneNumber's
                        // default equality. The same numbers in a different order, say [A, B]
                        // after [B, A], count as a change and replace the whole list.
                        if (this.PhoneNumbers.SequenceEqual(newPhoneNumbers))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of phone numbers for user '{0}' as the phone numbers is already '{1}'.",
                                this.Id,
                                string.Join(", ", newPhoneNumbers));
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of phone numbers for user '{0}' by setting the phone numbers to '{1}'.",
                            this.Id,
                            string.Join(", ", newPhoneNumbers));

                        this.PhoneNumbers = newPhoneNumbers;
                        updatedProperties |= UserProperties.PhoneNumber;
                        break;

                    case TimeZoneNameMetadata timeZoneNameMetadata:
                        
                        if (string.Equals(TimeZoneName, timeZoneNameMetadata.Name, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of time zone name for user '{0}' as the time zone name is already '{1}'.",
                                this.Id,
                                timeZoneNameMetadata.Name ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of time zone name for user '{0}' by setting the time zone name to '{1}'.",
                            this.Id,
                            timeZoneNameMetadata.Name ?? "<none>");

                        this.TimeZoneName = timeZoneNameMetadata.Name;
                        updatedProperties |= UserProperties.TimeZoneName;
                        break;

                    case TimeZoneBiasMetadata timeZoneBiasMetadata:
                        
                        // Lifted TimeSpan? comparison: null equals null, so clearing an already
                        // absent bias is a no-op. A bias going from null to zero does count as a
                        // change.
                        if (this.TimeZoneBias == timeZoneBiasMetadata.TimeZoneBias)
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of time zone bias for user '{0}' as the time zone bias is already '{1}'.",
                                this.Id,
                                timeZoneBiasMetadata.TimeZoneBias?.ToString() ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of time zone bias for user '{0}' by setting the time zone bias to '{1}'.",
                            this.Id,
                            timeZoneBiasMetadata.TimeZoneBias?.ToString() ?? "<none>");

                        // Stored as the nullable value from the metadata, so null clears a
                        // previously known bias.
                        this.TimeZoneBias = timeZoneBiasMetadata.TimeZoneBias;
                        updatedProperties |= UserProperties.TimeZoneBias;
                        break;

                    case IsAgentMetadata isAgentMetadata:
                        // IsAgent starts false, so among first items only one saying true raises a
                        // change.
                        if (this.IsAgent == isAgentMetadata.IsAgent)
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of agent state for user '{0}' as the agent state is already '{1}'.",
                                this.Id,
                                isAgentMetadata.IsAgent);
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of agent state for user '{0}' by setting the agent state to '{1}'.",
                            this.Id,
                            isAgentMetadata.IsAgent);

                        this.IsAgent = isAgentMetadata.IsAgent;
                        updatedProperties |= UserProperties.IsAgent;
                        break;

                    case EndpointLocationMetadata endpointLocationMetadata:
                        if (string.Equals(this.EndpointLocation, endpointLocationMetadata.Location, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of endpoint location for user '{0}' as the endpoint location is already '{1}'.",
                                this.Id,
                                endpointLocationMetadata.Location ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of endpoint location for user '{0}' by setting the endpoint location to '{1}'.",
                            this.Id,
                            endpointLocationMetadata.Location ?? "<none>");

                        this.EndpointLocation = endpointLocationMetadata.Location;
                        updatedProperties |= UserProperties.EndpointLocation;
                        break;

                    case MeetingLocationMetadata meetingLocationMetadata:
                        if (string.Equals(this.MeetingLocation, meetingLocationMetadata.Location, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of meeting location for user '{0}' as the meeting location is already '{1}'.",
                                this.Id,
                                meetingLocationMetadata.Location ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of meeting location for user '{0}' by setting the meeting location to '{1}'.",
                            this.Id,
                            meetingLocationMetadata.Location ?? "<none>");

                        this.MeetingLocation = meetingLocationMetadata.Location;
                        updatedProperties |= UserProperties.MeetingLocation;
                        break;

                    case MeetingSubjectMetadata meetingSubjectMetadata:
                        if (string.Equals(this.MeetingSubject, meetingSubjectMetadata.Subject, StringComparison.Ordinal))
                        {
                            Logger.Verbose(
                                @"Ignoring metadata update of meeting subject for user '{0}' as the meeting subject is already '{1}'.",
                                this.Id,
                                meetingSubjectMetadata.Subject ?? "<none>");
                            continue;
                        }

                        Logger.Verbose(
                            @"Handling metadata update of meeting subject for user '{0}' by setting the meeting subject to '{1}'.",
                            this.Id,
                            meetingSubjectMetadata.Subject ?? "<none>");

                        this.MeetingSubject = meetingSubjectMetadata.Subject;
                        updatedProperties |= UserProperties.MeetingSubject;
                        break;

                    // Applied without an equality check. It only records whether a photo may be
                    // shown and marks the photo properties for recomputation; whether anything
                    // visible changed is decided after the loop.
                    case PhotoStateMetadata photoStateMetadata:
                        Logger.Verbose(
                            @"Handling metadata update of photo state for user '{0}' by setting whether a photo is allowed to '{1}'.",
                            this.Id,
                            photoStateMetadata.IsPhotoEnabled);

                        // Only the private flag is updated here. A batch that disables and then
                        // re-enables photos ends with the last state it carried.
                        this.isPhotoAllowed = photoStateMetadata.IsPhotoEnabled;
                        isPhotoPropertyUpdated = true;
                        break;

                    case PhotoIdMetadata photoIdMetadata:
                        // If formatting fails, the helper returns null and the stored URL is
                        // cleared. That hides the photo after the batch even when photos are
                        // allowed.
                        var formattedPhotoUrl = this.FormatPhotoIdMetadata(photoIdMetadata);

                        Logger.Verbose(
                            @"Handling metadata update of photo ID for user '{0}' by setting the photo URL to '{1}'.",
                            this.Id,
                            formattedPhotoUrl);

                        // Stored even while photos are disallowed, so it is ready if a later photo
                        // state enables photos.
                        this.photoUrl = formattedPhotoUrl;
                        isPhotoPropertyUpdated = true;
                        break;

                    default:
                        Logger.Verbose(
                            @"Ignoring metadata update for user '{0}' as the update '{1}' is unknown.",
                            this.Id,
                            userMetadata);
                        // The unknown item is logged with its own ToString text and adds no bit.
                        break;
                }
            }

            // Worked out from the final state of the batch. Example: a batch with photo ID X and
            // photo state false stores X's URL but computes null here. A later batch with only
            // photo state true computes X's URL, sets PhotoUrl and flags it, although no new photo
            // ID arrived.
            newPhotoUrl = this.isPhotoAllowed ? this.photoUrl : null;
            // Both conditions are required. Photo metadata must have been seen, and the computed
            // URL must differ from the current one, so resending the same photo ID or the same
            // state adds no PhotoUrl bit.
            if (isPhotoPropertyUpdated && !string.Equals(newPhotoUrl, this.PhotoUrl, StringComparison.Ordinal))
            {
                Logger.Verbose(
                    @"Handling metadata update of photo properties for user '{0}' by setting the computed photo URL to '{1}'.",
                    this.Id,
                    newPhotoUrl);

                this.PhotoUrl = newPhotoUrl;
                updatedProperties |= UserProperties.PhotoUrl;
            }

            // No event when nothing changed, which also covers an empty batch.
            if (updatedProperties == UserProperties.None)
            {
                Logger.Verbose(
                    @"Ignoring notification of changes for user '{0}' as no property was updated from received metadata updates.",
                    this.Id);
                return;
            }
            
            Logger.Verbose(
                @"Notifying of properties changed for user '{0}' with properties '{1}' from '{2}' metadata updates.",
                this.Id,
                updatedProperties,
                userMetadatas.Count());
            
            // A single event carries every changed bit of the batch. It is raised only after all
            // properties are assigned, so handlers reading the model see the whole batch applied.
            EventUtilities.SafeRaise(this, ref this.PropertiesChanged, new UserPropertiesChangedEventArgs(updatedProperties));
        }

        /// <summary>
        /// Sets the display name outside metadata processing, with the same ordinal no-change check
        /// as Update. Null is accepted and counts as a change only when the current name is not
        /// null.
        /// </summary>
        public void UpdateDisplayName(string newDisplayName)
        {
            if (string.Equals(this.DisplayName, newDisplayName, StringComparison.Ordinal))
            {
                Logger.Verbose(
                    @"Ignoring updating display name for user '{0}' as the display name is already '{1}'.",
                    this.Id,
                    newDisplayName);

                return;
            }

            // Assigned before logging and raising, so handlers already see the new name.
            this.DisplayName = newDisplayName;

            Logger.Verbose(
                @"Notifying of change of display name for user '{0}' to new display name '{1}'.",
                this.Id,
                newDisplayName);

            // Raises an event carrying only the DisplayName bit, independent of any Update batch.
            EventUtilities.SafeRaise(this, ref this.PropertiesChanged, new UserPropertiesChangedEventArgs(UserProperties.DisplayName));
        }

        /// <summary>
        /// The only path that changes SubscriptionState.
        /// </summary>
        public void UpdateSubscriptionState(SubscriptionState newSubscriptionState)
        {
            // Equals decides whether anything changed. An equal state is logged and returns
            // without an event.
            if (this.SubscriptionState.Equals(newSubscriptionState))
            {
                Logger.Verbose(
                    @"Ignoring updating subscription state for user '{0}' as the subscription state is already '{1}'.",
                    this.Id,
                    newSubscriptionState);

                return;
            }

            this.SubscriptionState = newSubscriptionState;

            Logger.Verbose(
                @"Notifying of change of subscription state for user '{0}' to new subscription state '{1}'.",
                this.Id,
                newSubscriptionState);

            // Raised after the assignment, with just the SubscriptionState bit.
            EventUtilities.SafeRaise(this, ref this.PropertiesChanged, new UserPropertiesChangedEventArgs(UserProperties.SubscriptionState));
        }

        // Private methods
        private string FormatPhotoIdMetadata(PhotoIdMetadata photoIdMetadata)
        {
            // Turns a photo ID into a URL through the injected formatter. Four specific exception
            // types are turned into a logged error and a null result. Any other exception escapes
            // to Update, which then stops with earlier items already applied and no event raised.
            AssertionHelper.NotNull(photoIdMetadata, "photoIdMetadata");

            Logger.Verbose(
                @"Attempting to handle user photo ID metdata update for user '{0}' by creating a formatted photo URL.",
                this.Id);

            try
            {
                // The formatter's result is returned as it is, with no further checks.
                return this.userPhotoUrlFormatter.GetUserPhotoUrl(photoIdMetadata.PhotoId);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error(
                    "Unable to format photo URL for photo ID metadata update for user '{0}' as an underlying dependency was disposed. See exception for details.",
                    ex,
                    this.Id);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(
                    "Unable to format photo URL for photo ID metadata update for user '{0}' as the operation was invalid. See exception for details.",
                    ex,
                    this.Id);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error(
                    "Unable to format photo URL for photo ID metadata update for user '{0}' as the operation was not supported. See exception for details.",
                    ex,
                    this.Id);
            }
            catch (CaldaVex.Core.Common.Data.SerializationException ex)
            {
                Logger.Error(
                    "Unable to format photo URL for photo ID metadata update for user '{0}' as the photo ID could not be serialized. See exception for details.",
                    ex,
                    this.Id);
            }

            // Reached only after one of the caught exceptions. Update stores this null as the
            // photo URL, so the user shows no photo.
            return null;
        }

        /// <summary>
        /// Handler on the connector's metadata event. Every update the connector raises reaches
        /// this handler, so it first checks that the update is for this user.
        /// </summary>
        private void OnUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            var update = userMetadataReceivedEventArgs.Update;
            // Case-insensitive ordinal match, so an update for 'User1' reaches the model whose Id
            // is 'user1'. Updates for other users are dropped without logging.
            if (!update.UserId.Equals(this.Id, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var userMetadatas = update.Metadata;

            Logger.Verbose(
                @"Handling receipt of user metadata for user '{0}' with '{1}' updates by updating the model.",
                this.Id,
                userMetadatas.Count());

            // Hands off to Update, so metadata from the connector and direct calls share the same
            // change detection, photo derivation and single batched event.
            this.Update(userMetadatas);
        }
    }
}
