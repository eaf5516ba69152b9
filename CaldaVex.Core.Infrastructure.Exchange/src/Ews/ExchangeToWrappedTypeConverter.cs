/*
 * Translates objects from the Exchange web service reference into the application's own Wrapped
 * types, so the rest of the code never sees the service proxy classes. Every public method is a
 * ToWrapped extension overload chosen by the source type. Composite conversions call the overloads
 * for their nested parts: a message converts its id, body and extended properties, and a
 * find-folder response converts its root folder, then each folder, then each folder id. Enum
 * mappings throw ArgumentException on values they do not list, except the response code mapping,
 * which falls back to Unknown. Response-message conversions read the response class first and copy
 * the server's message text.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common;
using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;

namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// Holds only static extension methods and no fields, so the conversions share no state within
    /// this class and their call order does not matter. C# picks the ToWrapped overload from the
    /// compile-time type of the receiver, which is how each composite conversion reaches the right
    /// converter for a nested part without naming it.
    /// </summary>
    internal static class ExchangeToWrappedTypeConverter
    {
        
        /// <summary>
        /// Converts the given response class to a WrappedResponseClassType.
        /// </summary>
        /// <param name="responseClassType">The exchange response class to convert.</param>
        /// <returns>The WrappedResponseClassType.</returns>
        public static WrappedResponseClassType ToWrapped(this ResponseClassType responseClassType)
        {
            // Maps the three response classes one-to-one. Any other value, such as an integer cast
            // into the enum, falls to the default and throws ArgumentException. Every
            // response-message conversion below converts its ResponseClass before anything else,
            // so an unknown class aborts the whole conversion before any other field is read.
            switch (responseClassType)
            {
                case ResponseClassType.Error:
                    return WrappedResponseClassType.Error;
                case ResponseClassType.Success:
                    return WrappedResponseClassType.Success;
                case ResponseClassType.Warning:
                    return WrappedResponseClassType.Warning;
                default:
                    throw new ArgumentException($"Cannot convert responseClassType of unknown value '{responseClassType}'", nameof(responseClassType));
            }
        }
        
        
        /// <summary>
        /// Converts the specified MessageType into a wrapped type.
        /// </summary>
        /// <param name="message">The message to convert.</param>
        /// <returns>The WrappedMessageItem.</returns>
        public static WrappedMessageItem ToWrapped(this MessageType message)
        {
            // ItemId is converted without a null check, so a message with no item id throws a
            // NullReferenceException inside the item id conversion. A null Body stays null through
            // the null-conditional call. ExtendedProperties is never null: a missing array becomes
            // an empty sequence. The Select is lazy, so each property is converted only when a
            // caller enumerates ExtendedProperties, and an unmapped property set or MAPI type
            // throws at that moment rather than here.
            return new WrappedMessageItem()
            {
                ItemId = message.ItemId.ToWrapped(),
                Body = message.Body?.ToWrapped(),
                ExtendedProperties = message.ExtendedProperty?.Select(prop => prop.ToWrapped()) ?? Enumerable.Empty<WrappedExtendedProperty>()
            };
        }

        
        /// <summary>
        /// Converts the specified <see cref="ItemIdType"/> into a wrapped type.
        /// </summary>
        /// <param name="itemId">The Exchange item ID.</param>
        /// <returns>The WrappedItemId.</returns>
        public static WrappedItemId ToWrapped(this ItemIdType itemId)
        {
            // Only Id is copied. The folder id conversion below copies ChangeKey as well.
            return new WrappedItemId()
            {
                Id = itemId.Id
            };
        }


        /// <summary>
        /// Accepts a null receiver and returns null, so it can be called on a body that may be
        /// absent. The message conversion also uses ?. before calling it, which makes this check a
        /// second guard. Value becomes Content unchanged, and BodyType1 goes through the body-type
        /// mapping, which throws for anything other than HTML and Text.
        /// </summary>
        public static WrappedMessageBody ToWrapped(this BodyType bodyType)
        {
            return bodyType == null ? 
                null : 
                new WrappedMessageBody{Content = bodyType.Value, BodyType = bodyType.BodyType1.ToWrapped()};
        }

        public static WrappedMessageBodyType ToWrapped(this BodyTypeType bodyTypeType)
        {
            // HTML maps to Html and Text maps to Plain. No other value is accepted: anything else
            // throws ArgumentException, which aborts the body conversion and with it the message
            // conversion that requested it.
            switch (bodyTypeType)
            {
                case BodyTypeType.HTML:
                    return WrappedMessageBodyType.Html;
                case BodyTypeType.Text:
                    return WrappedMessageBodyType.Plain;
                default:
                    throw new ArgumentException($"Cannot get message body type for '{bodyTypeType}' as it is not recognized.", nameof(bodyTypeType));
            }
        }


        public static WrappedExtendedProperty ToWrapped(this ExtendedPropertyType extendedPropertyType)
        {

            // Item is copied as-is into Value, with no formatting or type conversion.
            // ExtendedFieldURI is converted without a null check, so a property that lacks its
            // field path throws a NullReferenceException when this runs. For messages, that
            // happens when ExtendedProperties is enumerated.
            return new WrappedExtendedProperty()
            {
                Value = extendedPropertyType.Item,
                ExtendedFieldUri = extendedPropertyType.ExtendedFieldURI.ToWrapped()
            };
        }

        public static WrappedPathToExtendedField ToWrapped(this PathToExtendedFieldType pathToExtendedField)
        {
            // DistinguishedPropertySetId is converted whether or not
            // DistinguishedPropertySetIdSpecified is set, and the flag is copied alongside it, so
            // readers must check the flag before relying on the set. When the flag is false the
            // enum field still holds some value; if that value is not one of the ten mapped sets,
            // the conversion throws. PropertyName and PropertyTag are copied verbatim.
            // PropertyType goes through the private MAPI type mapping, which accepts only four
            // types.
            return new WrappedPathToExtendedField
            {
                DistinguishedPropertySetId = pathToExtendedField.DistinguishedPropertySetId.ToWrapped(),
                DistinguishedPropertySetIdSpecified = pathToExtendedField.DistinguishedPropertySetIdSpecified,
                PropertyName = pathToExtendedField.PropertyName,
                PropertyTag = pathToExtendedField.PropertyTag,
                PropertyType = pathToExtendedField.PropertyType.ToWrapped()
            };
        }

        public static WrappedDistinguishedPropertySet ToWrapped(this DistinguishedPropertySetType distinguishedPropertySet)
        {
            // Ten property sets are mapped one-to-one by name, and any other value throws
            // ArgumentException. A message's extended properties are converted lazily, so this
            // exception surfaces when the wrapped message's ExtendedProperties is enumerated, not
            // when the message itself is converted.
            switch (distinguishedPropertySet)
            {
                case DistinguishedPropertySetType.Address:
                    return WrappedDistinguishedPropertySet.Address;
                case DistinguishedPropertySetType.Appointment:
                    return WrappedDistinguishedPropertySet.Appointment;
                case DistinguishedPropertySetType.CalendarAssistant:
                    return WrappedDistinguishedPropertySet.CalendarAssistant;
                case DistinguishedPropertySetType.Common:
                    return WrappedDistinguishedPropertySet.Common;
                case DistinguishedPropertySetType.InternetHeaders:
                    return WrappedDistinguishedPropertySet.InternetHeaders;
                case DistinguishedPropertySetType.Meeting:
                    return WrappedDistinguishedPropertySet.Meeting;
                case DistinguishedPropertySetType.PublicStrings:
                    return WrappedDistinguishedPropertySet.PublicStrings;
                case DistinguishedPropertySetType.Sharing:
                    return WrappedDistinguishedPropertySet.Sharing;
                case DistinguishedPropertySetType.Task:
                    return WrappedDistinguishedPropertySet.Task;
                case DistinguishedPropertySetType.UnifiedMessaging:
                    return WrappedDistinguishedPropertySet.UnifiedMessaging;
                default:
                    throw new ArgumentException($"Cannot get distinguished property set for unrecognized distinguished property set '{distinguishedPropertySet}'.", nameof(distinguishedPropertySet));
            }
        }


        public static WrappedItemsResponseMessage<WrappedMessageItem> ToWrapped(this ItemInfoResponseMessageType itemInfoResponseMessage)
        {
            // The response class is converted first and decides the rest. Success yields NoError
            // as the code plus the converted items. Warning and Error keep the server's response
            // code and get an empty item sequence. For example, a Warning carrying
            // ErrorItemNotFound gives ResponseClass Warning, ResponseCode ItemNotFound and no
            // items.
            var wrappedClass = itemInfoResponseMessage.ResponseClass.ToWrapped();
            // Only Success counts. A Warning response is treated like an Error, so any items the
            // server sent with a warning are dropped. On success the server's ResponseCode is
            // never read, because NoError is substituted.
            var isSuccess = wrappedClass == WrappedResponseClassType.Success;
            
            // Items.Items is dereferenced only on success: a failed response with no item array
            // does not throw, but a successful one must carry it. OfType drops every entry that is
            // not a MessageType, so other kinds of items disappear without notice. OfType and
            // Select are both lazy, so conversion, and any exception from a bad message, happens
            // when Items is enumerated, and every enumeration builds new wrapper objects.
            // MessageXml passes through ErrorXmlFormatter.FormatError on every call, including on
            // success.
            return new WrappedItemsResponseMessage<WrappedMessageItem>
            {
                ResponseClass = wrappedClass,
                ResponseCode = isSuccess ? WrappedResponseCode.NoError : itemInfoResponseMessage.ResponseCode.ToWrapped(),
                Items = isSuccess ? 
                    itemInfoResponseMessage.Items.Items.OfType<MessageType>().Select(mt => mt.ToWrapped()) : 
                    Enumerable.Empty<WrappedMessageItem>(),
                MessageText = itemInfoResponseMessage.MessageText,
                MessageXml = ErrorXmlFormatter.FormatError(itemInfoResponseMessage.MessageXml)
            };
        }

        /// <summary>
        /// Converts an exchange response code to a wrapped response code.
        /// </summary>
        /// <param name="responseCode">The Exchange response code.</param>
        /// <returns>The WrappedResponseCode.</returns>
        public static WrappedResponseCode ToWrapped(this ResponseCodeType responseCode)
        {
            // Each listed Exchange code maps to the wrapped code of the same meaning. Most
            // mappings drop the Error prefix, and a few move it to a suffix, as with
            // ErrorADOperation becoming AdOperationError. Unlike the other enum mappings in this
            // class, an unlisted code does not throw. It becomes Unknown, so a response with a
            // rare or new server code still converts into a response object.
            switch (responseCode)
            {
                case ResponseCodeType.NoError:
                    return WrappedResponseCode.NoError;
                case ResponseCodeType.ErrorAccessDenied:
                    return WrappedResponseCode.AccessDenied;
                case ResponseCodeType.ErrorAccessModeSpecified:
                    return WrappedResponseCode.AccessModeSpecified;
                case ResponseCodeType.ErrorAccountDisabled:
                    return WrappedResponseCode.AccountDisabled;
                case ResponseCodeType.ErrorAddDelegatesFailed:
                    return WrappedResponseCode.AddDelegatesFailed;
                case ResponseCodeType.ErrorAddressSpaceNotFound:
                    return WrappedResponseCode.AddressSpaceNotFound;
                case ResponseCodeType.ErrorADOperation:
                    return WrappedResponseCode.AdOperationError;
                case ResponseCodeType.ErrorADSessionFilter:
                    return WrappedResponseCode.AdSessionFilterError;
                case ResponseCodeType.ErrorADUnavailable:
                    return WrappedResponseCode.AdUnavailable;
                case ResponseCodeType.ErrorAutoDiscoverFailed:
                    return WrappedResponseCode.AutoDiscoverFailed;
                case ResponseCodeType.ErrorAffectedTaskOccurrencesRequired:
                    return WrappedResponseCode.AffectedTaskOccurrencesRequired;
                case ResponseCodeType.ErrorAttachmentNestLevelLimitExceeded:
                    return WrappedResponseCode.AttachmentNestLevelLimitExceeded;
                case ResponseCodeType.ErrorAttachmentSizeLimitExceeded:
                    return WrappedResponseCode.AttachmentSizeLimitExceeded;
                case ResponseCodeType.ErrorAvailabilityConfigNotFound:
                    return WrappedResponseCode.AvailabilityConfigNotFound;
                case ResponseCodeType.ErrorBatchProcessingStopped:
                    return WrappedResponseCode.BatchProcessingStopped;
                case ResponseCodeType.ErrorCallerIsInvalidADAccount:
                    return WrappedResponseCode.CallerIsInvalidAdAccount;
                case ResponseCodeType.ErrorCannotCreatePostItemInNonMailFolder:
                    return WrappedResponseCode.CannotCreatePostItemInNonMailFolder;
                case ResponseCodeType.ErrorCannotGetSourceFolderPath:
                    return WrappedResponseCode.CannotGetSourceFolderPath;
                case ResponseCodeType.ErrorCannotGetExternalEcpUrl:
                    return WrappedResponseCode.CannotGetExternalEcpUrl;
                case ResponseCodeType.ErrorCannotSpecifySearchFolderAsSourceFolder:
                    return WrappedResponseCode.CannotSpecifySearchFolderAsSourceFolder;
                case ResponseCodeType.ErrorCannotUseFolderIdForItemId:
                    return WrappedResponseCode.CannotUseFolderIdForItemId;
                case ResponseCodeType.ErrorCannotUseItemIdForFolderId:
                    return WrappedResponseCode.CannotUseItemIdForFolderId;
                case ResponseCodeType.ErrorChangeKeyRequired:
                    return WrappedResponseCode.ChangeKeyRequired;
                case ResponseCodeType.ErrorChangeKeyRequiredForWriteOperations:
                    return WrappedResponseCode.ChangeKeyRequiredForWriteOperations;
                case ResponseCodeType.ErrorClientDisconnected:
                    return WrappedResponseCode.ClientDisconnected;
                case ResponseCodeType.ErrorClientIntentInvalidStateDefinition:
                    return WrappedResponseCode.ClientIntentInvalidStateDefinition;
                case ResponseCodeType.ErrorClientIntentNotFound:
                    return WrappedResponseCode.ClientIntentNotFound;
                case ResponseCodeType.ErrorConnectionFailed:
                    return WrappedResponseCode.ConnectionFailed;
                case ResponseCodeType.ErrorContainsFilterWrongType:
                    return WrappedResponseCode.ContainsFilterWrongType;
                case ResponseCodeType.ErrorContentConversionFailed:
                    return WrappedResponseCode.ContentConversionFailed;
                case ResponseCodeType.ErrorCorruptData:
                    return WrappedResponseCode.CorruptData;
                case ResponseCodeType.ErrorCreateItemAccessDenied:
                    return WrappedResponseCode.CreateItemAccessDenied;
                case ResponseCodeType.ErrorCreateManagedFolderPartialCompletion:
                    return WrappedResponseCode.CreateManagedFolderPartialCompletion;
                case ResponseCodeType.ErrorCreateSubfolderAccessDenied:
                    return WrappedResponseCode.CreateSubfolderAccessDenied;
                case ResponseCodeType.ErrorCrossSiteRequest:
                    return WrappedResponseCode.CrossSiteRequest;
                case ResponseCodeType.ErrorDataSizeLimitExceeded:
                    return WrappedResponseCode.DataSizeLimitExceeded;
                case ResponseCodeType.ErrorDataSourceOperation:
                    return WrappedResponseCode.DataSourceOperationError;
                case ResponseCodeType.ErrorDistinguishedUserNotSupported:
                    return WrappedResponseCode.DistinguishedUserNotSupported;
                case ResponseCodeType.ErrorDuplicateInputFolderNames:
                    return WrappedResponseCode.DuplicateInputFolderNames;
                case ResponseCodeType.ErrorDuplicateUserIdsSpecified:
                    return WrappedResponseCode.DuplicateUserIdsSpecified;
                case ResponseCodeType.ErrorEmailAddressMismatch:
                    return WrappedResponseCode.EmailAddressMismatch;
                case ResponseCodeType.ErrorExceededConnectionCount:
                    return WrappedResponseCode.ExceededConnectionCount;
                case ResponseCodeType.ErrorExceededSubscriptionCount:
                    return WrappedResponseCode.ExceededSubscriptionCount;
                case ResponseCodeType.ErrorExceededFindCountLimit:
                    return WrappedResponseCode.ExceededFindCountLimit;
                case ResponseCodeType.ErrorExpiredSubscription:
                    return WrappedResponseCode.ExpiredSubscription;
                case ResponseCodeType.ErrorFolderCorrupt:
                    return WrappedResponseCode.FolderCorrupt;
                case ResponseCodeType.ErrorFolderNotFound:
                    return WrappedResponseCode.FolderNotFound;
                case ResponseCodeType.ErrorFolderPropertRequestFailed:
                    return WrappedResponseCode.FolderPropertyRequestFailed;
                case ResponseCodeType.ErrorFolderSave:
                    return WrappedResponseCode.FolderSaveError;
                case ResponseCodeType.ErrorFolderSaveFailed:
                    return WrappedResponseCode.FolderSaveFailed;
                case ResponseCodeType.ErrorFolderSavePropertyError:
                    return WrappedResponseCode.FolderSavePropertyError;
                case ResponseCodeType.ErrorFolderExists:
                    return WrappedResponseCode.FolderExists;
                case ResponseCodeType.ErrorImpersonateUserDenied:
                    return WrappedResponseCode.ImpersonateUserDenied;
                case ResponseCodeType.ErrorImpersonationDenied:
                    return WrappedResponseCode.ImpersonationDenied;
                case ResponseCodeType.ErrorImpersonationFailed:
                    return WrappedResponseCode.ImpersonationFailed;
                case ResponseCodeType.ErrorIncorrectSchemaVersion:
                    return WrappedResponseCode.IncorrectSchemaVersion;
                case ResponseCodeType.ErrorIncorrectUpdatePropertyCount:
                    return WrappedResponseCode.IncorrectUpdatePropertyCount;
                case ResponseCodeType.ErrorIndividualMailboxLimitReached:
                    return WrappedResponseCode.IndividualMailboxLimitReached;
                case ResponseCodeType.ErrorInsufficientResources:
                    return WrappedResponseCode.InsufficientResources;
                case ResponseCodeType.ErrorInternalServerError:
                    return WrappedResponseCode.InternalServerError;
                case ResponseCodeType.ErrorInternalServerTransientError:
                    return WrappedResponseCode.InternalServerTransientError;
                case ResponseCodeType.ErrorInvalidAccessLevel:
                    return WrappedResponseCode.InvalidAccessLevel;
                case ResponseCodeType.ErrorInvalidArgument:
                    return WrappedResponseCode.InvalidArgument;
                case ResponseCodeType.ErrorInvalidChangeKey:
                    return WrappedResponseCode.InvalidChangeKey;
                case ResponseCodeType.ErrorInvalidClientSecurityContext:
                    return WrappedResponseCode.InvalidClientSecurityContext;
                case ResponseCodeType.ErrorInvalidExcludesRestriction:
                    return WrappedResponseCode.InvalidExcludesRestriction;
                case ResponseCodeType.ErrorInvalidExpressionTypeForSubFilter:
                    return WrappedResponseCode.InvalidExpressionTypeForSubFilter;
                case ResponseCodeType.ErrorInvalidExtendedProperty:
                    return WrappedResponseCode.InvalidExtendedProperty;
                case ResponseCodeType.ErrorInvalidExtendedPropertyValue:
                    return WrappedResponseCode.InvalidExtendedPropertyValue;
                case ResponseCodeType.ErrorInvalidFolderId:
                    return WrappedResponseCode.InvalidFolderId;
                case ResponseCodeType.ErrorInvalidFolderTypeForOperation:
                    return WrappedResponseCode.InvalidFolderTypeForOperation;
                case ResponseCodeType.ErrorInvalidFractionalPagingParameters:
                    return WrappedResponseCode.InvalidFractionalPagingParameters;
                case ResponseCodeType.ErrorInvalidId:
                    return WrappedResponseCode.InvalidId;
                case ResponseCodeType.ErrorInvalidIdEmpty:
                    return WrappedResponseCode.InvalidIdEmpty;
                case ResponseCodeType.ErrorInvalidIdMalformed:
                    return WrappedResponseCode.InvalidIdMalformed;
                case ResponseCodeType.ErrorInvalidIdXml:
                    return WrappedResponseCode.InvalidIdXml;
                case ResponseCodeType.ErrorInvalidIndexedPagingParameters:
                    return WrappedResponseCode.InvalidIndexedPagingParameters;
                case ResponseCodeType.ErrorInvalidItemForOperationCreateItem:
                    return WrappedResponseCode.InvalidItemForOperationCreateItem;
                case ResponseCodeType.ErrorInvalidLogonType:
                    return WrappedResponseCode.InvalidLogonType;
                case ResponseCodeType.ErrorInvalidMailbox:
                    return WrappedResponseCode.InvalidMailbox;
                case ResponseCodeType.ErrorInvalidOperation:
                    return WrappedResponseCode.InvalidOperation;
                case ResponseCodeType.ErrorInvalidNetworkServiceContext:
                    return WrappedResponseCode.InvalidNetworkServiceContext;
                case ResponseCodeType.ErrorInvalidPagingMaxRows:
                    return WrappedResponseCode.InvalidPagingMaxRows;
                case ResponseCodeType.ErrorInvalidParentFolder:
                    return WrappedResponseCode.InvalidParentFolder;
                case ResponseCodeType.ErrorInvalidPropertyForOperation:
                    return WrappedResponseCode.InvalidPropertyForOperation;
                case ResponseCodeType.ErrorInvalidProxySecurityContext:
                    return WrappedResponseCode.InvalidProxySecurityContext;
                case ResponseCodeType.ErrorInvalidRequest:
                    return WrappedResponseCode.InvalidRequest;
                case ResponseCodeType.ErrorInvalidRestriction:
                    return WrappedResponseCode.InvalidRestriction;
                case ResponseCodeType.ErrorInvalidSchemaVersionForMailboxVersion:
                    return WrappedResponseCode.InvalidSchemaVersionForMailboxVersion;
                case ResponseCodeType.ErrorInvalidSecurityDescriptor:
                    return WrappedResponseCode.InvalidSecurityDescriptor;
                case ResponseCodeType.ErrorInvalidSerializedAccessToken:
                    return WrappedResponseCode.InvalidSerializedAccessToken;
                case ResponseCodeType.ErrorInvalidServerVersion:
                    return WrappedResponseCode.InvalidServerVersion;
                case ResponseCodeType.ErrorInvalidSid:
                    return WrappedResponseCode.InvalidSid;
                case ResponseCodeType.ErrorInvalidSmtpAddress:
                    return WrappedResponseCode.InvalidSmtpAddress;
                case ResponseCodeType.ErrorInvalidValueForProperty:
                    return WrappedResponseCode.InvalidValueForProperty;
                case ResponseCodeType.ErrorIrresolvableConflict:
                    return WrappedResponseCode.IrresolvableConflict;
                case ResponseCodeType.ErrorItemCorrupt:
                    return WrappedResponseCode.ItemCorrupt;
                case ResponseCodeType.ErrorItemNotFound:
                    return WrappedResponseCode.ItemNotFound;
                case ResponseCodeType.ErrorMailboxConfiguration:
                    return WrappedResponseCode.MailboxConfigurationError;
                case ResponseCodeType.ErrorMailboxLogonFailed:
                    return WrappedResponseCode.MailboxLogonFailed;
                case ResponseCodeType.ErrorMailboxMoveInProgress:
                    return WrappedResponseCode.MailboxMoveInProgress;
                case ResponseCodeType.ErrorMailboxStoreUnavailable:
                    return WrappedResponseCode.MailboxStoreUnavailable;
                case ResponseCodeType.ErrorMailRecipientNotFound:
                    return WrappedResponseCode.MailRecipientNotFound;
                case ResponseCodeType.ErrorMessageDispositionRequired:
                    return WrappedResponseCode.MessageDispositionRequired;
                case ResponseCodeType.ErrorMessageSizeExceeded:
                    return WrappedResponseCode.MessageSizeExceeded;
                case ResponseCodeType.ErrorMimeContentConversionFailed:
                    return WrappedResponseCode.MimeContentConversionFailed;
                case ResponseCodeType.ErrorMimeContentInvalid:
                    return WrappedResponseCode.MimeContentInvalid;
                case ResponseCodeType.ErrorMimeContentInvalidBase64String:
                    return WrappedResponseCode.MimeContentInvalidBase64String;
                case ResponseCodeType.ErrorMissingArgument:
                    return WrappedResponseCode.MissingArgument;
                case ResponseCodeType.ErrorMissingEmailAddress:
                    return WrappedResponseCode.MissingEmailAddress;
                case ResponseCodeType.ErrorMissingInformationEmailAddress:
                    return WrappedResponseCode.MissingInformationEmailAddress;
                case ResponseCodeType.ErrorMissingInformationReferenceItemId:
                    return WrappedResponseCode.MissingInformationReferenceItemId;
                case ResponseCodeType.ErrorMissingRecipients:
                    return WrappedResponseCode.MissingRecipients;
                case ResponseCodeType.ErrorNameResolutionMultipleResults:
                    return WrappedResponseCode.NameResolutionMultipleResults;
                case ResponseCodeType.ErrorNameResolutionNoMailbox:
                    return WrappedResponseCode.NameResolutionNoMailbox;
                case ResponseCodeType.ErrorNameResolutionNoResults:
                    return WrappedResponseCode.NameResolutionNoResults;
                case ResponseCodeType.ErrorNonExistentMailbox:
                    return WrappedResponseCode.NonExistentMailbox;
                case ResponseCodeType.ErrorNoPropertyTagForCustomProperties:
                    return WrappedResponseCode.NoPropertyTagForCustomProperties;
                case ResponseCodeType.ErrorParentFolderIdRequired:
                    return WrappedResponseCode.ParentFolderIdRequired;
                case ResponseCodeType.ErrorParentFolderNotFound:
                    return WrappedResponseCode.ParentFolderNotFound;
                case ResponseCodeType.ErrorQuotaExceeded:
                    return WrappedResponseCode.QuotaExceeded;
                case ResponseCodeType.ErrorRequestAborted:
                    return WrappedResponseCode.RequestAborted;
                case ResponseCodeType.ErrorRequestStreamTooBig:
                    return WrappedResponseCode.RequestStreamTooBig;
                case ResponseCodeType.ErrorRequiredPropertyMissing:
                    return WrappedResponseCode.RequiredPropertyMissing;
                case ResponseCodeType.ErrorResponseSchemaValidation:
                    return WrappedResponseCode.ResponseSchemaValidationError;
                case ResponseCodeType.ErrorRestrictionTooLong:
                    return WrappedResponseCode.RestrictionTooLong;
                case ResponseCodeType.ErrorRestrictionTooComplex:
                    return WrappedResponseCode.RestrictionTooComplex;
                case ResponseCodeType.ErrorResultSetTooBig:
                    return WrappedResponseCode.ResultSetTooBig;
                case ResponseCodeType.ErrorSchemaValidation:
                    return WrappedResponseCode.SchemaValidationError;
                case ResponseCodeType.ErrorServerBusy:
                    return WrappedResponseCode.ServerBusy;
                case ResponseCodeType.ErrorServiceDiscoveryFailed:
                    return WrappedResponseCode.ServiceDiscoveryFailed;
                case ResponseCodeType.ErrorStaleObject:
                    return WrappedResponseCode.StaleObject;
                case ResponseCodeType.ErrorTimeoutExpired:
                    return WrappedResponseCode.TimeoutExpired;
                case ResponseCodeType.ErrorTooManyObjectsOpened:
                    return WrappedResponseCode.TooManyObjectsOpened;
                case ResponseCodeType.ErrorUnsupportedMapiPropertyType:
                    return WrappedResponseCode.UnsupportedMapiPropertyType;
                case ResponseCodeType.ErrorUnsupportedMimeConversion:
                    return WrappedResponseCode.UnsupportedMimeConversion;
                case ResponseCodeType.ErrorUnsupportedPathForQuery:
                    return WrappedResponseCode.UnsupportedPathForQuery;
                case ResponseCodeType.ErrorUnsupportedPathForSortGroup:
                    return WrappedResponseCode.UnsupportedPathForSortGroup;
                case ResponseCodeType.ErrorUnsupportedPropertyDefinition:
                    return WrappedResponseCode.UnsupportedPropertyDefinition;
                case ResponseCodeType.ErrorUnsupportedQueryFilter:
                    return WrappedResponseCode.UnsupportedQueryFilter;
                case ResponseCodeType.ErrorUnsupportedTypeForConversion:
                    return WrappedResponseCode.UnsupportedTypeForConversion;
                case ResponseCodeType.ErrorValueOutOfRange:
                    return WrappedResponseCode.ValueOutOfRange;
                case ResponseCodeType.ErrorVirusDetected:
                    return WrappedResponseCode.VirusDetected;
                case ResponseCodeType.ErrorWebRequestInInvalidState:
                    return WrappedResponseCode.WebRequestInInvalidState;
                case ResponseCodeType.ErrorWin32InteropError:
                    return WrappedResponseCode.Win32InteropError;
                case ResponseCodeType.ErrorWrongServerVersion:
                    return WrappedResponseCode.WrongServerVersion;
                case ResponseCodeType.ErrorPermissionNotAllowedByPolicy:
                    return WrappedResponseCode.PermissionNotAllowedByPolicy;
                case ResponseCodeType.ErrorMailboxFailover:
                    return WrappedResponseCode.MailboxFailover;
                case ResponseCodeType.ErrorRecipientNotFound:
                    return WrappedResponseCode.RecipientNotFound;
                case ResponseCodeType.ErrorInvalidLicense:
                    return WrappedResponseCode.InvalidArgument;
                // Every code not listed above lands here, so different unlisted codes all become
                // the same Unknown value. The MessageText copied by the response conversions still
                // carries the server's own text for such cases.
                default:
                    return WrappedResponseCode.Unknown;
            }
        }

        public static WrappedFindFolderResponseMessage ToWrapped(this FindFolderResponseMessageType findFolderResponseMessage)
        {
            // Unlike the item-info conversion, ResponseCode always comes from the server value,
            // even on success. RootFolder is converted whatever the class: a null RootFolder
            // yields null, and a present one is converted fully. MessageXml is not set for this
            // response type.
            var wrappedClass = findFolderResponseMessage.ResponseClass.ToWrapped();
            return new WrappedFindFolderResponseMessage
            {
                ResponseClass = wrappedClass,
                ResponseCode = findFolderResponseMessage.ResponseCode.ToWrapped(),
                RootFolder = findFolderResponseMessage.RootFolder?.ToWrapped(),
                MessageText = findFolderResponseMessage.MessageText
            };
        }

        /// <summary>
        /// Converts the paging parent of a folder search. The find-folder response conversion above
        /// reaches it through RootFolder.
        /// </summary>
        public static WrappedFindFolderParent ToWrapped(this FindFolderParentType findFolderParent)
        {
            // AreMoreItemsAvailable is true only when the server sent the flag and the flag says
            // the last item is not included. With Specified true and IncludesLastItemInRange
            // false, the result is true. With Specified true and the value true, the result is
            // false. With Specified false, the result is false whatever the value, so an absent
            // flag reads as no more items. TotalItems copies TotalItemsInView. Folders is
            // converted eagerly by ToList, and a null Folders array leaves Items null rather than
            // empty.
            return new WrappedFindFolderParent
            {
                AreMoreItemsAvailable = findFolderParent.IncludesLastItemInRangeSpecified && !findFolderParent.IncludesLastItemInRange,
                TotalItems = findFolderParent.TotalItemsInView,
                Items = findFolderParent.Folders?.Select(f => f.ToWrapped()).ToList()
            };
        }

        public static WrappedFolder ToWrapped(this BaseFolderType folder)
        {
            // DisplayName and FolderClass are copied verbatim. FolderId is converted without a
            // null check, so a folder with no id throws a NullReferenceException inside the folder
            // id conversion. Because the find-folder parent converts folders eagerly, that throw
            // happens during the parent's own conversion.
            return new WrappedFolder
            {
                DisplayName = folder.DisplayName,
                FolderClass = folder.FolderClass,
                FolderId = folder.FolderId.ToWrapped()
            };
        }

        public static WrappedFolderId ToWrapped(this FolderIdType folderId)
        {
            // Copies both Id and ChangeKey, whereas the item id conversion above keeps only Id.
            return new WrappedFolderId
            {
                Id = folderId.Id,
                ChangeKey = folderId.ChangeKey
            };
        }

        public static WrappedItemInfoResponseMessage<WrappedFolder> ToWrapped(this FolderInfoResponseMessageType folderInfoResponseMessageType)
        {
            // Success gates only Items. On success each folder is converted eagerly into a list,
            // or Items is null if Folders is null. Any other class also leaves Items null: for
            // example, an Error response that still carries folders yields null Items.
            // ResponseCode, unlike in the item-info conversion, always comes from the server's
            // code, even on success. MessageXml is not carried over.
            var wrappedResponseClass = folderInfoResponseMessageType.ResponseClass.ToWrapped();
            var isSuccess = wrappedResponseClass == WrappedResponseClassType.Success;
            
            return new WrappedItemInfoResponseMessage<WrappedFolder>
            {
                Items = isSuccess ? folderInfoResponseMessageType.Folders?.Select(f => f.ToWrapped()).ToList() : null,
                ResponseClass = wrappedResponseClass,
                ResponseCode = folderInfoResponseMessageType.ResponseCode.ToWrapped(),
                MessageText = folderInfoResponseMessageType.MessageText
            };
        }

        public static WrappedDeleteFolderResponseMessage ToWrapped(this ResponseMessageType responseMessageType)
        {
            // Overloads are chosen at compile time, so this conversion handles any receiver whose
            // static type is ResponseMessageType, whatever its runtime type. A variable of a more
            // derived type picks a more specific overload where one exists. The four common
            // response fields are copied, with MessageXml passed through
            // ErrorXmlFormatter.FormatError.
            return new WrappedDeleteFolderResponseMessage
            {
                ResponseClass = responseMessageType.ResponseClass.ToWrapped(),
                ResponseCode = responseMessageType.ResponseCode.ToWrapped(),
                MessageText = responseMessageType.MessageText,
                MessageXml = ErrorXmlFormatter.FormatError(responseMessageType.MessageXml)
            };
        }
        
        public static WrappedAddNewImContactToGroupResponseMessage ToWrapped(this AddNewImContactToGroupResponseMessageType responseMessageType)
        {
            // Copies the same four fields as the base response conversion through the shared
            // mappings. An unknown class throws, and an unknown code becomes Unknown.
            return new WrappedAddNewImContactToGroupResponseMessage
            {
                ResponseClass = responseMessageType.ResponseClass.ToWrapped(),
                ResponseCode = responseMessageType.ResponseCode.ToWrapped(),
                MessageText = responseMessageType.MessageText,
                MessageXml = ErrorXmlFormatter.FormatError(responseMessageType.MessageXml)
            };
        }

        public static WrappedRemoveContactFromListResponseMessage ToWrapped(this RemoveContactFromImListResponseMessageType responseMessageType)
        {
            // Has the same shape as the add-contact conversion. Nothing beyond the common response
            // fields is read from the removal response.
            return new WrappedRemoveContactFromListResponseMessage
            {
                ResponseClass = responseMessageType.ResponseClass.ToWrapped(),
                ResponseCode = responseMessageType.ResponseCode.ToWrapped(),
                MessageText = responseMessageType.MessageText,
                MessageXml = ErrorXmlFormatter.FormatError(responseMessageType.MessageXml)
            };
        }

        public static WrappedGetImItemListResponseMessage ToWrapped(this GetImItemListResponseMessageType responseMessageType)
        {
            // The common response fields are set in the initializer. Personas is filled in a
            // separate step below, after the class has been converted successfully.
            var wrapperResponse = new WrappedGetImItemListResponseMessage
            {
                ResponseClass = responseMessageType.ResponseClass.ToWrapped(),
                ResponseCode = responseMessageType.ResponseCode.ToWrapped(),
                MessageText = responseMessageType.MessageText,
                MessageXml = ErrorXmlFormatter.FormatError(responseMessageType.MessageXml)
            };

            // ImItemList and Personas may each be null, and either case yields an empty sequence
            // through the ?? fallback rather than null. Otherwise the personas are converted
            // eagerly by the final ToList. The method group ToWrapped binds to the private
            // PersonaType overload. For example, an item list with three personas produces a list
            // of three WrappedPersona objects.
            wrapperResponse.Personas = responseMessageType.ImItemList?.Personas?.ToList()
                .Select(ToWrapped).ToList() ?? Enumerable.Empty<WrappedPersona>();

            return wrapperResponse;
        }

        /// <summary>
        /// Private, and in this class reached only through the method group in the IM item list
        /// conversion.
        /// </summary>
        private static WrappedPersona ToWrapped(this PersonaType persona)
        {
            // Attributions is passed to Select without a null check, so a persona without
            // attributions throws ArgumentNullException here, during the eager persona list built
            // by the caller. The Select itself is lazy: each attribution is converted only when
            // Attributions is enumerated, and again on every enumeration. ImAddress is copied
            // verbatim.
            return new WrappedPersona
            {
                Attributions = persona.Attributions.Select(attr => attr.ToWrapped()),
                ImAddress = persona.ImAddress
            };
        }

        private static WrappedAttribution ToWrapped(this PersonaAttributionType attribution)
        {
            // The wrapper is built through its constructor rather than an initializer. SourceId
            // goes through its own ToWrapped conversion, while DisplayName and IsQuickContact are
            // passed through unchanged, and the arguments are positional.
            return new WrappedAttribution(attribution.SourceId.ToWrapped(), attribution.DisplayName, attribution.IsQuickContact);
        }

        private static WrappedPropertyType ToWrapped(this MapiPropertyTypeType propertyType)
        {
            // Only Integer, Boolean, Binary and String are mapped, and every other MAPI type
            // throws ArgumentException. In this class the mapping serves only the extended-field
            // path conversion, so an extended property of any other MAPI type makes that
            // conversion throw. For messages, the throw happens when their ExtendedProperties is
            // enumerated.
            switch (propertyType)
            {
                case MapiPropertyTypeType.Integer:
                    return WrappedPropertyType.Integer;
                case MapiPropertyTypeType.Boolean:
                    return WrappedPropertyType.Boolean;
                case MapiPropertyTypeType.Binary:
                    return WrappedPropertyType.Binary;
                case MapiPropertyTypeType.String:
                    return WrappedPropertyType.String;
                default:
                    throw new ArgumentException($"Cannot get property type for unknown property type '{propertyType}'.",
                        nameof(propertyType));
            }
        }
 }
}
