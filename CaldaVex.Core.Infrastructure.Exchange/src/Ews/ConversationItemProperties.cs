/*
 * Defines shared static WrappedPathToExtendedField instances that each name one Exchange extended
 * property and its value type. Two addressing forms appear. Some paths give a PropertyTag with a
 * PropertyType and no property set. The others give a PropertyName inside the PublicStrings set
 * and also set DistinguishedPropertySetIdSpecified so that the set id counts as given. The fields
 * are readonly, but the objects they point to have public setters, so a change made through one
 * field is seen by every user of it.
 */
using System;

namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// Static, so each path is built once when the class is first used and is then reused rather
    /// than rebuilt per request.
    /// </summary>
    static class ConversationItemProperties
    {
        /// <summary>
        /// Tag-based path: no set id and no name are given, so DistinguishedPropertySetIdSpecified
        /// keeps its default false and only the tag text and type identify the property.
        /// </summary>
        public static readonly WrappedPathToExtendedField MessageFlagsExtendedFieldPath = new WrappedPathToExtendedField
        {
            PropertyTag = "3591",
            PropertyType = WrappedPropertyType.Integer
        };

        /// <summary>
        /// Name-based path: the Specified flag is set beside the set id because
        /// WrappedPathToExtendedField stores them as two unrelated properties, and assigning the id
        /// alone would leave the flag false.
        /// </summary>
        public static readonly WrappedPathToExtendedField ConversationXmlExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "ConversationXml.{CA2F170A-A22B-4f0a-B899-93439DEC3FBC}",
            PropertyType = WrappedPropertyType.String
        };

        public static readonly WrappedPathToExtendedField RemotePartyExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "RemoteParty.{664AD731-19D0-4344-93FD-682FE0440D95}",
            PropertyType = WrappedPropertyType.String
        };

        public static readonly WrappedPathToExtendedField HistoryInfoExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "HistoryInfo.{553F3F08-FC28-41db-859E-63457407F806}",
            PropertyType = WrappedPropertyType.String
        };

        public static readonly WrappedPathToExtendedField DisplayDirectionExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "DisplayDirection.{4255C773-497E-4b5e-9205-F360CAF3316A}",
            PropertyType = WrappedPropertyType.String
        };

        /// <summary>
        /// Typed Integer, like the Modalities and IsCustomSubject paths; the remaining name-based
        /// paths here are String.
        /// </summary>
        public static readonly WrappedPathToExtendedField DirectionExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "Direction.{2DA4DF04-920D-4b0b-A1D7-5FC9D21857FE}",
            PropertyType = WrappedPropertyType.Integer
        };

        public static readonly WrappedPathToExtendedField PreviewMessageExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "PreviewMessage.{55324EE5-74F0-4727-876D-20ED1469CA65}",
            PropertyType = WrappedPropertyType.String
        };

        public static readonly WrappedPathToExtendedField ModalitiesExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "Modalities.{0885EA21-B7A5-4050-BFDB-AD46DE1D6A87}",
            PropertyType = WrappedPropertyType.Integer
        };

        /// <summary>
        /// The only Boolean path here; the other tag-based paths use Integer, Binary and String.
        /// </summary>
        public static readonly WrappedPathToExtendedField ConversationTrackingEnabledExtendedFieldPath = new WrappedPathToExtendedField
        {
            PropertyTag = "0x3016",
            PropertyType = WrappedPropertyType.Boolean
        };

        /// <summary>
        /// The only Binary-typed path in this class.
        /// </summary>
        public static readonly WrappedPathToExtendedField ConversationIndexExtendedFieldPath = new WrappedPathToExtendedField
        {
            PropertyTag = "0x71",
            PropertyType = WrappedPropertyType.Binary
        };

        public static readonly WrappedPathToExtendedField ConversationTopicExtendedFieldPath = new WrappedPathToExtendedField
        {
            PropertyTag = "0x0070",
            PropertyType = WrappedPropertyType.String
        };

        public static readonly WrappedPathToExtendedField ConferenceUriExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "ConfUri.{629AD5F7-A2D2-4d14-8C79-9285A99A1360}:",
            PropertyType = WrappedPropertyType.String
        };

        public static readonly WrappedPathToExtendedField CustomSubjectExtendedFieldPath = new WrappedPathToExtendedField
        {
            DistinguishedPropertySetIdSpecified = true,
            DistinguishedPropertySetId = WrappedDistinguishedPropertySet.PublicStrings,
            PropertyName = "IsCustomSubject.{703DC3CB-8F24-4e3f-932F-206233656759}:",
            PropertyType = WrappedPropertyType.Integer
        };
    }
}
