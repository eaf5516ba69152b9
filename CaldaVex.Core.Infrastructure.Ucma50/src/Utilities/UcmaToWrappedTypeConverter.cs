using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.PersistentChat;
using Microsoft.Rtc.Collaboration.Presence;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat;
using CaldaVex.Core.Infrastructure.Ucma50.Signaling;
using AudioVideoMcuParticipantEndpointProperties = Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuParticipantEndpointProperties;
using AudioVideoMcuParticipantEndpointPropertiesChangedEventArgs = Microsoft.Rtc.Collaboration.ParticipantEndpointPropertiesChangedEventArgs<Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuParticipantEndpointProperties>;
using AudioVideoMcuSessionPropertiesChangedEventArgs = Microsoft.Rtc.Collaboration.PropertiesChangedEventArgs<Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuSessionProperties>;
using AudioVideoMcuSessionProperties = Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoMcuSessionProperties;
using InstantMessagingMcuSessionPropertiesChangedEventArgs = Microsoft.Rtc.Collaboration.PropertiesChangedEventArgs<Microsoft.Rtc.Collaboration.InstantMessagingMcuSessionProperties>;

namespace CaldaVex.Core.Infrastructure.Ucma50.Utilities
{
    /// <summary>
    /// Converts UCMA types to wrapped types.
    /// </summary>
    internal static class UcmaToWrappedTypeConverter
    {
        /// <summary>
        /// Convert <see cref="SdpOfferReceivedEventArgs"/> to <see cref="WrappedSdpOfferReceivedEventArgs"/>.
        /// </summary>
        /// <param name="sdpOfferReceivedEventArgs">Event args to convert.</param>
        /// <returns><see cref="WrappedSdpOfferReceivedEventArgs"/>.</returns>
        public static WrappedSdpOfferReceivedEventArgs ToWrappedEventArgs(this SdpOfferReceivedEventArgs sdpOfferReceivedEventArgs)
        {
            // The guard runs before the chain Offer.Offers.First() is dereferenced; every NotNull
            // call in this class passes the parameter's own name as its second argument.
            AssertionHelper.NotNull(sdpOfferReceivedEventArgs, "sdpOfferReceivedEventArgs");

            // Only the first entry in Offer.Offers is used and any further offers are ignored. Its
            // body bytes are decoded as UTF-8 into the SDP text the wrapper carries. If Offers is
            // empty, First() throws InvalidOperationException, so only events that carry at least
            // one offer can be converted.
            return new WrappedSdpOfferReceivedEventArgs(Encoding.UTF8.GetString(sdpOfferReceivedEventArgs.Offer.Offers.First().GetBody()));
        }

        /// <summary>
        /// Convert <see cref="SdpAnswerReceivedEventArgs"/> to <see cref="WrappedSdpAnswerReceivedEventArgs"/>.
        /// </summary>
        /// <param name="sdpAnswerReceivedEventArgs">Event args to convert.</param>
        /// <returns><see cref="WrappedSdpAnswerReceivedEventArgs"/>.</returns>
        public static WrappedSdpAnswerReceivedEventArgs ToWrappedEventArgs(this SdpAnswerReceivedEventArgs sdpAnswerReceivedEventArgs)
        {
            AssertionHelper.NotNull(sdpAnswerReceivedEventArgs, "sdpAnswerReceivedEventArgs");

            // Unlike the offer conversion, the answer holds a single body, so no First() selection
            // is made; the bytes from GetBody are decoded as UTF-8 and handed to the wrapper as
            // one string.
            return new WrappedSdpAnswerReceivedEventArgs(Encoding.UTF8.GetString(sdpAnswerReceivedEventArgs.Answer.Answer.GetBody()));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.ParticipantAttendanceChangedEventArgs"/> to <see cref="CaldaVex.Core.Ucma.Wrappers.Collaboration.WrappedParticipantAttendanceChangedEventArgs"/>.
        /// </summary>
        /// <param name="participantAttendanceChangedEventArgs">Event args to convert.</param>
        /// <returns><see cref="CaldaVex.Core.Ucma.Wrappers.Collaboration.WrappedParticipantAttendanceChangedEventArgs"/>.</returns>
        public static CaldaVex.Core.Ucma.Wrappers.Collaboration.WrappedParticipantAttendanceChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.ParticipantAttendanceChangedEventArgs participantAttendanceChangedEventArgs)
        {
            AssertionHelper.NotNull(participantAttendanceChangedEventArgs, "participantAttendanceChangedEventArgs");

            // Both Added and Removed are materialised with ToList, so each entry is converted
            // once, during this call, and later changes to the source collections do not reach the
            // wrapper. Each element goes through the ToWrapped overload for its type, and
            // ParticipantCount is copied unchanged. With two added entries and none removed, the
            // wrapper gets a two-item list, an empty list and the count.
            return new CaldaVex.Core.Ucma.Wrappers.Collaboration.WrappedParticipantAttendanceChangedEventArgs(participantAttendanceChangedEventArgs.Added.Select(p => ToWrapped(p)).ToList(), participantAttendanceChangedEventArgs.Removed.Select(p => ToWrapped(p)).ToList(), participantAttendanceChangedEventArgs.ParticipantCount);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.PresenceSubscriptionStateChangedEventArgs"/> to <see cref="CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence.WrappedPresenceSubscriptionStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="presenceSubscriptionStateChangedEventArgs">Event args to convert.</param>
        /// <returns><see cref="CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence.WrappedPresenceSubscriptionStateChangedEventArgs"/>.</returns>
        public static WrappedPresenceSubscriptionStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.Presence.PresenceSubscriptionStateChangedEventArgs presenceSubscriptionStateChangedEventArgs)
        {
            AssertionHelper.NotNull(presenceSubscriptionStateChangedEventArgs, "presenceSubscriptionStateChangedEventArgs");

            // State and PreviousState are both mapped, but the transition reason is set to
            // WrappedSubscriptionStateTransitionReason.ServerEvent for every event converted here,
            // whatever the source event reports.
            return new WrappedPresenceSubscriptionStateChangedEventArgs(ToWrapped(presenceSubscriptionStateChangedEventArgs.State), ToWrapped(presenceSubscriptionStateChangedEventArgs.PreviousState), WrappedSubscriptionStateTransitionReason.ServerEvent);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Signaling.IncomingConnectionAddedEventArgs"/> to <see cref="WrappedIncomingConnectionAddedEventArgs"/>.
        /// </summary>
        /// <param name="incomingConnectionAddedEventArgs">The event args to convert.</param>
        public static WrappedIncomingConnectionAddedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Signaling.IncomingConnectionAddedEventArgs incomingConnectionAddedEventArgs)
        {
            AssertionHelper.NotNull(incomingConnectionAddedEventArgs, "incomingConnectionAddedEventArgs");

            // The connection from Item is wrapped in a new WrappedRealTimeConnection whose second
            // constructor argument is null. Each call creates a fresh wrapper, so two events for
            // the same connection yield two distinct wrapper objects.
            return new WrappedIncomingConnectionAddedEventArgs(new WrappedRealTimeConnection(incomingConnectionAddedEventArgs.Item, null));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Signaling.IncomingConnectionRemovedEventArgs"/> to <see cref="WrappedIncomingConnectionRemovedEventArgs"/>.
        /// </summary>
        /// <param name="incomingConnectionRemovedEventArgs">The event args to convert.</param>
        public static WrappedIncomingConnectionRemovedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Signaling.IncomingConnectionRemovedEventArgs incomingConnectionRemovedEventArgs)
        {
            AssertionHelper.NotNull(incomingConnectionRemovedEventArgs, "incomingConnectionRemovedEventArgs");

            // Mirrors the added-connection conversion: the removed connection gets its own new
            // WrappedRealTimeConnection, with null as the second argument, which is a separate
            // object from any wrapper built when the connection was added.
            return new WrappedIncomingConnectionRemovedEventArgs(new WrappedRealTimeConnection(incomingConnectionRemovedEventArgs.Item, null));
        }

