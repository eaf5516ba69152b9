/*
 * Turns one user's presence notification data (contact card, personal and out-of-office notes,
 * source network, aggregated presence state and presence categories) into a flat list of user
 * metadata entries. ExtractMetadata is the entry point and builds the list in a fixed order:
 * contact-card entries first, then at most one note entry, then aggregated-state entries, and
 * finally an external-state flag. Two private iterator methods do the per-source work with yield
 * return. ExtractMetadata drains both of them inside the call, so their logging, photo-id reading,
 * link normalizing and phone sanitizing all finish before it returns. The three injected
 * collaborators are stored in readonly fields and are used only on the contact-card path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.UserPhotos;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using WrappedPresenceActivity = CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence.WrappedPresenceActivity;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Has no mutable state of its own; each ExtractMetadata call builds and returns a new list.
    /// </summary>
    internal sealed class PresenceMetadataResolver : IPresenceMetadataResolver
    {
        /// <summary>
        /// Each collaborator is checked with AssertionHelper before it is stored, so the private
        /// methods use the fields without null checks.
        /// </summary>
        public PresenceMetadataResolver([NotNull] IHyperlinkNormalizer hyperlinkNormalizer, [NotNull] IPhoneNumberSanitizer phoneNumberSanitizer, [NotNull] ICategoryDataXmlPhotoIdReader categoryDataXmlPhotoIdReader)
        {
            AssertionHelper.NotNull(hyperlinkNormalizer, "hyperlinkNormalizer");
            AssertionHelper.NotNull(phoneNumberSanitizer, "phoneNumberSanitizer");
            AssertionHelper.NotNull(categoryDataXmlPhotoIdReader, "categoryDataXmlPhotoIdReader");
            this.hyperlinkNormalizer = hyperlinkNormalizer;
            this.phoneNumberSanitizer = phoneNumberSanitizer;
            this.categoryDataXmlPhotoIdReader = categoryDataXmlPhotoIdReader;
        }

        public IEnumerable<IUserMetadata> ExtractMetadata(
            string userId,
            WrappedContactCard contactCard,
            WrappedNote personalNote,
            WrappedNote outOfOfficeNote,
            WrappedSourceNetwork sourceNetwork,
            WrappedAggregatedPresenceState aggregatedPresenceState,
            IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
        {
            // ToList drains the lazy iterator here, so its assertions, logging and photo-id
            // reading run once and now. With a null card the list starts empty, and userId is then
            // never checked.
            List<IUserMetadata> userMetadata = contactCard != null
                ? GetMetadataFromContactCard(
                    contactCard, userId, presenceCategories).ToList()
                : new List<IUserMetadata>();

            // At most one UserNoteMetadata is added. When both notes are null, no note entry
            // appears at all, unlike a present note with an empty message.
            if (personalNote != null || outOfOfficeNote != null)
            {
                WrappedNote note;
                if (personalNote != null && outOfOfficeNote != null)
                {
                    DateTime personalNoteTime = TimeUtilities.CoerceToUtc(personalNote.PublishTime);
                    DateTime outOfOfficeNoteTime = TimeUtilities.CoerceToUtc(outOfOfficeNote.PublishTime);
                    // Both publish times are coerced to UTC before comparing, so values of
                    // different kinds compare on one clock. A tie (CompareTo returns 0) picks the
                    // personal note.
                    note = personalNoteTime.CompareTo(outOfOfficeNoteTime) >= 0
                        ? personalNote
                        : outOfOfficeNote;
                }
                else
                {
                    note = personalNote ?? outOfOfficeNote;
                }

                string message = note.Message;

                if (!string.IsNullOrEmpty(message))
                {
                    var publishTime = new DateTimeOffset(
                        TimeUtilities.CoerceToUtc(note.PublishTime));

                    // Only the message length is logged, not its text.
                    Logger.Verbose(
                        "Extracting note message of length '{0}' with publish time '{1}' from notification data.",
                        message.Length,
                        publishTime);

                    userMetadata.Add(
                        new UserNoteMetadata(
                            message, 
                            publishTime));
                }
                else
                {
                    Logger.Verbose(
                        "Extracting note message '<none>' with publish time '<none>' from notification data.");

                    // A null or empty message still adds one note entry, with both text and time
                    // set to null, rather than skipping the note.
                    userMetadata.Add(
                        new UserNoteMetadata(
                            null, 
                            null));
                }
            }
            
            if (aggregatedPresenceState != null)
            {
                userMetadata.AddRange(
                    GetMetadataFromAggregatedPresenceState(
                        aggregatedPresenceState));
            }

            // Only Federated counts as external; every other source network value gives false.
            bool isExternal = sourceNetwork == WrappedSourceNetwork.Federated;

            Logger.Verbose(
                "Extracting external state metadata state '{0}' from notification data.",
                isExternal);

            // This entry is added unconditionally, so the returned list is never empty and always
            // ends with ExternalStateMetadata.
            userMetadata.Add(
                new ExternalStateMetadata(isExternal));

            return userMetadata;
        }

        private static IEnumerable<IUserMetadata> GetMetadataFromAggregatedPresenceState(
            WrappedAggregatedPresenceState aggregatedPresenceState)
        {
            AssertionHelper.NotNull(
                aggregatedPresenceState,
                "aggregatedPresenceState");

            // Presence state is yielded only for the AggregateState type. For any other type that
            // entry is skipped, but the remaining entries are still yielded.
            if (aggregatedPresenceState.StateType == WrappedPresenceStateType.AggregateState)
            {
                PresenceState presenceState =
                    aggregatedPresenceState.Availability.ToPresenceState();

                Logger.Verbose(
                    "Extracting presence metadata state '{0}' from notification data.",
                    presenceState);

                yield return
                    new PresenceStateMetadata(
                        presenceState);
            }

            string endpointLocation = aggregatedPresenceState.EndpointLocation;

            Logger.Verbose(
                "Extracting endpoint location metadata '{0}' from notification data.",
                endpointLocation ?? "<none>");

            yield return
                new EndpointLocationMetadata(
                    endpointLocation);

            string meetingLocation = aggregatedPresenceState.MeetingLocation;

            Logger.Verbose(
                "Extracting meeting location metadata '{0}' from notification data.",
                meetingLocation ?? "<none>");

            yield return
                new MeetingLocationMetadata(
                    meetingLocation);

            string meetingSubject = aggregatedPresenceState.MeetingSubject;

            Logger.Verbose(
                "Extracting meeting subject metadata '{0}' from notification data.",
                meetingSubject ?? "<none>");

            yield return
                new MeetingSubjectMetadata(
                    meetingSubject);

            string timeZoneName = aggregatedPresenceState.TimeZoneName;

            Logger.Verbose(
                "Extracting time zone name metadata '{0}' from notification data.",
                timeZoneName ?? "<none>");

            yield return
                new TimeZoneNameMetadata(
                    timeZoneName);

            long timeZoneBias = aggregatedPresenceState.TimeZoneBias;
            // The bias is read as minutes, and it is kept when a time zone name exists or the bias
            // is non-zero. For example, a null name with bias 0 gives null; a non-null name with
            // bias 0 gives TimeSpan.Zero; a bias of -60 gives minus one hour.
            TimeSpan? timeZoneBiasTimeSpan = timeZoneName != null || timeZoneBias != default(long)
                ? TimeSpan.FromMinutes(timeZoneBias)
                : default(TimeSpan?);

            Logger.Verbose(
                "Extracting time zone bias metadata '{0}' from notification data.",
                timeZoneBiasTimeSpan?.ToString() ?? "<none>");

            yield return
                new TimeZoneBiasMetadata(
                    timeZoneBiasTimeSpan);

            // ToPresenceActivity is called twice, once for the log and once for the value. A null
            // activity yields default(PresenceActivity).
            WrappedPresenceActivity wrappedPresenceActivity = aggregatedPresenceState.Activity;

            Logger.Verbose(
                "Extracting presence activity metadata '{0}' from notification data.",
                wrappedPresenceActivity?.ToPresenceActivity().ToString() ?? "<none>");

            yield return
                new PresenceActivityMetadata(
                    wrappedPresenceActivity != null
                        ? wrappedPresenceActivity.ToPresenceActivity()
                        : default(PresenceActivity));

            DateTime lastActiveTime = aggregatedPresenceState.LastActive;
            DateTimeOffset? lastActiveTimeOffset = default(DateTimeOffset?);
            // A default DateTime counts as "never active" and becomes null. Otherwise the
            // DateTimeOffset constructor takes its offset from the value's Kind: UTC gets zero,
            // and local or unspecified gets the machine's local offset.
            if (lastActiveTime != default(DateTime))
            {
                lastActiveTimeOffset = new DateTimeOffset(lastActiveTime);
            }

            Logger.Verbose(
                "Extracting last active metadata '{0}' from notification data.",
                lastActiveTimeOffset?.ToString() ?? "<none>");

            yield return
                new LastActiveTimeMetadata(
                    lastActiveTimeOffset);

            // The device type is converted with ToDeviceType and yielded last, after its value is
            // logged.
            WrappedDeviceType deviceType =
                aggregatedPresenceState.DeviceType;

            Logger.Verbose(
                "Extracting device type metadata '{0}' from notification data.",
                deviceType);

            yield return
                new DeviceTypeMetadata(
                    deviceType.ToDeviceType());
        }

        /// <summary>
        /// Iterator whose assertions run on first enumeration; ExtractMetadata enumerates it at
        /// once. userId must be non-empty because it is passed to the photo-id reader. Entries are
        /// yielded in a fixed order. The phone-numbers entry is the only one that can be left out.
        /// </summary>
        private IEnumerable<IUserMetadata> GetMetadataFromContactCard(
            WrappedContactCard contactCard,
            string userId,
            IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories)
        {
            AssertionHelper.NotNull(
                contactCard,
                "contactCard");

            AssertionHelper.NotNullOrEmpty(
                userId,
                "userId");

            string displayName = contactCard.DisplayName;

            Logger.Verbose(
                "Extracting display name metadata '{0}' from contact card.",
                displayName ?? "<none>");
            
            yield return
                new DisplayNameMetadata(
                    displayName);

            string emailAddress = contactCard.EmailAddress;
            
            Logger.Verbose(
                "Extracting email address metadata '{0}' from contact card.",
                emailAddress ?? "<none>");
            
            yield return
                new EmailAddressMetadata(
                    emailAddress);
            
            // The reader is called only when categories are non-null and non-empty; otherwise
            // photoIds stays null.
            IEnumerable<IPhotoId> photoIds = presenceCategories !=null && presenceCategories.Any()
                ? categoryDataXmlPhotoIdReader.ReadContent(presenceCategories, userId)
                : null;
            
            IPhotoId photoId = null;
            
            // Type ranks above position: a Uri id beats an Exchange id, which beats an Active
            // Directory id. For example, for [ExchangePhotoId, UriPhotoId] the Uri id is chosen.
            // If only other IPhotoId types are present, photoId stays null.
            if (photoIds != null && photoIds.Any())
            {
                // choose the first occurrence of each type in presence category data
                if (photoIds.OfType<UriPhotoId>().Any())
                {
                    photoId = photoIds.OfType<UriPhotoId>().FirstOrDefault();
                }

                else if (photoIds.OfType<ExchangePhotoId>().Any())
                {
                    photoId = photoIds.OfType<ExchangePhotoId>().FirstOrDefault();
                }

                else if (photoIds.OfType<ActiveDirectoryPhotoId>().Any())
                {
                    photoId = photoIds.OfType<ActiveDirectoryPhotoId>().FirstOrDefault();
                }
            }

            // Always yielded, with null when no id of the three ranked types was found. Unlike the
            // other entries, it writes no log line.
            yield return
                new PhotoIdMetadata(
                    photoId);
            
            string company = contactCard.Company;
            
            Logger.Verbose(
                "Extracting company metadata '{0}' from contact card.",
                company ?? "<none>");
            
            yield return
                new CompanyMetadata(
                    company);
            
            string department = contactCard.Department;
            
            Logger.Verbose(
                "Extracting department metadata '{0}' from contact card.",
                department ?? "<none>");
            
            yield return
                new DepartmentMetadata(
                    department);
            
            string jobTitle = contactCard.JobTitle;
            
            Logger.Verbose(
                "Extracting job title metadata '{0}' from contact card.",
                jobTitle ?? "<none>");
            
            yield return
                new JobTitleMetadata(
                    jobTitle);
            
            string officeLocation = contactCard.OfficeLocation;
            
            Logger.Verbose(
                "Extracting office location metadata '{0}' from contact card.",
                officeLocation ?? "<none>");
            
            yield return
                new OfficeLocationMetadata(
                    officeLocation);
            
            string personalWebUrl = contactCard.PersonalWebUrl;
            
            Logger.Verbose(
                "Extracting personal web url metadata '{0}' from contact card.",
                personalWebUrl ?? "<none>");
            
            // Only non-empty URLs are normalized; the log above shows the raw value from before
            // normalization.
            if (!string.IsNullOrEmpty(personalWebUrl))
            {
                personalWebUrl = hyperlinkNormalizer.Normalize(personalWebUrl);
            }
            
            yield return
                new PersonalWebUrlMetadata(
                    personalWebUrl);
            
            WrappedPhysicalAddress physicalAddress =
                contactCard.PhysicalAddress;
            
            Logger.Verbose(
                "Extracting physical address metadata '{0}' from contact card.",
                physicalAddress != null
                    ? $"[Street='{physicalAddress.Street ?? "<none>"}', CityCode='{physicalAddress.CityCode ?? "<none>"}', State='{physicalAddress.State ?? "<none>"}', " +
                      $"Country='{physicalAddress.Country ?? "<none>"}', ZipCode='{physicalAddress.ZipCode ?? "<none>"}']"
                        : "<none>");
            
            // A null address yields an entry holding null; otherwise ToPhysicalAddres converts it.
            yield return
                new PhysicalAddressMetadata(
                    physicalAddress != null ? physicalAddress.ToPhysicalAddres() : null);

            IEnumerable<WrappedPhoneNumber> phoneNumbers =
                contactCard.PhoneNumbers;
            
            // A null collection leaves out the phone-numbers entry entirely, while an empty
            // collection yields an entry with an empty list.
            if (phoneNumbers != null)
            {
                Logger.Verbose(
                    "Extracting phone numbers metadata '{0}' from contact card.",
                    string.Join(", ", phoneNumbers.Select(
                        wrappedPhoneNumber => $"[Number='{wrappedPhoneNumber.Uri}', Type='{wrappedPhoneNumber.PhoneType}']")));

                // Each number is converted, then rebuilt with its sanitized number text and its
                // original phone type. ToList takes a snapshot so the entry does not re-run
                // sanitizing.
                var phoneNumbersModel =
                    phoneNumbers.Select(pn => pn.ToPhoneNumber()).Select(phoneNumber => new PhoneNumber(phoneNumberSanitizer.SanitizePhoneNumber(phoneNumber.Number), phoneNumber.PhoneType)).ToList();

                yield return
                    new PhoneNumbersMetadata(
                        phoneNumbersModel);
            }

            bool isAgent = contactCard.IsAgent;
            
            Logger.Verbose(
                "Extracting is agent metadata '{0}' from contact card.",
                isAgent);
            
            yield return
                new IsAgentMetadata(
                    isAgent);
            
            // This is true whenever the reader returned any id, even one of an unranked type. In
            // that case PhotoIdMetadata carries null while this flag is true.
            bool photoEnabled = photoIds != null && photoIds.Any();
            
            Logger.Verbose(
                "Extracting photo enabled state metadata '{0}' from contact card.",
                photoEnabled);
            
            yield return
                new PhotoStateMetadata(
                    photoEnabled);
        }

        private readonly IHyperlinkNormalizer hyperlinkNormalizer;
        private readonly IPhoneNumberSanitizer phoneNumberSanitizer;
        private readonly ICategoryDataXmlPhotoIdReader categoryDataXmlPhotoIdReader;

        /// <summary>
        /// Returns a fixed label, with no instance data, for use in logs and diagnostics.
        /// </summary>
        public override string ToString()
        {
            return "[Extended Presence Metadata Resolver]";
        }
    }
}