        /// <summary>
        /// Converts an unwrapped instance Instant Messaging format to wrapped.
        /// </summary>
        /// <param name="instantMessagingFormat">Type to convert.</param>
        public static WrappedInstantMessagingFormat ToWrapped(this InstantMessagingFormat instantMessagingFormat)
        {
            // Start from no flag (0) and OR in each recognised flag. An input that sets none of the
            // flags below comes back as 0.
            WrappedInstantMessagingFormat wrappedInstantMessagingFormat = default(WrappedInstantMessagingFormat);

            // All is tested first and short-circuits the rest. HasFlag(All) is true only when
            // every bit of All is set in the input, and then the result is
            // WrappedInstantMessagingFormat.All without the single flags being examined.
            if (instantMessagingFormat.HasFlag(InstantMessagingFormat.All))
            {
                return WrappedInstantMessagingFormat.All;
            }

            // Html maps to HtmlText. The three flag checks are independent, so their order does
            // not matter; an input carrying Html and Plain but not every bit of All gives HtmlText
            // | PlainText.
            if (instantMessagingFormat.HasFlag(InstantMessagingFormat.Html))
            {
                wrappedInstantMessagingFormat |= WrappedInstantMessagingFormat.HtmlText;
            }

            // Plain maps to PlainText. Each flag is translated explicitly rather than cast, so the
            // two enums need not share numeric values.
            if (instantMessagingFormat.HasFlag(InstantMessagingFormat.Plain))
            {
                wrappedInstantMessagingFormat |= WrappedInstantMessagingFormat.PlainText;
            }

            // Rtf maps to RichTextFormat. Input bits that match none of the three flags are
            // dropped rather than rejected, unlike the enum switches elsewhere in this class,
            // which throw.
            if (instantMessagingFormat.HasFlag(InstantMessagingFormat.Rtf))
            {
                wrappedInstantMessagingFormat |= WrappedInstantMessagingFormat.RichTextFormat;
            }

            return wrappedInstantMessagingFormat;
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.InstantMessagingMediaCapabilities"/> to <see cref="WrappedInstantMessagingMediaCapabilities"/>.
        /// </summary>
        /// <param name="instantMessagingMediaCapabilities">The capabilities to convert.</param>
        public static WrappedInstantMessagingMediaCapabilities ToWrapped(this InstantMessagingMediaCapabilities instantMessagingMediaCapabilities)
        {
            AssertionHelper.NotNull(instantMessagingMediaCapabilities, "instantMessagingMediaCapabilities");

            // SupportedFormats goes through the flag mapping above, so the All shortcut and the
            // dropping of unmatched bits apply here too.
            return new WrappedInstantMessagingMediaCapabilities(instantMessagingMediaCapabilities.SupportedFormats.ToWrapped());
        }

        /// <summary>
        /// Converts an unwrapped trusted domain to wrapped.
        /// </summary>
        /// <param name="trustedDomain">Type to convert.</param>
        public static WrappedTrustedDomain ToWrapped(this TrustedDomain trustedDomain)
        {
            AssertionHelper.NotNull(trustedDomain, "trustedDomain");

            // DomainName is copied unchanged. DomainMode goes through the switch below, which
            // throws ArgumentException for any mode other than CommunicationServer and Other, so
            // an unrecognised mode fails the whole domain conversion.
            return new WrappedTrustedDomain(trustedDomain.DomainName, trustedDomain.DomainMode.ToWrapped());
        }

        /// <summary>
        /// Converts an unwrapped trusted domain mode to wrapped.
        /// </summary>
        /// <param name="trustedDomainMode">Type to convert.</param>
        public static WrappedTrustedDomainMode ToWrapped(this TrustedDomainMode trustedDomainMode)
        {
            // Maps case by case. The default branch throws ArgumentException naming
            // trustedDomainMode, with the value in its message, for anything outside the two
            // listed modes, such as an integer cast to the enum.
            switch (trustedDomainMode)
            {
                case TrustedDomainMode.CommunicationServer:
                    return WrappedTrustedDomainMode.CommunicationServer;
                case TrustedDomainMode.Other:
                    return WrappedTrustedDomainMode.Other;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown trusted domain mode '{0}'.", trustedDomainMode), "trustedDomainMode");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.LocalPresentityNotificationEventArgs"/> to <see cref="WrappedLocalPresentityNotificationEventArgs"/>.
        /// </summary>
        /// <param name="localPresentityNotificationEventArgs">The event args to convert.</param>
        public static WrappedLocalPresentityNotificationEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.Presence.LocalPresentityNotificationEventArgs localPresentityNotificationEventArgs)
        {
            AssertionHelper.NotNull(localPresentityNotificationEventArgs, "localPresentityNotificationEventArgs");

            // Builds the whole local notification in one constructor call, in this order:
            // aggregated state, all categories, self-usage categories, contact card, endpoint
            // state, out-of-office note, personal note, service capabilities, user state and a
            // final category sequence. Each optional object is tested for null and becomes null in
            // the wrapper; the nested Activity and PhysicalAddress are handled the same way. The
            // two category lists are copied with ToList, while the phone numbers and the final
            // AllCategories projection stay deferred Select queries that convert only when
            // enumerated.
            return new WrappedLocalPresentityNotificationEventArgs(localPresentityNotificationEventArgs.AggregatedPresenceState != null ? new WrappedAggregatedPresenceState(localPresentityNotificationEventArgs.AggregatedPresenceState.Availability.ToWrapped(), localPresentityNotificationEventArgs.AggregatedPresenceState.DeviceType.ToWrapped(), localPresentityNotificationEventArgs.AggregatedPresenceState.StateType.ToWrapped(), localPresentityNotificationEventArgs.AggregatedPresenceState.StartTime, localPresentityNotificationEventArgs.AggregatedPresenceState.LastActive, localPresentityNotificationEventArgs.AggregatedPresenceState.EndpointLocation, localPresentityNotificationEventArgs.AggregatedPresenceState.MeetingLocation, localPresentityNotificationEventArgs.AggregatedPresenceState.MeetingSubject, localPresentityNotificationEventArgs.AggregatedPresenceState.IsManual, localPresentityNotificationEventArgs.AggregatedPresenceState.Activity != null ? localPresentityNotificationEventArgs.AggregatedPresenceState.Activity.ToWrapped() : null, localPresentityNotificationEventArgs.AggregatedPresenceState.TimeZoneName, localPresentityNotificationEventArgs.AggregatedPresenceState.TimeZoneBias) : null, localPresentityNotificationEventArgs.AllCategories.Select(c => new WrappedPresenceCategoryWithMetadata(c)).ToList(), localPresentityNotificationEventArgs.SelfUsageCategories.Select(c => new WrappedPresenceCategoryWithMetadata(c)).ToList(), localPresentityNotificationEventArgs.ContactCard != null ? new WrappedContactCard(localPresentityNotificationEventArgs.ContactCard.DisplayName, localPresentityNotificationEventArgs.ContactCard.EmailAddress, localPresentityNotificationEventArgs.ContactCard.IsAllowedToShowPhoto, localPresentityNotificationEventArgs.ContactCard.PhotoHashValue, localPresentityNotificationEventArgs.ContactCard.Company, localPresentityNotificationEventArgs.ContactCard.Department, localPresentityNotificationEventArgs.ContactCard.OfficeLocation, localPresentityNotificationEventArgs.ContactCard.PersonalWebUrl, localPresentityNotificationEventArgs.ContactCard.PhysicalAddress != null ? localPresentityNotificationEventArgs.ContactCard.PhysicalAddress.ToWrapped() : null, localPresentityNotificationEventArgs.ContactCard.PhoneNumbers.Select(pn => pn.ToWrapped()), localPresentityNotificationEventArgs.ContactCard.IsAutomatedService, localPresentityNotificationEventArgs.ContactCard.JobTitle, localPresentityNotificationEventArgs.ContactCard.GetCategoryDataXml()) : null, localPresentityNotificationEventArgs.EndpointPresenceState != null ? new WrappedPresenceStateCategory(localPresentityNotificationEventArgs.EndpointPresenceState) : null, localPresentityNotificationEventArgs.OutOfOfficeNote != null ? new WrappedNote(localPresentityNotificationEventArgs.OutOfOfficeNote.Message, localPresentityNotificationEventArgs.OutOfOfficeNote.NoteType.ToWrapped(), localPresentityNotificationEventArgs.OutOfOfficeNote.PublishTime) : null, localPresentityNotificationEventArgs.PersonalNote != null ? new WrappedNote(localPresentityNotificationEventArgs.PersonalNote.Message, localPresentityNotificationEventArgs.PersonalNote.NoteType.ToWrapped(), localPresentityNotificationEventArgs.PersonalNote.PublishTime) : null, localPresentityNotificationEventArgs.ServiceCapabilities != null ? new WrappedServices(localPresentityNotificationEventArgs.ServiceCapabilities.InstantMessagingEnabled.ToWrapped()) : null, localPresentityNotificationEventArgs.UserPresenceState != null ? new WrappedPresenceStateCategory(localPresentityNotificationEventArgs.UserPresenceState) : null, localPresentityNotificationEventArgs.AllCategories.Select(c => new WrappedPresenceCategoryWithMetadata(c)));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.PresenceActivity"/> to <see cref="WrappedPresenceActivity"/>.
        /// </summary>
        /// <param name="presenceActivity">The activity to convert.</param>
        public static WrappedPresenceActivity ToWrapped(this PresenceActivity presenceActivity)
        {
            AssertionHelper.NotNull(presenceActivity, "presenceActivity");

            // The activity is reduced to its ActivityToken; no other property of PresenceActivity
            // is passed to the wrapper. Both notification conversions call this only after
            // checking that Activity is non-null.
            return new WrappedPresenceActivity(presenceActivity.ActivityToken);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.PhoneNumber"/> to <see cref="WrappedPhoneNumber"/>.
        /// </summary>
        /// <param name="phoneNumber">The phone number to convert.</param>
        public static WrappedPhoneNumber ToWrapped(this PhoneNumber phoneNumber)
        {
            AssertionHelper.NotNull(phoneNumber, "phoneNumber");

            // Uri and PhoneType are passed through without mapping, so PhoneType reaches the
            // wrapper in its source form. This overload is reached from the deferred PhoneNumbers
            // projection in the contact-card conversions, so it runs each time that sequence is
            // enumerated.
            return new WrappedPhoneNumber(phoneNumber.Uri, phoneNumber.PhoneType);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.ContactPhysicalAddress"/> to <see cref="WrappedPhysicalAddress"/>.
        /// </summary>
        /// <param name="physicalAddress">The address to convert.</param>
        public static WrappedPhysicalAddress ToWrapped(this ContactPhysicalAddress physicalAddress)
        {
            AssertionHelper.NotNull(physicalAddress, "physicalAddress");

            // Six address fields are copied one to one in the wrapper's constructor order: type,
            // city code, country, state, street and zip code. Callers reach this only after
            // checking that PhysicalAddress is non-null.
            return new WrappedPhysicalAddress(physicalAddress.AddressType, physicalAddress.CityCode, physicalAddress.Country, physicalAddress.State, physicalAddress.Street, physicalAddress.ZipCode);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.RemotePresentitiesNotificationEventArgs"/> to <see cref="WrappedRemotePresentitiesNotificationEventArgs"/>.
        /// </summary>
        /// <param name="remotePresentitiesNotificationEventArgs">The event args to convert.</param>
        public static WrappedRemotePresentitiesNotificationEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.Presence.RemotePresentitiesNotificationEventArgs remotePresentitiesNotificationEventArgs)
        {
            AssertionHelper.NotNull(remotePresentitiesNotificationEventArgs, "remotePresentitiesNotificationEventArgs");

            // Each notification goes through the single-notification overload below, and ToList
            // runs the conversion now, so a notification with an enum value that has no case
            // throws during this call rather than when the list is read.
            return new WrappedRemotePresentitiesNotificationEventArgs(remotePresentitiesNotificationEventArgs.Notifications.Select(notification => ToWrapped(notification)).ToList());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.RemotePresentityNotification"/> to <see cref="WrappedRemotePresentityNotification"/>.
        /// </summary>
        /// <param name="remotePresentityNotification">The notification to convert.</param>
        public static WrappedRemotePresentityNotification ToWrapped(this Microsoft.Rtc.Collaboration.Presence.RemotePresentityNotification remotePresentityNotification)
        {
            AssertionHelper.NotNull(remotePresentityNotification, "remotePresentityNotification");

            // Handles the contact card, notes and aggregated state as the local conversion does,
            // but for one remote presentity and in this wrapper's own argument order: URI, contact
            // card, out-of-office note, personal note, aggregated state, source network, services
            // and categories. Each optional object becomes null when absent. SourceNetwork is an
            // enum, so it is not null-tested, and its switch throws for values it does not list.
            // PhoneNumbers and Categories are deferred Select projections that run only when the
            // wrapper enumerates them.
            return new WrappedRemotePresentityNotification(remotePresentityNotification.PresentityUri, remotePresentityNotification.ContactCard != null
                                                                                                           ? new WrappedContactCard(
                                                                                                               remotePresentityNotification.ContactCard.DisplayName,
                                                                                                               remotePresentityNotification.ContactCard.EmailAddress,
                                                                                                               remotePresentityNotification.ContactCard.IsAllowedToShowPhoto,
                                                                                                               remotePresentityNotification.ContactCard.PhotoHashValue,
                                                                                                               remotePresentityNotification.ContactCard.Company,
                                                                                                               remotePresentityNotification.ContactCard.Department,
                                                                                                               remotePresentityNotification.ContactCard.OfficeLocation,
                                                                                                               remotePresentityNotification.ContactCard.PersonalWebUrl,
                                                                                                               remotePresentityNotification.ContactCard.PhysicalAddress != null
                                                                                                                   ? remotePresentityNotification.ContactCard.PhysicalAddress.ToWrapped()
                                                                                                                   : null,
                                                                                                               remotePresentityNotification.ContactCard.PhoneNumbers.Select(
                                                                                                                   pn => pn.ToWrapped()),
                                                                                                               remotePresentityNotification.ContactCard.IsAutomatedService,
                                                                                                               remotePresentityNotification.ContactCard.JobTitle,
                                                                                                               remotePresentityNotification.ContactCard.GetCategoryDataXml())
                                                                                                           : null,
                remotePresentityNotification.OutOfOfficeNote != null
                    ? new WrappedNote(remotePresentityNotification.OutOfOfficeNote.Message,
                        remotePresentityNotification.OutOfOfficeNote.NoteType.ToWrapped(),
                        remotePresentityNotification.OutOfOfficeNote.PublishTime)
                    : null,
                remotePresentityNotification.PersonalNote != null
                    ? new WrappedNote(remotePresentityNotification.PersonalNote.Message,
                        remotePresentityNotification.PersonalNote.NoteType.ToWrapped(),
                        remotePresentityNotification.PersonalNote.PublishTime)
                    : null,
                    remotePresentityNotification.AggregatedPresenceState != null
                    ? new WrappedAggregatedPresenceState(remotePresentityNotification.AggregatedPresenceState.Availability.ToWrapped(),
                        remotePresentityNotification.AggregatedPresenceState.DeviceType.ToWrapped(),
                        remotePresentityNotification.AggregatedPresenceState.StateType.ToWrapped(),
                        remotePresentityNotification.AggregatedPresenceState.StartTime,
                        remotePresentityNotification.AggregatedPresenceState.LastActive,
                        remotePresentityNotification.AggregatedPresenceState.EndpointLocation,
                        remotePresentityNotification.AggregatedPresenceState.MeetingLocation,
                        remotePresentityNotification.AggregatedPresenceState.MeetingSubject,
                        remotePresentityNotification.AggregatedPresenceState.IsManual,
                        remotePresentityNotification.AggregatedPresenceState.Activity != null
                            ? remotePresentityNotification.AggregatedPresenceState.Activity.ToWrapped()
                            : null,
                        remotePresentityNotification.AggregatedPresenceState.TimeZoneName,
                        remotePresentityNotification.AggregatedPresenceState.TimeZoneBias)
                    : null,
                remotePresentityNotification.SourceNetwork.ToWrapped(),
                remotePresentityNotification.ServiceCapabilities != null
                    ? new WrappedServices(remotePresentityNotification.ServiceCapabilities.InstantMessagingEnabled.ToWrapped()) : null,
                remotePresentityNotification.Categories.Select(c => new WrappedPresenceCategoryWithMetadata(c)));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.LocalEndpointStateChangedEventArgs"/> to <see cref="WrappedLocalEndpointStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="localEndpointStateChangedEventArgs">The event args to convert.</param>
        public static WrappedLocalEndpointStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.LocalEndpointStateChangedEventArgs localEndpointStateChangedEventArgs)
        {
            AssertionHelper.NotNull(localEndpointStateChangedEventArgs, "localEndpointStateChangedEventArgs");

            // State, PreviousState and Reason are each mapped through the enum switches below. If
            // any of them has no case there, ArgumentException escapes from this conversion and no
            // wrapper is produced.
            return new WrappedLocalEndpointStateChangedEventArgs(localEndpointStateChangedEventArgs.State.ToWrapped(),
                                                                 localEndpointStateChangedEventArgs.PreviousState.ToWrapped(),
                                                                 localEndpointStateChangedEventArgs.Reason.ToWrapped());
        }

        /// <summary>
        /// Converts an unwrapped instance of local endpoint state to wrapped.
        /// </summary>
        /// <param name="localEndpointState">Type to convert.</param>
        public static WrappedLocalEndpointState ToWrapped(this Microsoft.Rtc.Collaboration.LocalEndpointState localEndpointState)
        {
            // Six endpoint states map by name, and the order of the cases carries no meaning. The
            // default throws, so a state value without a case here stops every endpoint state
            // event that carries it from converting.
            switch (localEndpointState)
            {
                case Microsoft.Rtc.Collaboration.LocalEndpointState.Established:
                    return WrappedLocalEndpointState.Established;
                case Microsoft.Rtc.Collaboration.LocalEndpointState.Establishing:
                    return WrappedLocalEndpointState.Establishing;
                case Microsoft.Rtc.Collaboration.LocalEndpointState.Terminated:
                    return WrappedLocalEndpointState.Terminated;
                case Microsoft.Rtc.Collaboration.LocalEndpointState.Terminating:
                    return WrappedLocalEndpointState.Terminating;
                case Microsoft.Rtc.Collaboration.LocalEndpointState.Idle:
                    return WrappedLocalEndpointState.Idle;
                case Microsoft.Rtc.Collaboration.LocalEndpointState.Reestablishing:
                    return WrappedLocalEndpointState.Reestablishing;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown local endpoint state '{0}'.", localEndpointState), "localEndpointState");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of local endpoint state transition reason to wrapped.
        /// </summary>
        /// <param name="localEndpointStateTransitionReason">Type to convert.</param>
        public static WrappedLocalEndpointStateTransitionReason ToWrapped(this Microsoft.Rtc.Collaboration.LocalEndpointStateTransitionReason localEndpointStateTransitionReason)
        {
            // Six transition reasons are covered. TooManyActiveEndpoints here is plural, unlike
            // TooManyActiveEndpoint in the registration reason mapping further down, so the two
            // mappings are separate and not interchangeable.
            switch (localEndpointStateTransitionReason)
            {
                case Microsoft.Rtc.Collaboration.LocalEndpointStateTransitionReason.None:
                    return WrappedLocalEndpointStateTransitionReason.None;
                case Microsoft.Rtc.Collaboration.LocalEndpointStateTransitionReason.TooManyActiveEndpoints:
                    return WrappedLocalEndpointStateTransitionReason.TooManyActiveEndpoints;
                case Microsoft.Rtc.Collaboration.LocalEndpointStateTransitionReason.OwnerDisabledOrRemoved:
                    return WrappedLocalEndpointStateTransitionReason.OwnerDisabledOrRemoved;
                case Microsoft.Rtc.Collaboration.LocalEndpointStateTransitionReason.RegistrationRefreshSucceeded:
                    return WrappedLocalEndpointStateTransitionReason.RegistrationRefreshSucceeded;
                case Microsoft.Rtc.Collaboration.LocalEndpointStateTransitionReason.RegistrationRefreshFailed:
                    return WrappedLocalEndpointStateTransitionReason.RegistrationRefreshFailed;
                case Microsoft.Rtc.Collaboration.LocalEndpointStateTransitionReason.ServerDiscoveryFailed:
                    return WrappedLocalEndpointStateTransitionReason.ServerDiscoveryFailed;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown local endpoint state transition reason '{0}'.", localEndpointStateTransitionReason), "localEndpointStateTransitionReason");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of registration StateChange EventArgs to wrapped.
        /// </summary>
        /// <param name="registrationStateChangedEventArgs">Type to convert.</param>
        public static WrappedRegistrationStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Signaling.RegistrationStateChangedEventArgs registrationStateChangedEventArgs)
        {
            AssertionHelper.NotNull(registrationStateChangedEventArgs, "registrationStateChangedEventArgs");

            // Uses the registration state and reason switches below. The previous state goes
            // through the same four-value switch as the current one, so both must be one of the
            // four handled states for the event to convert.
            return new WrappedRegistrationStateChangedEventArgs(registrationStateChangedEventArgs.State.ToWrapped(),
                                                                registrationStateChangedEventArgs.PreviousState.ToWrapped(),
                                                                registrationStateChangedEventArgs.Reason.ToWrapped());
        }

        /// <summary>
        /// Converts an unwrapped instance of messageReceivedEventArgs to wrapped.
        /// </summary>
        /// <param name="messageReceivedEventArgs">Type to convert.</param>
        public static WrappedMessageReceivedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Signaling.MessageReceivedEventArgs messageReceivedEventArgs)
        {
            AssertionHelper.NotNull(messageReceivedEventArgs, "messageReceivedEventArgs");

            // Only TextBody is passed to the wrapper; no other part of the received message is
            // carried over.
            return new WrappedMessageReceivedEventArgs(messageReceivedEventArgs.TextBody);
        }

        /// <summary>
        /// Converts an unwrapped instance of registration state to wrapped.
        /// </summary>
        /// <param name="registrationState">Type to convert.</param>
        public static WrappedRegistrationState ToWrapped(this Microsoft.Rtc.Signaling.RegistrationState registrationState)
        {
            // Four registration states map one to one; any other value throws ArgumentException
            // naming registrationState.
            switch (registrationState)
            {
                case Microsoft.Rtc.Signaling.RegistrationState.Registering:
                    return WrappedRegistrationState.Registering;
                case Microsoft.Rtc.Signaling.RegistrationState.Registered:
                    return WrappedRegistrationState.Registered;
                case Microsoft.Rtc.Signaling.RegistrationState.Unregistering:
                    return WrappedRegistrationState.Unregistering;
                case Microsoft.Rtc.Signaling.RegistrationState.Unregistered:
                    return WrappedRegistrationState.Unregistered;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown registration state '{0}'.", registrationState), "registrationState");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of registration transition reason to wrapped.
        /// </summary>
        /// <param name="registrationTransitionReason">Type to convert.</param>
        public static WrappedRegistrationTransitionReason ToWrapped(this Microsoft.Rtc.Signaling.RegistrationTransitionReason registrationTransitionReason)
        {
            // Thirteen reasons are listed in alphabetical order, from Authentication to
            // UserServicesUnavailable. The default throws ArgumentException for any reason that is
            // not listed, which fails the registration state change conversion above.
            switch (registrationTransitionReason)
            {
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.Authentication:
                    return WrappedRegistrationTransitionReason.Authentication;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.ConnectionDropped:
                    return WrappedRegistrationTransitionReason.ConnectionDropped;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.ConnectionFailure:
                    return WrappedRegistrationTransitionReason.ConnectionFailure;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.Credentials:
                    return WrappedRegistrationTransitionReason.Credentials;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.None:
                    return WrappedRegistrationTransitionReason.None;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.PreferredRegistrarChanged:
                    return WrappedRegistrationTransitionReason.PreferredRegistrarChanged;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.RegistrationRefresh:
                    return WrappedRegistrationTransitionReason.RegistrationRefresh;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.Timeout:
                    return WrappedRegistrationTransitionReason.Timeout;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.TooManyActiveEndpoint:
                    return WrappedRegistrationTransitionReason.TooManyActiveEndpoint;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.UnauthorizedAccess:
                    return WrappedRegistrationTransitionReason.UnauthorizedAccess;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.UserChanged:
                    return WrappedRegistrationTransitionReason.UserChanged;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.UserMoved:
                    return WrappedRegistrationTransitionReason.UserMoved;
                case Microsoft.Rtc.Signaling.RegistrationTransitionReason.UserServicesUnavailable:
                    return WrappedRegistrationTransitionReason.UserServicesUnavailable;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown registration transition reason '{0}'.", registrationTransitionReason), "registrationTransitionReason");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomPropertiesChangedEventArgs"/> to <see cref="WrappedChatRoomPropertiesChangedEventArgs"/>.
        /// </summary>
        /// <param name="chatRoomPropertiesChangedEventArgs">The event args to convert.</param>
        public static WrappedChatRoomPropertiesChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomPropertiesChangedEventArgs chatRoomPropertiesChangedEventArgs)
        {
            AssertionHelper.NotNull(chatRoomPropertiesChangedEventArgs, "chatRoomPropertiesChangedEventArgs");

            // A new dictionary is filled rather than the source being reused, so add-in values can
            // be swapped for wrapped ones without touching the event's own property collection.
            Dictionary<string, object> newChatProperties = new Dictionary<string, object>();

            foreach (KeyValuePair<string, object> kvp in chatRoomPropertiesChangedEventArgs.NewChatRoomProperties)
            {
                // The as-cast separates add-ins from every other property value: it yields null
                // for anything that is not a PersistentChatAddIn, a null value included.
                PersistentChatAddIn persistentChatAddIn = kvp.Value as PersistentChatAddIn;

                // Add-ins are replaced by their wrapped form, and every other value, null
                // included, is stored as the same object reference. For example, a property whose
                // value is an add-in becomes a WrappedGroupChatAddIn under the same key, while a
                // string value is copied as is. Add throws ArgumentException if the source yields
                // the same key twice.
                newChatProperties.Add(kvp.Key, persistentChatAddIn != null ? persistentChatAddIn.ToWrapped() : kvp.Value);
            }

            // The chat room URI is copied unchanged alongside the rebuilt property map.
            return new WrappedChatRoomPropertiesChangedEventArgs(chatRoomPropertiesChangedEventArgs.ChatRoomUri, newChatProperties);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ParticipantAttendanceChangedEventArgs"/> to <see cref="CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WrappedParticipantAttendanceChangedEventArgs"/>.
        /// </summary>
        /// <param name="participantAttendanceChangedEventArgs">The event args to convert.</param>
        public static CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WrappedParticipantAttendanceChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.PersistentChat.ParticipantAttendanceChangedEventArgs participantAttendanceChangedEventArgs)
        {
            AssertionHelper.NotNull(participantAttendanceChangedEventArgs, "participantAttendanceChangedEventArgs");

            // ChatRoomUri and IsActive pass through unchanged; the participant goes through the
            // ChatRoomParticipant overload, which runs its own NotNull guard.
            return new CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WrappedParticipantAttendanceChangedEventArgs(participantAttendanceChangedEventArgs.ChatRoomUri, participantAttendanceChangedEventArgs.IsActive, participantAttendanceChangedEventArgs.Participant.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ParticipantPrivilegeChangedEventArgs"/> to <see cref="WrappedParticipantPrivilegeChangedEventArgs"/>.
        /// </summary>
        /// <param name="participantPrivilegeChangedEventArgs">The event args to convert.</param>
        public static WrappedParticipantPrivilegeChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.PersistentChat.ParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
        {
            AssertionHelper.NotNull(participantPrivilegeChangedEventArgs, "participantPrivilegeChangedEventArgs");

            // Carries only the room URI and the converted participant. The participant's IsManager
            // and IsPresenter flags are carried inside the converted participant.
            return new WrappedParticipantPrivilegeChangedEventArgs(participantPrivilegeChangedEventArgs.ChatRoomUri, participantPrivilegeChangedEventArgs.Participant.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionStateChangedEventArgs"/> to <see cref="WrappedChatRoomSessionStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="chatRoomSessionStateChangedEventArgs">The event args to convert.</param>
        public static WrappedChatRoomSessionStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionStateChangedEventArgs chatRoomSessionStateChangedEventArgs)
        {
            AssertionHelper.NotNull(chatRoomSessionStateChangedEventArgs, "chatRoomSessionStateChangedEventArgs");

            // Only State is converted and passed on.
            return new WrappedChatRoomSessionStateChangedEventArgs(chatRoomSessionStateChangedEventArgs.State.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomInvitationEventArgs"/> to <see cref="WrappedChatRoomInvitationEventArgs"/>.
        /// </summary>
        /// <param name="chatRoomInvitationEventArgs">The event args to convert.</param>
        public static WrappedChatRoomInvitationEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomInvitationEventArgs chatRoomInvitationEventArgs)
        {
            AssertionHelper.NotNull(chatRoomInvitationEventArgs, "chatRoomInvitationEventArgs");

            // The invitation is converted through its own overload, which also converts the nested
            // room snapshot.
            return new WrappedChatRoomInvitationEventArgs(chatRoomInvitationEventArgs.Invitation.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointStateChangedEventArgs"/> to <see cref="WrappedGroupChatEndpointStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="persistentChatEndpointStateChangedEventArgs">The event args to convert.</param>
        public static WrappedGroupChatEndpointStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointStateChangedEventArgs persistentChatEndpointStateChangedEventArgs)
        {
            AssertionHelper.NotNull(persistentChatEndpointStateChangedEventArgs, "persistentChatEndpointStateChangedEventArgs");

            // The persistent chat endpoint state maps to the wrapper's GroupChat-named enum
            // through the switch further down; only the current State is carried.
            return new WrappedGroupChatEndpointStateChangedEventArgs(persistentChatEndpointStateChangedEventArgs.State.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomParticipant"/> to <see cref="WrappedChatRoomParticipant"/>.
        /// </summary>
        /// <param name="chatRoomParticipant">The participant to convert.</param>
        public static WrappedChatRoomParticipant ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomParticipant chatRoomParticipant)
        {
            AssertionHelper.NotNull(chatRoomParticipant, "chatRoomParticipant");

            // Five participant fields are copied in constructor order: entity GUID, SIP URI, name,
            // then the manager and presenter flags.
            return new WrappedChatRoomParticipant(chatRoomParticipant.EntityGuid, chatRoomParticipant.SipUri, chatRoomParticipant.Name, chatRoomParticipant.IsManager, chatRoomParticipant.IsPresenter);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSnapshot"/> to <see cref="WrappedChatRoomSnapshot"/>.
        /// </summary>
        /// <param name="chatRoomSnapshot">The snapshot to convert.</param>
        public static WrappedChatRoomSnapshot ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSnapshot chatRoomSnapshot)
        {
            AssertionHelper.NotNull(chatRoomSnapshot, "chatRoomSnapshot");

            // NumberOfParticipants is copied as the snapshot reports it, and the fourth
            // constructor argument, between the count and Description, is always string.Empty.
            return new WrappedChatRoomSnapshot(chatRoomSnapshot.ChatRoomUri, chatRoomSnapshot.Name, chatRoomSnapshot.NumberOfParticipants, string.Empty, chatRoomSnapshot.Description);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatRoom"/> to <see cref="WrappedChatRoom"/>.
        /// </summary>
        /// <param name="chatRoom">The chat room to convert.</param>
        public static WrappedChatRoom ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoom chatRoom)
        {
            AssertionHelper.NotNull(chatRoom, "chatRoom");

            // AddIn is optional: it is converted when present and null otherwise. As in the
            // snapshot conversion, the third argument is string.Empty for every room.
            return new WrappedChatRoom(chatRoom.Name, chatRoom.AddIn != null ? chatRoom.AddIn.ToWrapped() : null, string.Empty, chatRoom.Description);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomInvitation"/> to <see cref="IWrappedChatRoomInvitation"/>.
        /// </summary>
        /// <param name="chatRoomInvitation">The invitation to convert.</param>
        public static IWrappedChatRoomInvitation ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomInvitation chatRoomInvitation)
        {
            AssertionHelper.NotNull(chatRoomInvitation, "chatRoomInvitation");

            // InvId and CreatedOn are copied. ChatRoomSnapshot is converted through the snapshot
            // overload, which runs its own NotNull guard on it.
            return new WrappedChatRoomInvitation(chatRoomInvitation.InvId, chatRoomInvitation.ChatRoomSnapshot.ToWrapped(), chatRoomInvitation.CreatedOn);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatAddIn"/> to <see cref="WrappedGroupChatAddIn"/>.
        /// </summary>
        /// <param name="persistentChatAddIn">The add-in to convert.</param>
        public static WrappedGroupChatAddIn ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatAddIn persistentChatAddIn)
        {
            AssertionHelper.NotNull(persistentChatAddIn, "persistentChatAddIn");

            // The add-in's ID, name and URI string are copied. This overload serves both the room
            // conversion and the property-change conversion above, where add-ins appear as
            // dictionary values.
            return new WrappedGroupChatAddIn(persistentChatAddIn.AddInId, persistentChatAddIn.Name, persistentChatAddIn.UriString);
        }

        /// <summary>
        /// Converts an unwrapped persistent chat endpoint state to wrapped.
        /// </summary>
        /// <param name="persistentChatEndpointState">Type to convert.</param>
        public static WrappedGroupChatEndpointState ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointState persistentChatEndpointState)
        {
            // Five endpoint states map by name. The enum is called GroupChat on the wrapped side
            // and PersistentChat on the runtime side, and the default throws ArgumentException for
            // any other value.
            switch (persistentChatEndpointState)
            {
                case Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointState.Established:
                    return WrappedGroupChatEndpointState.Established;
                case Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointState.Establishing:
                    return WrappedGroupChatEndpointState.Establishing;
                case Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointState.Idle:
                    return WrappedGroupChatEndpointState.Idle;
                case Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointState.Terminated:
                    return WrappedGroupChatEndpointState.Terminated;
                case Microsoft.Rtc.Collaboration.PersistentChat.PersistentChatEndpointState.Terminating:
                    return WrappedGroupChatEndpointState.Terminating;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown persistent chat endpoint state '{0}'.", persistentChatEndpointState), "persistentChatEndpointState");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.CallReceivedEventArgs{TCall}"/> to <see cref="WrappedCallReceivedEventArgs{IWrappedInstantMessagingCall}"/>.
        /// </summary>
        /// <param name="callReceivedEventArgs">The event args to convert.</param>
        /// <param name="executionContext">The execution context.</param>
        public static WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall> ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.CallReceivedEventArgs<InstantMessagingCall> callReceivedEventArgs, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(callReceivedEventArgs, "callReceivedEventArgs");

            // Builds the call wrapper around a new WrappedConversation for the call's
            // conversation, and both share the supplied executionContext. The remote participant
            // is converted as well. The null-conditional on ToastMessage gives a
            // WrappedToastMessage holding null when no toast came with the call, so the toast
            // wrapper itself is never null here.
            return new WrappedCallReceivedEventArgs<IWrappedInstantMessagingCall>(new WrappedInstantMessagingCall(new WrappedConversation(callReceivedEventArgs.Call.Conversation, executionContext), callReceivedEventArgs.Call, executionContext),
                                                                                  callReceivedEventArgs.RemoteParticipant.ToWrapped(),
                                                                                  new WrappedToastMessage(callReceivedEventArgs.ToastMessage?.Message));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.CallReceivedEventArgs{TCall}"/> to <see cref="WrappedCallReceivedEventArgs{IWrappedFileTransferCall}"/>.
        /// </summary>
        /// <param name="callReceivedEventArgs">The event args to convert.</param>
        /// <param name="executionContext">The execution context.</param>
        public static WrappedCallReceivedEventArgs<IWrappedFileTransferCall> ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.CallReceivedEventArgs<FileTransferCall> callReceivedEventArgs, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(callReceivedEventArgs, "callReceivedEventArgs");

            // The conversation wrapper is created before the call is touched, and it uses the same
            // executionContext that the call wrapper receives below.
            WrappedConversation conversation = new WrappedConversation(callReceivedEventArgs.Call.Conversation, executionContext);

            // This conversion changes the live call: the custom MIME parts from the event are
            // stored on the call's InvitationMimeParts before the wrapper is built, so the wrapper
            // and anything else holding the call see them. Converting the same event again stores
            // the same parts again.
            callReceivedEventArgs.Call.InvitationMimeParts = callReceivedEventArgs.CustomMimeParts;

            // No remote participant and no toast are passed for file transfers, so both are null
            // in the wrapped event; consumers of this event cannot rely on them.
            return new WrappedCallReceivedEventArgs<IWrappedFileTransferCall>(new WrappedFileTransferCall(conversation, callReceivedEventArgs.Call, executionContext),
                                                                                  null,
                                                                                  null);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.CallReceivedEventArgs{TCall}"/> to <see cref="WrappedCallReceivedEventArgs{IWrappedAudioCall}"/>.
        /// </summary>
        /// <param name="callReceivedEventArgs">The event args to convert.</param>
        /// <param name="executionContext">The execution context.</param>
        public static WrappedCallReceivedEventArgs<IWrappedAudioCall> ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.CallReceivedEventArgs<Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoCall> callReceivedEventArgs, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(callReceivedEventArgs, "callReceivedEventArgs");

            // The call, its conversation and the remote participant are read into locals once, so
            // the steps below all use the same objects.
            Microsoft.Rtc.Collaboration.AudioVideo.AudioVideoCall call = callReceivedEventArgs.Call;
            Conversation conversation = call.Conversation;
            Microsoft.Rtc.Collaboration.ConversationParticipant remoteParticipant = callReceivedEventArgs.RemoteParticipant;

            // A new RelayingMediaProvider is created for each incoming audio call converted here.
            RelayingMediaProvider relayingMediaProvider = new RelayingMediaProvider();

            // Binding happens during conversion, before the wrapper exists, and the same provider
            // instance is then handed to WrappedAudioCall, so the runtime call and the wrapper
            // share one provider. The conversion is therefore a one-time step for each incoming
            // call rather than a plain mapping.
            call.BindMediaProvider(relayingMediaProvider);

            // As with file transfers the toast is null, but here the remote participant is
            // converted and passed on.
            return new WrappedCallReceivedEventArgs<IWrappedAudioCall>(new WrappedAudioCall(new WrappedConversation(conversation, executionContext), call, relayingMediaProvider, executionContext),
                                                                                               remoteParticipant.ToWrapped(),
                                                                                               null);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.CallStateChangedEventArgs"/> to <see cref="WrappedCallStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="callStateChangedEventArgs">The event args to convert.</param>
        public static WrappedCallStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.CallStateChangedEventArgs callStateChangedEventArgs)
        {
            AssertionHelper.NotNull(callStateChangedEventArgs, "callStateChangedEventArgs");

            // The three values are converted one after another into locals. The first one without
            // a case in its switch throws, and the later ones are not attempted.
            WrappedCallState state = callStateChangedEventArgs.State.ToWrapped();
            WrappedCallState previousState = callStateChangedEventArgs.PreviousState.ToWrapped();
            WrappedCallStateTransitionReason transitionReason = callStateChangedEventArgs.TransitionReason.ToWrapped();

            return new WrappedCallStateChangedEventArgs(state, previousState, transitionReason);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatMessageReceivedEventArgs"/> to <see cref="WrappedChatMessageReceivedEventArgs"/>.
        /// </summary>
        /// <param name="chatMessageReceivedEventArgs">The event args to convert.</param>
        public static WrappedChatMessageReceivedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.PersistentChat.ChatMessageReceivedEventArgs chatMessageReceivedEventArgs)
        {
            AssertionHelper.NotNull(chatMessageReceivedEventArgs, "chatMessageReceivedEventArgs");

            // The message conversion below keeps the formatted parts behind a Lazy, so this call
            // does not walk the message parts.
            return new WrappedChatMessageReceivedEventArgs(chatMessageReceivedEventArgs.Message.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.ComposingStateChangedEventArgs"/> to <see cref="WrappedComposingStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="composingStateChangedEventArgs">The event args to convert.</param>
        public static WrappedComposingStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            AssertionHelper.NotNull(composingStateChangedEventArgs, "composingStateChangedEventArgs");

            // The participant goes through the ConversationParticipant overload, and
            // ComposingState through its two-value switch below.
            return new WrappedComposingStateChangedEventArgs(composingStateChangedEventArgs.Participant.ToWrapped(), composingStateChangedEventArgs.ComposingState.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.SubscriberNotificationEventArgs"/> to <see cref="WrappedSubscriberNotificationEventArgs"/>.
        /// </summary>
        /// <param name="subscriberNotificationEventArgs">The event args to convert.</param>
        public static WrappedSubscriberNotificationEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.Presence.SubscriberNotificationEventArgs subscriberNotificationEventArgs)
        {
            AssertionHelper.NotNull(subscriberNotificationEventArgs, "subscriberNotificationEventArgs");

            // WatcherList is projected with Select and not copied. Each subscriber is converted,
            // with its NetworkType switched, only when the wrapper's sequence is enumerated, and
            // again on every further enumeration.
            return new WrappedSubscriberNotificationEventArgs(subscriberNotificationEventArgs.WatcherList.Select(subscriber => subscriber.ToWrapped()));
        }

        /// <summary>
        /// Converts an unwrapped composing state to wrapped.
        /// </summary>
        /// <param name="composingState">Type to convert.</param>
        public static WrappedComposingState ToWrapped(this ComposingState composingState)
        {
            // Only Composing and Idle are handled; any other value throws ArgumentException naming
            // composingState.
            switch (composingState)
            {
                case ComposingState.Composing:
                    return WrappedComposingState.Composing;
                case ComposingState.Idle:
                    return WrappedComposingState.Idle;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown composting state '{0}'.", composingState), "composingState");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.InstantMessageReceivedEventArgs"/> to <see cref="WrappedInstantMessageReceivedEventArgs"/>.
        /// </summary>
        /// <param name="instantMessageReceivedEventArgs">The event args to convert.</param>
        public static WrappedInstantMessageReceivedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.InstantMessageReceivedEventArgs instantMessageReceivedEventArgs)
        {
            AssertionHelper.NotNull(instantMessageReceivedEventArgs, "instantMessageReceivedEventArgs");

            // The sender is converted, while the text body and content type pass through
            // unchanged. The MessageData object is wrapped in a new WrappedSipRequestData.
            return new WrappedInstantMessageReceivedEventArgs(instantMessageReceivedEventArgs.Sender.ToWrapped(), instantMessageReceivedEventArgs.TextBody, instantMessageReceivedEventArgs.ContentType, new WrappedSipRequestData(instantMessageReceivedEventArgs.MessageData));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.MediaFlowStateChangedEventArgs"/> to <see cref="WrappedMediaFlowStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="mediaFlowStateChangedEventArgs">The event args to convert.</param>
        public static WrappedMediaFlowStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.MediaFlowStateChangedEventArgs mediaFlowStateChangedEventArgs)
        {
            AssertionHelper.NotNull(mediaFlowStateChangedEventArgs, "mediaFlowStateChangedEventArgs");

            // State and PreviousState both use the three-value media flow switch, and a value
            // without a case in either throws before the wrapper is created.
            WrappedMediaFlowState state = mediaFlowStateChangedEventArgs.State.ToWrapped();
            WrappedMediaFlowState previousState = mediaFlowStateChangedEventArgs.PreviousState.ToWrapped();

            return new WrappedMediaFlowStateChangedEventArgs(state, previousState);
        }

        /// <summary>
        /// Converts an unwrapped instance of media flow state to wrapped.
        /// </summary>
        /// <param name="mediaFlowState">Type to convert.</param>
        public static WrappedMediaFlowState ToWrapped(this Microsoft.Rtc.Collaboration.MediaFlowState mediaFlowState)
        {
            // The default throws ArgumentException, so every state the runtime reports must be
            // Active, Terminated or Idle for media flow events to convert.
            switch (mediaFlowState)
            {
                case Microsoft.Rtc.Collaboration.MediaFlowState.Active:
                    return WrappedMediaFlowState.Active;
                case Microsoft.Rtc.Collaboration.MediaFlowState.Terminated:
                    return WrappedMediaFlowState.Terminated;
                case Microsoft.Rtc.Collaboration.MediaFlowState.Idle:
                    return WrappedMediaFlowState.Idle;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown media flow state value '{0}'.", mediaFlowState), "mediaFlowState");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of call state transition reason to wrapped.
        /// </summary>
        /// <param name="callStateTransitionReason">Type to convert.</param>
        public static WrappedCallStateTransitionReason ToWrapped(this Microsoft.Rtc.Collaboration.CallStateTransitionReason callStateTransitionReason)
        {
            // Twenty-six transition reasons map one to one by name. Because the call-state
            // conversion above maps the reason last, a reason with no case here makes that
            // conversion throw even when both states are known.
            switch (callStateTransitionReason)
            {
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.Accepted:
                    return WrappedCallStateTransitionReason.Accepted;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.CallDelayed:
                    return WrappedCallStateTransitionReason.CallDelayed;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.CallParked:
                    return WrappedCallStateTransitionReason.CallParked;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.CallReplaced:
                    return WrappedCallStateTransitionReason.CallReplaced;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.CallTransferred:
                    return WrappedCallStateTransitionReason.CallTransferred;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.Canceled:
                    return WrappedCallStateTransitionReason.Canceled;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.Deflected:
                    return WrappedCallStateTransitionReason.Deflected;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.DeflectedByAutomaticCallDistributor:
                    return WrappedCallStateTransitionReason.DeflectedByAutomaticCallDistributor;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.DeflectedToAnotherDestination:
                    return WrappedCallStateTransitionReason.DeflectedToAnotherDestination;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.DeflectedToDelegate:
                    return WrappedCallStateTransitionReason.DeflectedToDelegate;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.DeflectedToTeam:
                    return WrappedCallStateTransitionReason.DeflectedToTeam;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.DeflectedWithUnknownReason:
                    return WrappedCallStateTransitionReason.DeflectedWithUnknownReason;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.EstablishFailed:
                    return WrappedCallStateTransitionReason.EstablishFailed;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.Established:
                    return WrappedCallStateTransitionReason.Established;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.Establishing:
                    return WrappedCallStateTransitionReason.Establishing;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.None:
                    return WrappedCallStateTransitionReason.None;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.ParkFailed:
                    return WrappedCallStateTransitionReason.ParkFailed;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.Ringing:
                    return WrappedCallStateTransitionReason.Ringing;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.Terminated:
                    return WrappedCallStateTransitionReason.Terminated;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.TerminatedLocally:
                    return WrappedCallStateTransitionReason.TerminatedLocally;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.TerminatedRemotely:
                    return WrappedCallStateTransitionReason.TerminatedRemotely;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.TransferAccepted:
                    return WrappedCallStateTransitionReason.TransferAccepted;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.TransferFailed:
                    return WrappedCallStateTransitionReason.TransferFailed;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.TransferSent:
                    return WrappedCallStateTransitionReason.TransferSent;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.TransferredLocally:
                    return WrappedCallStateTransitionReason.TransferredLocally;
                case Microsoft.Rtc.Collaboration.CallStateTransitionReason.TransferredRemotely:
                    return WrappedCallStateTransitionReason.TransferredRemotely;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown call state transition reason value '{0}'.", callStateTransitionReason), "callStateTransitionReason");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of call state to wrapped.
        /// </summary>
        /// <param name="callState">Type to convert.</param>
        public static WrappedCallState ToWrapped(this Microsoft.Rtc.Collaboration.CallState callState)
        {
            // Seven call states, Incoming and Transferring included; any other value throws
            // ArgumentException naming callState.
            switch (callState)
            {
                case Microsoft.Rtc.Collaboration.CallState.Established:
                    return WrappedCallState.Established;
                case Microsoft.Rtc.Collaboration.CallState.Establishing:
                    return WrappedCallState.Establishing;
                case Microsoft.Rtc.Collaboration.CallState.Idle:
                    return WrappedCallState.Idle;
                case Microsoft.Rtc.Collaboration.CallState.Incoming:
                    return WrappedCallState.Incoming;
                case Microsoft.Rtc.Collaboration.CallState.Terminated:
                    return WrappedCallState.Terminated;
                case Microsoft.Rtc.Collaboration.CallState.Terminating:
                    return WrappedCallState.Terminating;
                case Microsoft.Rtc.Collaboration.CallState.Transferring:
                    return WrappedCallState.Transferring;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown media state value '{0}'.", callState), "callState");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of chat room session state to wrapped.
        /// </summary>
        /// <param name="chatRoomSessionState">Type to convert.</param>
        public static WrappedChatRoomSessionState ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionState chatRoomSessionState)
        {
            // Five chat room session states map by name; any other value throws ArgumentException
            // naming chatRoomSessionState.
            switch (chatRoomSessionState)
            {
                case Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionState.Idle:
                    return WrappedChatRoomSessionState.Idle;
                case Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionState.Established:
                    return WrappedChatRoomSessionState.Established;
                case Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionState.Establishing:
                    return WrappedChatRoomSessionState.Establishing;
                case Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionState.Terminated:
                    return WrappedChatRoomSessionState.Terminated;
                case Microsoft.Rtc.Collaboration.PersistentChat.ChatRoomSessionState.Terminating:
                    return WrappedChatRoomSessionState.Terminating;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown chat room session state value '{0}'.", chatRoomSessionState), "chatRoomSessionState");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.PersistentChat.ChatMessage"/> to <see cref="WrappedChatMessage"/>.
        /// </summary>
        /// <param name="chatMessage">The message to convert.</param>
        public static WrappedChatMessage ToWrapped(this Microsoft.Rtc.Collaboration.PersistentChat.ChatMessage chatMessage)
        {
            AssertionHelper.NotNull(chatMessage, "chatMessage");

            // MessageContent, MessageRtfContent, IsAlert, Timestamp, MessageAuthor and MessageId
            // are copied now, but the formatted parts sit behind a Lazy. Its factory converts
            // FormattedMessageParts only when the wrapper first reads Value, then keeps the
            // resulting ReadOnlyCollection. A part of unknown type therefore throws at first
            // access, not here, and with the default Lazy mode that exception is cached and
            // rethrown on later reads. The lambda keeps chatMessage reachable until then.
            return new WrappedChatMessage(chatMessage.MessageContent,
                                          chatMessage.MessageRtfContent,
                new Lazy<ReadOnlyCollection<IWrappedMessagePart>>(() => new ReadOnlyCollection<IWrappedMessagePart>(chatMessage.FormattedMessageParts.Select(formattedMessagePart => ToWrapped(formattedMessagePart))
                        .ToList())),
                                          chatMessage.IsAlert,
                                          chatMessage.Timestamp,
                                          chatMessage.MessageAuthor,
                                          chatMessage.MessageId);
        }

        /// <summary>
        /// Dispatches on the runtime type of a message part. The as-casts are tried in this order
        /// and the first match wins, so a part whose type derived from one listed earlier would be
        /// handled by the earlier branch. Each branch calls a typed overload below rather than this
        /// one, because the local's static type picks the more specific ToWrapped at compile time.
        /// </summary>
        public static IWrappedMessagePart ToWrapped(this MessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            MessagePartChatRoomLink messagePartChatRoomLink = messagePart as MessagePartChatRoomLink;
            if (messagePartChatRoomLink != null)
            {
                return messagePartChatRoomLink.ToWrapped();
            }

            MessagePartEmoticon messagePartEmoticon = messagePart as MessagePartEmoticon;
            if (messagePartEmoticon != null)
            {
                return messagePartEmoticon.ToWrapped();
            }

            MessagePartFileDownloadLink messagePartFileDownloadLink = messagePart as MessagePartFileDownloadLink;
            if (messagePartFileDownloadLink != null)
            {
                return messagePartFileDownloadLink.ToWrapped();
            }

            MessagePartHyperLink messagePartHyperLink = messagePart as MessagePartHyperLink;
            if (messagePartHyperLink != null)
            {
                return messagePartHyperLink.ToWrapped();
            }

            MessagePartPlainText messagePartPlainText = messagePart as MessagePartPlainText;
            if (messagePartPlainText != null)
            {
                return messagePartPlainText.ToWrapped();
            }

            MessagePartStoryTitle messagePartStoryTitle = messagePart as MessagePartStoryTitle;
            if (messagePartStoryTitle != null)
            {
                return messagePartStoryTitle.ToWrapped();
            }

            // A part that matches none of the six types throws ArgumentException with the part's
            // ToString output in the message. Inside a chat message's Lazy, this surfaces on first
            // access to the parts.
            throw new ArgumentException(string.Format("Cannot convert unknown message part: '{0}'.", messagePart), "messagePart");
        }

        /// <summary>
        /// Chat room link parts keep their display text and the URI of the room they point to.
        /// </summary>
        public static IWrappedMessagePart ToWrapped(this MessagePartChatRoomLink messagePartChatRoomLink)
        {
            AssertionHelper.NotNull(messagePartChatRoomLink, "messagePartChatRoomLink");

            return new WrappedChatRoomLinkMessagePart(messagePartChatRoomLink.DisplayText, messagePartChatRoomLink.ChatRoomUri);
        }

        /// <summary>
        /// Emoticons are reduced to their display text.
        /// </summary>
        public static IWrappedMessagePart ToWrapped(this MessagePartEmoticon messagePartEmoticon)
        {
            AssertionHelper.NotNull(messagePartEmoticon, "messagePartEmoticon");

            return new WrappedEmoticonMessagePart(messagePartEmoticon.DisplayText);
        }

        /// <summary>
        /// File download links carry the display text, file URI, file name and size estimate
        /// exactly as the source reports them; the estimate is not recalculated.
        /// </summary>
        public static IWrappedMessagePart ToWrapped(this MessagePartFileDownloadLink messagePartFileDownloadLink)
        {
            AssertionHelper.NotNull(messagePartFileDownloadLink, "messagePartFileDownloadLink");

            return new WrappedDownloadLinkMessagePart(messagePartFileDownloadLink.DisplayText, messagePartFileDownloadLink.FileUri, messagePartFileDownloadLink.FileName, messagePartFileDownloadLink.FileSizeEstimate);
        }

        /// <summary>
        /// Hyperlinks keep their display text and the Hyperlink target.
        /// </summary>
        public static IWrappedMessagePart ToWrapped(this MessagePartHyperLink messagePartHyperLink)
        {
            AssertionHelper.NotNull(messagePartHyperLink, "messagePartHyperLink");

            return new WrappedHyperLinkMessagePart(messagePartHyperLink.DisplayText, messagePartHyperLink.Hyperlink);
        }

        /// <summary>
        /// Plain text parts carry only their display text.
        /// </summary>
        public static IWrappedMessagePart ToWrapped(this MessagePartPlainText messagePartPlainText)
        {
            AssertionHelper.NotNull(messagePartPlainText, "messagePartPlainText");

            return new WrappedPlainTextMessagePart(messagePartPlainText.DisplayText);
        }

        /// <summary>
        /// Story titles carry only their display text, like plain text, but are wrapped as a
        /// separate type.
        /// </summary>
        public static IWrappedMessagePart ToWrapped(this MessagePartStoryTitle messagePartStoryTitle)
        {
            AssertionHelper.NotNull(messagePartStoryTitle, "messagePartStoryTitle");

            return new WrappedStoryTitleMessagePart(messagePartStoryTitle.DisplayText);
        }

        /// <summary>
        /// Convert <see cref="ParticipantEndpoint"/> to <see cref="IWrappedParticipantEndpoint"/>.
        /// </summary>
        /// <param name="participantEndpoint">The participant endpoint to convert.</param>
        public static IWrappedParticipantEndpoint ToWrapped(this ParticipantEndpoint participantEndpoint)
        {
            AssertionHelper.NotNull(participantEndpoint, "participantEndpoint");

            // The endpoint itself is handed to the wrapper together with its Participant,
            // converted through the overload below, so each call also creates a new participant
            // wrapper.
            return new WrappedParticipantEndpoint(participantEndpoint, participantEndpoint.Participant.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.ConversationParticipant"/> into <see cref="IWrappedConversationParticipant"/>.
        /// </summary>
        /// <param name="conversationParticipant">The participant to convert.</param>
        public static IWrappedConversationParticipant ToWrapped(this Microsoft.Rtc.Collaboration.ConversationParticipant conversationParticipant)
        {
            AssertionHelper.NotNull(conversationParticipant, "conversationParticipant");

            // Wraps the participant object directly without copying fields. Every call yields a
            // new WrappedConversationParticipant, even for the same participant.
            return new WrappedConversationParticipant(conversationParticipant);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.Subscriber"/> to <see cref="WrappedSubscriber"/>.
        /// </summary>
        /// <param name="subscriber">The object to convert.</param>
        public static WrappedSubscriber ToWrapped(this Microsoft.Rtc.Collaboration.Presence.Subscriber subscriber)
        {
            AssertionHelper.NotNull(subscriber, "subscriber");

            // ContextData, DisplayName, Id and IsAcknowledged are copied. NetworkType is mapped
            // with the SourceNetwork switch below, whose default throws.
            return new WrappedSubscriber(subscriber.ContextData, subscriber.DisplayName, subscriber.Id, subscriber.IsAcknowledged, subscriber.NetworkType.ToWrapped());
        }

        /// <summary>
        /// Converts an unwrapped instance of source network to wrapped.
        /// </summary>
        /// <param name="sourceNetwork">Type to convert.</param>
        public static WrappedSourceNetwork ToWrapped(this Microsoft.Rtc.Collaboration.SourceNetwork sourceNetwork)
        {
            // Five source networks map by name. The same switch serves subscriber network types
            // and remote presentity source networks, and any other value throws ArgumentException
            // naming sourceNetwork.
            switch (sourceNetwork)
            {
                case Microsoft.Rtc.Collaboration.SourceNetwork.Everyone:
                    return WrappedSourceNetwork.Everyone;
                case Microsoft.Rtc.Collaboration.SourceNetwork.Federated:
                    return WrappedSourceNetwork.Federated;
                case Microsoft.Rtc.Collaboration.SourceNetwork.None:
                    return WrappedSourceNetwork.None;
                case Microsoft.Rtc.Collaboration.SourceNetwork.PublicCloud:
                    return WrappedSourceNetwork.PublicCloud;
                case Microsoft.Rtc.Collaboration.SourceNetwork.SameEnterprise:
                    return WrappedSourceNetwork.SameEnterprise;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown source network '{0}'.", sourceNetwork), "sourceNetwork");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of expiry policy to wrapped.
        /// </summary>
        /// <param name="expiryPolicy">Type to convert.</param>
        public static WrappedExpiryPolicy ToWrapped(this Microsoft.Rtc.Collaboration.Presence.ExpiryPolicy expiryPolicy)
        {
            // Six expiry policies map by name. Undefined has its own case and is passed on, not
            // rejected; only values outside the six throw.
            switch (expiryPolicy)
            {
                case Microsoft.Rtc.Collaboration.Presence.ExpiryPolicy.Endpoint:
                    return WrappedExpiryPolicy.Endpoint;
                case Microsoft.Rtc.Collaboration.Presence.ExpiryPolicy.Persistent:
                    return WrappedExpiryPolicy.Persistent;
                case Microsoft.Rtc.Collaboration.Presence.ExpiryPolicy.User:
                    return WrappedExpiryPolicy.User;
                case Microsoft.Rtc.Collaboration.Presence.ExpiryPolicy.Time:
                    return WrappedExpiryPolicy.Time;
                case Microsoft.Rtc.Collaboration.Presence.ExpiryPolicy.Custom:
                    return WrappedExpiryPolicy.Custom;
                case Microsoft.Rtc.Collaboration.Presence.ExpiryPolicy.Undefined:
                    return WrappedExpiryPolicy.Undefined;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown expiry policy '{0}'.", expiryPolicy), "expiryPolicy");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of presence availability to wrapped.
        /// </summary>
        /// <param name="presenceAvailability">Type to convert.</param>
        public static WrappedPresenceAvailability ToWrapped(this Microsoft.Rtc.Collaboration.Presence.PresenceAvailability presenceAvailability)
        {
            // Nine availabilities, None and Offline included, map one to one. A value outside
            // these nine names, such as an integer cast to the enum, throws ArgumentException
            // naming presenceAvailability.
            switch (presenceAvailability)
            {
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.None:
                    return WrappedPresenceAvailability.None;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.Online:
                    return WrappedPresenceAvailability.Online;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.IdleOnline:
                    return WrappedPresenceAvailability.IdleOnline;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.Busy:
                    return WrappedPresenceAvailability.Busy;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.IdleBusy:
                    return WrappedPresenceAvailability.IdleBusy;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.DoNotDisturb:
                    return WrappedPresenceAvailability.DoNotDisturb;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.BeRightBack:
                    return WrappedPresenceAvailability.BeRightBack;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.Away:
                    return WrappedPresenceAvailability.Away;
                case Microsoft.Rtc.Collaboration.Presence.PresenceAvailability.Offline:
                    return WrappedPresenceAvailability.Offline;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown presence availability  '{0}'.", presenceAvailability), "presenceAvailability");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of device type to wrapped.
        /// </summary>
        /// <param name="deviceType">Type to convert.</param>
        public static WrappedDeviceType ToWrapped(this Microsoft.Rtc.Collaboration.Presence.DeviceType deviceType)
        {
            // Six device types, Undefined and Custom included. This supplies DeviceType for
            // aggregated presence in both notification conversions, so a device type without a
            // case fails the whole notification.
            switch (deviceType)
            {
                case Microsoft.Rtc.Collaboration.Presence.DeviceType.Undefined:
                    return WrappedDeviceType.Undefined;
                case Microsoft.Rtc.Collaboration.Presence.DeviceType.Computer:
                    return WrappedDeviceType.Computer;
                case Microsoft.Rtc.Collaboration.Presence.DeviceType.DeskPhone:
                    return WrappedDeviceType.DeskPhone;
                case Microsoft.Rtc.Collaboration.Presence.DeviceType.Mobile:
                    return WrappedDeviceType.Mobile;
                case Microsoft.Rtc.Collaboration.Presence.DeviceType.Web:
                    return WrappedDeviceType.Web;
                case Microsoft.Rtc.Collaboration.Presence.DeviceType.Custom:
                    return WrappedDeviceType.Custom;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown device type '{0}'.", deviceType), "deviceType");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of collaboration subscription state to wrapped.
        /// </summary>
        /// <param name="collaborationSubscriptionState">Type to convert.</param>
        public static WrappedCollaborationSubscriptionState ToWrapped(this Microsoft.Rtc.Collaboration.Presence.CollaborationSubscriptionState collaborationSubscriptionState)
        {
            // Six collaboration subscription states map by name, WaitingForRetry included as a
            // state of its own; any other value throws.
            switch (collaborationSubscriptionState)
            {
                case Microsoft.Rtc.Collaboration.Presence.CollaborationSubscriptionState.Idle:
                    return WrappedCollaborationSubscriptionState.Idle;
                case Microsoft.Rtc.Collaboration.Presence.CollaborationSubscriptionState.Subscribing:
                    return WrappedCollaborationSubscriptionState.Subscribing;
                case Microsoft.Rtc.Collaboration.Presence.CollaborationSubscriptionState.Subscribed:
                    return WrappedCollaborationSubscriptionState.Subscribed;
                case Microsoft.Rtc.Collaboration.Presence.CollaborationSubscriptionState.WaitingForRetry:
                    return WrappedCollaborationSubscriptionState.WaitingForRetry;
                case Microsoft.Rtc.Collaboration.Presence.CollaborationSubscriptionState.Unsubscribing:
                    return WrappedCollaborationSubscriptionState.Unsubscribing;
                case Microsoft.Rtc.Collaboration.Presence.CollaborationSubscriptionState.Terminated:
                    return WrappedCollaborationSubscriptionState.Terminated;
                default:
                    throw new ArgumentException(string.Format("Cannot convert collaboration subscription state of unknown value '{0}'.", collaborationSubscriptionState), "collaborationSubscriptionState");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of presence state type to wrapped.
        /// </summary>
        /// <param name="presenceStateType">Type to convert.</param>
        public static WrappedPresenceStateType ToWrapped(this Microsoft.Rtc.Collaboration.Presence.PresenceStateType presenceStateType)
        {
            // Seven presence state types, Unknown included. This supplies StateType for aggregated
            // presence in both notification conversions.
            switch (presenceStateType)
            {
                case Microsoft.Rtc.Collaboration.Presence.PresenceStateType.Unknown:
                    return WrappedPresenceStateType.Unknown;
                case Microsoft.Rtc.Collaboration.Presence.PresenceStateType.AggregateState:
                    return WrappedPresenceStateType.AggregateState;
                case Microsoft.Rtc.Collaboration.Presence.PresenceStateType.AggregateEndpointState:
                    return WrappedPresenceStateType.AggregateEndpointState;
                case Microsoft.Rtc.Collaboration.Presence.PresenceStateType.UserState:
                    return WrappedPresenceStateType.UserState;
                case Microsoft.Rtc.Collaboration.Presence.PresenceStateType.PhoneState:
                    return WrappedPresenceStateType.PhoneState;
                case Microsoft.Rtc.Collaboration.Presence.PresenceStateType.EndpointState:
                    return WrappedPresenceStateType.EndpointState;
                case Microsoft.Rtc.Collaboration.Presence.PresenceStateType.CalendarState:
                    return WrappedPresenceStateType.CalendarState;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown presence state type '{0}'.", presenceStateType), "presenceStateType");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of note to wrapped.
        /// </summary>
        /// <param name="noteType">Type to convert.</param>
        public static WrappedNoteType ToWrapped(this Microsoft.Rtc.Collaboration.Presence.NoteType noteType)
        {
            // Three note types. Both the personal and out-of-office notes in the notification
            // conversions pass their NoteType through here, so a note type without a case fails
            // the whole notification.
            switch (noteType)
            {
                case Microsoft.Rtc.Collaboration.Presence.NoteType.Personal:
                    return WrappedNoteType.Personal;
                case Microsoft.Rtc.Collaboration.Presence.NoteType.OutOfOffice:
                    return WrappedNoteType.OutOfOffice;
                case Microsoft.Rtc.Collaboration.Presence.NoteType.Unknown:
                    return WrappedNoteType.Unknown;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown note type '{0}'.", noteType), "noteType");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of service capability support to wrapped.
        /// </summary>
        /// <param name="serviceCapabilitySupport">Type to convert.</param>
        public static WrappedServiceCapabilitySupport ToWrapped(this Microsoft.Rtc.Collaboration.Presence.ServiceCapabilitySupport serviceCapabilitySupport)
        {
            // Three support values. This supplies InstantMessagingEnabled whenever
            // ServiceCapabilities is present in a notification.
            switch (serviceCapabilitySupport)
            {
                case Microsoft.Rtc.Collaboration.Presence.ServiceCapabilitySupport.Unknown:
                    return WrappedServiceCapabilitySupport.Unknown;
                case Microsoft.Rtc.Collaboration.Presence.ServiceCapabilitySupport.Enabled:
                    return WrappedServiceCapabilitySupport.Enabled;
                case Microsoft.Rtc.Collaboration.Presence.ServiceCapabilitySupport.Disabled:
                    return WrappedServiceCapabilitySupport.Disabled;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown service capability support '{0}'.", serviceCapabilitySupport), "serviceCapabilitySupport");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of remote presentity subscription state to wrapped.
        /// </summary>
        /// <param name="remotePresentitySubscriptionState">Type to convert.</param>
        public static WrappedRemotePresentitySubscriptionState ToWrapped(this Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState remotePresentitySubscriptionState)
        {
            // Seven remote subscription states, Polling included. This is used for both State and
            // PreviousState in the remote subscription change conversion below.
            switch (remotePresentitySubscriptionState)
            {
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState.Idle:
                    return WrappedRemotePresentitySubscriptionState.Idle;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState.Subscribing:
                    return WrappedRemotePresentitySubscriptionState.Subscribing;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState.Subscribed:
                    return WrappedRemotePresentitySubscriptionState.Subscribed;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState.Polling:
                    return WrappedRemotePresentitySubscriptionState.Polling;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState.WaitingForRetry:
                    return WrappedRemotePresentitySubscriptionState.WaitingForRetry;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState.Unsubscribing:
                    return WrappedRemotePresentitySubscriptionState.Unsubscribing;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionState.Terminated:
                    return WrappedRemotePresentitySubscriptionState.Terminated;
                default:
                    throw new ArgumentException(string.Format("Cannot convert remote presentity subscription state of unknown value '{0}'.", remotePresentitySubscriptionState), "remotePresentitySubscriptionState");
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of remote presentity subscription state transition reason to wrapped.
        /// </summary>
        /// <param name="remotePresentitySubscriptionStateTransitionReason">Type to convert.</param>
        public static WrappedRemotePresentitySubscriptionStateTransitionReason ToWrapped(this Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionStateTransitionReason remotePresentitySubscriptionStateTransitionReason)
        {
            // Three transition reasons. Any other value throws and aborts the whole dictionary
            // built in the conversion below.
            switch (remotePresentitySubscriptionStateTransitionReason)
            {
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionStateTransitionReason.None:
                    return WrappedRemotePresentitySubscriptionStateTransitionReason.None;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionStateTransitionReason.SubscriptionLimitReached:
                    return WrappedRemotePresentitySubscriptionStateTransitionReason.SubscriptionLimitReached;
                case Microsoft.Rtc.Collaboration.Presence.RemotePresentitySubscriptionStateTransitionReason.AutomatedService:
                    return WrappedRemotePresentitySubscriptionStateTransitionReason.AutomatedService;
                default:
                    throw new ArgumentException(string.Format("Cannot convert remote presentity subscription state transition reason of unknown value '{0}'.", remotePresentitySubscriptionStateTransitionReason), "remotePresentitySubscriptionStateTransitionReason");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.Presence.RemoteSubscriptionStateChangedEventArgs"/> to <see cref="WrappedRemoteSubscriptionStateChangedEventArgs"/>.
        /// </summary>
        /// <param name="remoteSubscriptionStateChangedEventArgs">The event args to convert.</param>
        public static WrappedRemoteSubscriptionStateChangedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.Presence.RemoteSubscriptionStateChangedEventArgs remoteSubscriptionStateChangedEventArgs)
        {
            // Builds a dictionary from each state-change entry. The key is a new
            // WrappedRealTimeAddress made from the original key's Uri, and the value is a
            // WrappedRemotePresentityStateChange with state, previous state and reason mapped.
            // ToDictionary runs immediately and throws ArgumentException if two new keys compare
            // equal; whether two entries with the same Uri collide depends on how
            // WrappedRealTimeAddress defines equality.
            return new WrappedRemoteSubscriptionStateChangedEventArgs(remoteSubscriptionStateChangedEventArgs.SubscriptionStateChanges.ToDictionary(kvp => new WrappedRealTimeAddress(kvp.Key.Uri),
                                                                                                                                            kvp =>
                                                                                                                                            {
                                                                                                                                                // The value is read into a local so that all three
                                                                                                                                                // properties come from one state-change object.
                                                                                                                                                Microsoft.Rtc.Collaboration.Presence.RemotePresentityStateChange remotePresentityStateChange = kvp.Value;

                                                                                                                                                return new WrappedRemotePresentityStateChange(remotePresentityStateChange.State.ToWrapped(), remotePresentityStateChange.PreviousState.ToWrapped(), remotePresentityStateChange.TransitionReason.ToWrapped());
                                                                                                                                            }));
        }

        /// <summary>
        /// Converts an unwrapped instance of provisioning data to wrapped.
        /// </summary>
        /// <param name="provisioningData">Type to convert.</param>
        public static WrappedProvisioningData ToWrapped(this ProvisioningData provisioningData)
        {
            AssertionHelper.NotNull(provisioningData, "provisioningData");

            // Without a persistent chat configuration the result is still a
            // WrappedProvisioningData, so the missing configuration shows up as null inside the
            // wrapper, not as a null return.
            if (provisioningData.PersistentChatConfiguration == null)
            {
                return new WrappedProvisioningData(null);
            }

            // The enabled flag and the default URI are copied unchanged.
            bool isPersistentChatEnabled = provisioningData.PersistentChatConfiguration.IsPersistentChatEnabled;
            string defaultPersistentChatUri = provisioningData.PersistentChatConfiguration.DefaultPersistentChatUri;

            // Each configured URI entry is split on single spaces and the pieces flattened into
            // one list; for example, entries "a b" and "c" give "a", "b" and "c". Split(' ') keeps
            // empty pieces, so an entry with two spaces in a row yields an empty string between
            // its neighbours.
            List<string> persistentChatUris = provisioningData.PersistentChatConfiguration.PersistentChatUris.SelectMany<string, string>((uri) => uri.Split(' ')).ToList();

            return new WrappedProvisioningData(new WrappedPersistentChatConfiguration(isPersistentChatEnabled, defaultPersistentChatUri, persistentChatUris));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Signaling.StateChangedEventArgs{ConversationState}"/> to <see cref="WrappedStateChangedEventArgs{WrappedConversationState}"/>.
        /// </summary>
        /// <param name="stateChangedEventArgs">The event args to convert.</param>
        public static WrappedStateChangedEventArgs<WrappedConversationState> ToWrappedEventArgs(this Microsoft.Rtc.Signaling.StateChangedEventArgs<Microsoft.Rtc.Collaboration.ConversationState> stateChangedEventArgs)
        {
            AssertionHelper.NotNull(stateChangedEventArgs, "stateChangedEventArgs");

            // The current State is converted into a local first and PreviousState inline below.
            // The wrapper's constructor takes the previous state first and the current one second.
            WrappedConversationState state = stateChangedEventArgs.State.ToWrapped();

            return new WrappedStateChangedEventArgs<WrappedConversationState>(stateChangedEventArgs.PreviousState.ToWrapped(), state);
        }

        /// <summary>
        /// Converts an unwrapped instance of conversation state to wrapped.
        /// </summary>
        /// <param name="conversationState">Type to convert.</param>
        public static WrappedConversationState ToWrapped(this Microsoft.Rtc.Collaboration.ConversationState conversationState)
        {
            // Nine conversation states, including the conference-related Conferencing, Conferenced
            // and InLobby; any other value throws ArgumentException naming conversationState.
            switch (conversationState)
            {
                case Microsoft.Rtc.Collaboration.ConversationState.Idle:
                    return WrappedConversationState.Idle;
                case Microsoft.Rtc.Collaboration.ConversationState.Establishing:
                    return WrappedConversationState.Establishing;
                case Microsoft.Rtc.Collaboration.ConversationState.Established:
                    return WrappedConversationState.Established;
                case Microsoft.Rtc.Collaboration.ConversationState.Conferencing:
                    return WrappedConversationState.Conferencing;
                case Microsoft.Rtc.Collaboration.ConversationState.Conferenced:
                    return WrappedConversationState.Conferenced;
                case Microsoft.Rtc.Collaboration.ConversationState.InLobby:
                    return WrappedConversationState.InLobby;
                case Microsoft.Rtc.Collaboration.ConversationState.Incoming:
                    return WrappedConversationState.Incoming;
                case Microsoft.Rtc.Collaboration.ConversationState.Terminating:
                    return WrappedConversationState.Terminating;
                case Microsoft.Rtc.Collaboration.ConversationState.Terminated:
                    return WrappedConversationState.Terminated;
                default:
                    throw new ArgumentException(string.Format("Cannot convert conversation state of unknown value '{0}.", conversationState), "conversationState");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Signaling.StateChangedEventArgs{ConferenceSessionState}"/> to <see cref="WrappedStateChangedEventArgs{WrappedConferenceSessionState}"/>.
        /// </summary>
        /// <param name="stateChangedEventArgs">The event args to convert.</param>
        public static WrappedStateChangedEventArgs<WrappedConferenceSessionState> ToWrappedEventArgs(this Microsoft.Rtc.Signaling.StateChangedEventArgs<Microsoft.Rtc.Collaboration.ConferenceSessionState> stateChangedEventArgs)
        {
            AssertionHelper.NotNull(stateChangedEventArgs, "stateChangedEventArgs");

            // Same shape as the conversation-state conversion: the current state is converted
            // first, then passed second, after the previous state.
            WrappedConferenceSessionState state = stateChangedEventArgs.State.ToWrapped();

            return new WrappedStateChangedEventArgs<WrappedConferenceSessionState>(stateChangedEventArgs.PreviousState.ToWrapped(), state);
        }

        /// <summary>
        /// Converts an unwrapped instance of conference session state to wrapped.
        /// </summary>
        /// <param name="conferenceSessionState">Type to convert.</param>
        public static WrappedConferenceSessionState ToWrapped(this Microsoft.Rtc.Collaboration.ConferenceSessionState conferenceSessionState)
        {
            // Seven conference session states, Reconnecting and InLobby included; any other value
            // throws ArgumentException naming conferenceSessionState.
            switch (conferenceSessionState)
            {
                case Microsoft.Rtc.Collaboration.ConferenceSessionState.Idle:
                    return WrappedConferenceSessionState.Idle;
                case Microsoft.Rtc.Collaboration.ConferenceSessionState.Connecting:
                    return WrappedConferenceSessionState.Connecting;
                case Microsoft.Rtc.Collaboration.ConferenceSessionState.Connected:
                    return WrappedConferenceSessionState.Connected;
                case Microsoft.Rtc.Collaboration.ConferenceSessionState.Disconnecting:
                    return WrappedConferenceSessionState.Disconnecting;
                case Microsoft.Rtc.Collaboration.ConferenceSessionState.Disconnected:
                    return WrappedConferenceSessionState.Disconnected;
                case Microsoft.Rtc.Collaboration.ConferenceSessionState.Reconnecting:
                    return WrappedConferenceSessionState.Reconnecting;
                case Microsoft.Rtc.Collaboration.ConferenceSessionState.InLobby:
                    return WrappedConferenceSessionState.InLobby;
                default:
                    throw new ArgumentException(string.Format("Cannot convert conference session state state of unknown value '{0}.", conferenceSessionState), "conferenceSessionState");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.ParticipantPropertiesChangedEventArgs"/> to <see cref="WrappedParticipantPropertiesChangedEventArgs"/>.
        /// </summary>
        /// <param name="propertiesChangedEventArgs">The event args to convert.</param>
        public static WrappedParticipantPropertiesChangedEventArgs ToWrapped(this Microsoft.Rtc.Collaboration.ParticipantPropertiesChangedEventArgs propertiesChangedEventArgs)
        {
            AssertionHelper.NotNull(propertiesChangedEventArgs, "propertiesChangedEventArgs");

            // Only the participant is carried over, as a new participant wrapper. The result is
            // built with the parameterless constructor and filled through its
            // ConversationParticipant property, not through constructor arguments.
            IWrappedConversationParticipant wrappedParticipant = propertiesChangedEventArgs.Participant.ToWrapped();

            return new WrappedParticipantPropertiesChangedEventArgs() {ConversationParticipant = wrappedParticipant};
        }

        /// <summary>
        /// Convert <see cref="InstantMessagingMcuSessionPropertiesChangedEventArgs"/> to <see cref="WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs"/>.
        /// </summary>
        /// <param name="propertiesChangedEventArgs">The event args to convert.</param>
        public static WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs ToWrapped(this Microsoft.Rtc.Collaboration.PropertiesChangedEventArgs<Microsoft.Rtc.Collaboration.InstantMessagingMcuSessionProperties> propertiesChangedEventArgs)
        {
            AssertionHelper.NotNull(propertiesChangedEventArgs, "propertiesChangedEventArgs");

            // Properties is converted through the session-properties overload below, which runs
            // its own NotNull guard.
            return new WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs(propertiesChangedEventArgs.Properties.ToWrapped());
        }

        /// <summary>
        /// Convert <see cref="InstantMessagingMcuSessionProperties"/> to <see cref="WrappedInstantMessagingMcuSessionProperties"/>.
        /// </summary>
        /// <param name="instantMessagingMcuSessionProperties">The session properties to convert.</param>
        public static WrappedInstantMessagingMcuSessionProperties ToWrapped(this InstantMessagingMcuSessionProperties instantMessagingMcuSessionProperties)
        {
            AssertionHelper.NotNull(instantMessagingMcuSessionProperties, "instantMessagingMcuSessionProperties");

            // Only the block-all mode is taken from the MCU session properties, through the
            // three-value switch below.
            return new WrappedInstantMessagingMcuSessionProperties(instantMessagingMcuSessionProperties.InstantMessagingBlockAllMode.ToWrapped());
        }

        /// <summary>
        /// Converts an unwrapped instance of instant messaging block all mode to its wrapped equivalent.
        /// </summary>
        /// <param name="instantMessagingBlockAllMode">The instant messaging block all mode to convert.</param>
        public static WrappedInstantMessagingBlockAllMode ToWrapped(this InstantMessagingBlockAllMode instantMessagingBlockAllMode)
        {
            // Disabled, Enabled and NotSupported map by name; any other value throws
            // ArgumentException naming instantMessagingBlockAllMode.
            switch (instantMessagingBlockAllMode)
            {
                case InstantMessagingBlockAllMode.Disabled:
                    return WrappedInstantMessagingBlockAllMode.Disabled;
                case InstantMessagingBlockAllMode.Enabled:
                    return WrappedInstantMessagingBlockAllMode.Enabled;
                case InstantMessagingBlockAllMode.NotSupported:
                    return WrappedInstantMessagingBlockAllMode.NotSupported;
                default:
                    throw new ArgumentException(string.Format("Cannot convert instant messaging block all mode of unknown value '{0}.", instantMessagingBlockAllMode), "instantMessagingBlockAllMode");
            }
        }

        /// <summary>
        /// Convert <see cref="ConferenceInvitationReceivedEventArgs"/> to <see cref="WrappedConferenceInvitationReceivedEventArgs"/>.
        /// </summary>
        /// <param name="conferenceInvitationReceivedEventArgs">The event args to convert.</param>
        /// <param name="executionContext">Execution context.</param>
        public static WrappedConferenceInvitationReceivedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.ConferenceInvitationReceivedEventArgs conferenceInvitationReceivedEventArgs, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(conferenceInvitationReceivedEventArgs, "conferenceInvitationReceivedEventArgs");

            // The invitation is wrapped together with executionContext. As with instant messaging
            // calls, a missing ToastMessage yields a WrappedToastMessage holding null.
            return new WrappedConferenceInvitationReceivedEventArgs(new WrappedConferenceInvitation(conferenceInvitationReceivedEventArgs.Invitation, executionContext),
                                                                    new WrappedToastMessage(conferenceInvitationReceivedEventArgs.ToastMessage?.Message));
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.EscalateToConferenceRequestedEventArgs"/> to <see cref="WrappedEscalateToConferenceRequestedEventArgs"/>.
        /// </summary>
        /// <param name="escalateToConferenceRequestedEventArgs">The event args to convert.</param>
        public static WrappedEscalateToConferenceRequestedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.EscalateToConferenceRequestedEventArgs escalateToConferenceRequestedEventArgs)

        {
            AssertionHelper.NotNull(escalateToConferenceRequestedEventArgs, "escalateToConferenceRequestedEventArgs");

            // The wrapper is created empty: apart from the null guard, nothing is read from the
            // source event.
            return new WrappedEscalateToConferenceRequestedEventArgs();
        }

        /// <summary>
        /// Convert <see cref="LobbyRemovalReason"/> to <see cref="WrappedLobbyRemovalReason"/>.
        /// </summary>
        /// <param name="lobbyRemovalReason">The reason to convert.</param>
        public static WrappedLobbyRemovalReason ToWrapped(this LobbyRemovalReason lobbyRemovalReason)
        {
            // Three lobby removal reasons. This is used for each value of the Removed dictionary
            // in the lobby attendance conversion below.
            switch (lobbyRemovalReason)
            {
                case LobbyRemovalReason.None:
                    return WrappedLobbyRemovalReason.None;
                case LobbyRemovalReason.Admitted:
                    return WrappedLobbyRemovalReason.Admitted;
                case LobbyRemovalReason.LeftLobby:
                    return WrappedLobbyRemovalReason.LeftLobby;
                default:
                    throw new ArgumentException(string.Format("Cannot convert lobby removal reason of unknown value '{0}.", lobbyRemovalReason), "lobbyRemovalReason");
            }
        }

        /// <summary>
        /// Convert <see cref="LobbyParticipantAttendanceChangedEventArgs"/> to <see cref="WrappedLobbyParticipantAttendanceChangedEventArgs"/>.
        /// </summary>
        /// <param name="lobbyParticipantAttendanceChangedEventArgs">The event args to convert.</param>
        public static WrappedLobbyParticipantAttendanceChangedEventArgs ToWrappedEventArgs(this LobbyParticipantAttendanceChangedEventArgs lobbyParticipantAttendanceChangedEventArgs)

        {
            AssertionHelper.NotNull(lobbyParticipantAttendanceChangedEventArgs, "lobbyParticipantAttendanceChangedEventArgs");

            // Added stays a deferred Select and is converted each time it is enumerated, while
            // Removed is materialised now. Each pair becomes a wrapped participant key with its
            // mapped removal reason, and ToDictionary copies them. ToDictionary throws
            // ArgumentException if two wrapped keys compare equal under
            // WrappedConversationParticipant's equality.
            return new WrappedLobbyParticipantAttendanceChangedEventArgs(lobbyParticipantAttendanceChangedEventArgs.Added.Select(cp => ToWrapped(cp)),
                                                                         lobbyParticipantAttendanceChangedEventArgs.Removed.Select(kvp => new KeyValuePair<IWrappedConversationParticipant, WrappedLobbyRemovalReason>(kvp.Key.ToWrapped(),
                                                                                                                                                    kvp.Value.ToWrapped())).ToDictionary(kvp => kvp.Key,
                                                                                                                                                                                         kvp => kvp.Value));
        }

        /// <summary>
        /// Convert <see cref="CallMessageReceivedEventArgs"/> to <see cref="WrappedCallMessageReceivedEventArgs"/>.
        /// </summary>
        /// <param name="callMessageReceivedEventArgs">The event args to convert.</param>
        public static WrappedCallMessageReceivedEventArgs ToWrappedEventArgs(this Microsoft.Rtc.Collaboration.CallMessageReceivedEventArgs callMessageReceivedEventArgs)
        {
            AssertionHelper.NotNull(callMessageReceivedEventArgs, "callMessageReceivedEventArgs");

            // The message type is mapped through the switch below and the content type copied. A
            // new CallResponder receives the whole original event args, and the body comes from
            // RequestData.GetMessageBody.
            return new WrappedCallMessageReceivedEventArgs(callMessageReceivedEventArgs.MessageType.ToWrapped(),
                                                           callMessageReceivedEventArgs.ContentDescription.ContentType,
                                                           new CallResponder(callMessageReceivedEventArgs),
                                                           callMessageReceivedEventArgs.RequestData.GetMessageBody());
        }

        /// <summary>
        /// Converts an unwrapped instance of message type to wrapped.
        /// </summary>
        /// <param name="messageType">Type to convert.</param>
        public static WrappedMessageType ToWrapped(this Microsoft.Rtc.Signaling.MessageType messageType)
        {
            // Six SIP message types map by name, BeNotify and Service included; any other type
            // throws ArgumentException naming messageType.
            switch (messageType)
            {
                case Microsoft.Rtc.Signaling.MessageType.Message:
                    return WrappedMessageType.Message;
                case Microsoft.Rtc.Signaling.MessageType.Info:
                    return WrappedMessageType.Info;
                case Microsoft.Rtc.Signaling.MessageType.Options:
                    return WrappedMessageType.Options;
                case Microsoft.Rtc.Signaling.MessageType.BeNotify:
                    return WrappedMessageType.BeNotify;
                case Microsoft.Rtc.Signaling.MessageType.Service:
                    return WrappedMessageType.Service;
                case Microsoft.Rtc.Signaling.MessageType.Notify:
                    return WrappedMessageType.Notify;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown message type '{0}'.", messageType), "messageType");
            }
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Collaboration.MimePartContentDescription"/> to <see cref="WrappedMimePartContentDescription"/>.
        /// </summary>
        /// <param name="mimePartContentDescription">The content description to convert.</param>
        public static WrappedMimePartContentDescription ToWrapped(this Microsoft.Rtc.Collaboration.MimePartContentDescription mimePartContentDescription)
        {
            AssertionHelper.NotNull(mimePartContentDescription, "mimePartContentDescription");

            // The content type and transfer encoding are copied, and GetBody supplies the body
            // bytes as the third argument.
            return new WrappedMimePartContentDescription(mimePartContentDescription.ContentType, mimePartContentDescription.ContentTransferEncoding, mimePartContentDescription.GetBody());
        }

        /// <summary>
        /// Convert a <see cref="Microsoft.Rtc.Internal.Collaboration.MediaRelayToken"/> to <see cref="WrappedMediaRelayToken"/>.
        /// </summary>
        /// <param name="mediaRelayToken">Media relay token.</param>
        public static WrappedMediaRelayToken ToWrapped(this Microsoft.Rtc.Internal.Collaboration.MediaRelayToken mediaRelayToken)
        {
            AssertionHelper.NotNull(mediaRelayToken, "mediaRelayToken");

            // The relays are projected lazily, so each relay, with its location switch, is
            // converted only when the wrapper enumerates the sequence. A location without a case
            // throws at that point, not here.
            IEnumerable<WrappedMediaRelay> mediaRelays = mediaRelayToken.MediaRelays.Select(relay => ToWrapped(relay));

            // The user name, password and duration go to the wrapper unchanged alongside the relay
            // sequence.
            return new WrappedMediaRelayToken(mediaRelayToken.UserName, mediaRelayToken.Password, mediaRelayToken.Duration, mediaRelays);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Internal.Collaboration.MediaRelay"/> to <see cref="WrappedMediaRelay"/>.
        /// </summary>
        /// <param name="mediaRelay">Media relay.</param>
        public static WrappedMediaRelay ToWrapped(this Microsoft.Rtc.Internal.Collaboration.MediaRelay mediaRelay)
        {
            AssertionHelper.NotNull(mediaRelay, "mediaRelay");

            // Location is mapped by the switch below, and the host and the TCP and UDP ports are
            // copied as given.
            return new WrappedMediaRelay(mediaRelay.Location.ToWrapped(), mediaRelay.Host, mediaRelay.TcpPort, mediaRelay.UdpPort);
        }

        /// <summary>
        /// Convert <see cref="Microsoft.Rtc.Internal.Collaboration.RelayLocation"/> to <see cref="WrappedRelayLocation"/>.
        /// </summary>
        /// <param name="relayLocation">Relay location.</param>
        public static WrappedRelayLocation ToWrapped(this Microsoft.Rtc.Internal.Collaboration.RelayLocation relayLocation)
        {
            // Internet, Intranet and All map by name; any other value throws ArgumentException
            // naming relayLocation.
            switch (relayLocation)
            {
                case Microsoft.Rtc.Internal.Collaboration.RelayLocation.Internet:
                    return WrappedRelayLocation.Internet;
                case Microsoft.Rtc.Internal.Collaboration.RelayLocation.Intranet:
                    return WrappedRelayLocation.Intranet;
                case Microsoft.Rtc.Internal.Collaboration.RelayLocation.All:
                    return WrappedRelayLocation.All;
                default:
                    throw new ArgumentException(string.Format("Cannot convert relay location '{0}'.", relayLocation), "relayLocation");
            }
        }

        /// <summary>
        /// Convert <see cref="AudioVideoMcuSessionProperties"/> to <see cref="WrappedAudioVideoMcuSessionProperties"/>.
        /// </summary>
        /// <param name="audioVideoMcuSessionProperties">The session properties to convert.</param>
        public static WrappedAudioVideoMcuSessionProperties ToWrapped(this AudioVideoMcuSessionProperties audioVideoMcuSessionProperties)
        {
            AssertionHelper.NotNull(audioVideoMcuSessionProperties, "audioVideoMcuSessionProperties");

            // Only SupportsAudio is taken from the audio-video MCU session properties.
            return new WrappedAudioVideoMcuSessionProperties(audioVideoMcuSessionProperties.SupportsAudio);
        }

        /// <summary>
        /// Convert <see cref="AudioVideoMcuSessionPropertiesChangedEventArgs"/> to <see cref="WrappedAudioVideoMcuSessionPropertiesChangedEventArgs"/>.
        /// </summary>
        /// <param name="propertiesChangedEventArgs">The event args to convert.</param>
        public static WrappedAudioVideoMcuSessionPropertiesChangedEventArgs ToWrapped(this AudioVideoMcuSessionPropertiesChangedEventArgs propertiesChangedEventArgs)
        {
            AssertionHelper.NotNull(propertiesChangedEventArgs, "propertiesChangedEventArgs");

            // ChangedPropertyNames is copied into a list now, so the wrapper holds a snapshot of
            // the names rather than the source collection.
            return new WrappedAudioVideoMcuSessionPropertiesChangedEventArgs(propertiesChangedEventArgs.Properties.ToWrapped(), propertiesChangedEventArgs.ChangedPropertyNames.ToList());
        }

        /// <summary>
        /// Converts an unwrapped instance of conference access level to its wrapped equivalent.
        /// </summary>
        /// <param name="conferenceAccessLevel">The conference access level to convert.</param>
        public static WrappedConferenceAccessLevel ToWrapped(this Microsoft.Rtc.Collaboration.ConferenceAccessLevel conferenceAccessLevel)
        {
            // Five access levels map by name. For any other value the ArgumentException carries
            // the value in its message.
            switch (conferenceAccessLevel)
            {
                case Microsoft.Rtc.Collaboration.ConferenceAccessLevel.None:
                    return WrappedConferenceAccessLevel.None;
                case Microsoft.Rtc.Collaboration.ConferenceAccessLevel.SameEnterprise:
                    return WrappedConferenceAccessLevel.SameEnterprise;
                case Microsoft.Rtc.Collaboration.ConferenceAccessLevel.Locked:
                    return WrappedConferenceAccessLevel.Locked;
                case Microsoft.Rtc.Collaboration.ConferenceAccessLevel.Invited:
                    return WrappedConferenceAccessLevel.Invited;
                case Microsoft.Rtc.Collaboration.ConferenceAccessLevel.Everyone:
                    return WrappedConferenceAccessLevel.Everyone;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unrecognized conference access level value '{0}'", conferenceAccessLevel));
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of automatic leader assignment to its wrapped equivalent.
        /// </summary>
        /// <param name="automaticLeaderAssignment">The automatic leader assignment to convert.</param>
        public static WrappedAutomaticLeaderAssignment ToWrapped(this Microsoft.Rtc.Collaboration.AutomaticLeaderAssignment automaticLeaderAssignment)
        {
            // Three leader assignment values map by name; any other value raises ArgumentException
            // with the value in the message.
            switch (automaticLeaderAssignment)
            {
                case Microsoft.Rtc.Collaboration.AutomaticLeaderAssignment.Disabled:
                    return WrappedAutomaticLeaderAssignment.Disabled;
                case Microsoft.Rtc.Collaboration.AutomaticLeaderAssignment.SameEnterprise:
                    return WrappedAutomaticLeaderAssignment.SameEnterprise;
                case Microsoft.Rtc.Collaboration.AutomaticLeaderAssignment.Everyone:
                    return WrappedAutomaticLeaderAssignment.Everyone;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown automatic leader assignment value '{0}'", automaticLeaderAssignment));
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of lobby bypass to its wrapped equivalent.
        /// </summary>
        /// <param name="lobbyBypass">The lobby bypass to convert.</param>
        public static WrappedLobbyBypass ToWrapped(this Microsoft.Rtc.Collaboration.LobbyBypass lobbyBypass)
        {
            // Only Disabled and EnabledForGatewayParticipants are handled; any other value raises
            // ArgumentException.
            switch (lobbyBypass)
            {
                case Microsoft.Rtc.Collaboration.LobbyBypass.Disabled:
                    return WrappedLobbyBypass.Disabled;
                case Microsoft.Rtc.Collaboration.LobbyBypass.EnabledForGatewayParticipants:
                    return WrappedLobbyBypass.EnabledForGatewayParticipants;
                default:
                    throw new ArgumentException(string.Format("Cannot convert unknown lobby bypass value '{0}", lobbyBypass));
            }
        }

        /// <summary>
        /// Converts an unwrapped instance of conferencing capabilities.
        /// </summary>
        /// <param name="conferencingCapabilities">Conferencing capabilities.</param>
        public static WrappedConferencingCapabilities ToWrapped(this Microsoft.Rtc.Collaboration.ConferencingCapabilities conferencingCapabilities)
        {
            AssertionHelper.NotNull(conferencingCapabilities, "conferencingCapabilities");

            // The capabilities object is handed to the wrapper whole rather than copied field by
            // field.
            return new WrappedConferencingCapabilities(conferencingCapabilities);
        }

        /// <summary>
        /// Convert <see cref="AudioVideoMcuParticipantEndpointProperties"/> to <see cref="WrappedAudioVideoMcuParticipantEndpointProperties"/>.
        /// </summary>
        /// <param name="audioVideoMcuParticipantEndpointProperties">The participant endpoint properties to convert.</param>
        public static WrappedAudioVideoMcuParticipantEndpointProperties ToWrapped(this AudioVideoMcuParticipantEndpointProperties audioVideoMcuParticipantEndpointProperties)
        {
            AssertionHelper.NotNull(audioVideoMcuParticipantEndpointProperties, "audioVideoMcuParticipantEndpointProperties");

            // Only IsAudioMuted is taken from the participant endpoint properties.
            return new WrappedAudioVideoMcuParticipantEndpointProperties(audioVideoMcuParticipantEndpointProperties.IsAudioMuted);
        }

        /// <summary>
        /// Convert <see cref="AudioVideoMcuParticipantEndpointPropertiesChangedEventArgs"/> to <see cref="WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs"/>.
        /// </summary>
        /// <param name="participantEndpointProoChangedEventArgs">The event args to convert.</param>
        public static WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs ToWrapped(this AudioVideoMcuParticipantEndpointPropertiesChangedEventArgs participantEndpointProoChangedEventArgs)
        {
            // The endpoint goes through the ParticipantEndpoint overload, which also builds a new
            // participant wrapper. The properties go through the overload above, which keeps only
            // the mute flag.
            return new WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs(participantEndpointProoChangedEventArgs.ParticipantEndpoint.ToWrapped(), participantEndpointProoChangedEventArgs.Properties.ToWrapped());
        }
    }
}
