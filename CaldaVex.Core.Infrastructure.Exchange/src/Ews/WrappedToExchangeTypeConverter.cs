/*
 * Turns the application's wrapped request objects into the generated proxy types that are
 * serialized into web service requests. There is one ToExchange extension per wrapped type, and
 * the compiler picks it by the static type of the receiver. Composite converters for messages,
 * folders, search parameters, response shapes and search expressions build the proxy object and
 * call the smaller converters for each nested value, so one call walks the whole wrapped tree from
 * the top down. And and Or expressions recurse through the search expression converter, so a
 * failure deep in the tree comes out of the outermost call. The class holds no state, so calls can
 * come in any order. Several converters set a proxy Specified flag to true so that an optional
 * value-type field is written to the request even when it holds its default value.
 */
using System;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.Exchange.Service.Reference;

namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// Extension methods that turn the application's wrapped request descriptions into the
    /// generated web service proxy types. Unmapped enum values and unknown subtypes raise
    /// ArgumentException rather than falling back to a default, so each new wrapped value needs its
    /// own case here.
    /// </summary>
    internal static class WrappedToExchangeTypeConverter
    {
        public static AddNewImContactToGroupType ToExchange(this WrappedAddNewImContactToGroup wrappedAddNewImContactToGroup)
        {
            // Only this converter checks its argument explicitly. The others dereference their
            // input directly and fail with a NullReferenceException on null.
            AssertionHelper.NotNull(wrappedAddNewImContactToGroup, nameof(wrappedAddNewImContactToGroup));

            // ImAddress and DisplayName are copied as they are, with no trimming or format check,
            // so an empty or null value reaches the request unchanged.
            var exchangeAddNewImContactToGroup = new AddNewImContactToGroupType
            {
                ImAddress = wrappedAddNewImContactToGroup.ImAddress,
                DisplayName = wrappedAddNewImContactToGroup.DisplayName
            };

            return exchangeAddNewImContactToGroup;
        }

        /// <summary>
        /// Null ExtendedProperties or To give null arrays, so those elements are left out of the
        /// request, while an empty collection gives an empty array. From works differently: a
        /// SingleRecipientType is always created, and only its Item is null when the wrapped From
        /// is null.
        /// </summary>
        public static MessageType ToExchange(this WrappedMessageItem wrappedMessageItem)
        {
            // IsReadSpecified is forced to true, so IsRead is always sent, and a message with
            // IsRead false is explicitly marked unread. Each extended property goes through the
            // extended property converter, which throws on a property set other than PublicStrings
            // or on an unsupported property type, and that fails the whole message.
            var exchangeMessage = new MessageType
            {
                ItemClass = wrappedMessageItem.ItemClass,
                ExtendedProperty = wrappedMessageItem.ExtendedProperties?.Select(extendedProperty => extendedProperty.ToExchange()).ToArray(),
                From = new SingleRecipientType { Item = wrappedMessageItem.From?.ToExchange() },
                ToRecipients = wrappedMessageItem.To?.Select(emailAddress => emailAddress.ToExchange()).ToArray(),
                Subject = wrappedMessageItem.Subject,
                Body = wrappedMessageItem.Body?.ToExchange(),
                IsRead = wrappedMessageItem.IsRead,
                IsReadSpecified = true
            };
            return exchangeMessage;
        }

        /// <summary>
        /// Address becomes EmailAddress and DisplayName becomes Name. A null receiver throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public static EmailAddressType ToExchange(this WrappedEmailAddress wrappedEmailAddress)
        {
            var exchangeEmailAddress = new EmailAddressType
            {
                EmailAddress = wrappedEmailAddress.Address,
                Name         = wrappedEmailAddress.DisplayName
            };

            return exchangeEmailAddress;
        }

        public static BodyType ToExchange(this WrappedMessageBody wrappedMessageBody)
        {
            // Only Html is tested, and every other body type value falls to Text. Unlike the enum
            // converters below, this one never throws on an unexpected value.
            var exchangeBody = new BodyType
            {
                BodyType1 = wrappedMessageBody.BodyType == WrappedMessageBodyType.Html ? BodyTypeType.HTML : BodyTypeType.Text,
                Value     = wrappedMessageBody.Content
            };

            return exchangeBody;
        }

        public static ExtendedPropertyType ToExchange(this WrappedExtendedProperty wrappedExtendedProperty)
        {
            // ExtendedFieldUri is read with no null check. Its property set id is converted even
            // when DistinguishedPropertySetIdSpecified is false, so every extended property must
            // carry PublicStrings there or the conversion throws. The Value goes into Item
            // unchanged, with no conversion to match PropertyType.
            var exchangeExtendedProperty = new ExtendedPropertyType
            {
                ExtendedFieldURI = new PathToExtendedFieldType()
                {
                    DistinguishedPropertySetId = wrappedExtendedProperty.ExtendedFieldUri.DistinguishedPropertySetId.ToExchange(),
                    DistinguishedPropertySetIdSpecified = wrappedExtendedProperty.ExtendedFieldUri.DistinguishedPropertySetIdSpecified,
                    PropertyName = wrappedExtendedProperty.ExtendedFieldUri.PropertyName,
                    PropertyTag = wrappedExtendedProperty.ExtendedFieldUri.PropertyTag,
                    PropertyType = wrappedExtendedProperty.ExtendedFieldUri.PropertyType.ToExchange()
                },
                Item = wrappedExtendedProperty.Value
            };

            return exchangeExtendedProperty;
        }

        /// <summary>
        /// PublicStrings is the only property set that can be converted.
        /// </summary>
        public static DistinguishedPropertySetType ToExchange(this WrappedDistinguishedPropertySet wrappedDistinguishedPropertySet)
        {
            switch (wrappedDistinguishedPropertySet)
            {
                case WrappedDistinguishedPropertySet.PublicStrings:
                    return DistinguishedPropertySetType.PublicStrings;
                default:
                    // The message interpolates the enum, so an undefined numeric value shows as
                    // its number, and the parameter name is attached to the exception.
                    throw new ArgumentException($"Could not convert wrapped distinguished property set to distinguished property set type for the unknown property set {wrappedDistinguishedPropertySet}.", nameof(wrappedDistinguishedPropertySet));
            }
        }

        /// <summary>
        /// Only these four property types are supported. Any other value throws, which also fails
        /// any extended property or extended field path that uses it.
        /// </summary>
        public static MapiPropertyTypeType ToExchange(this WrappedPropertyType wrappedPropertyType)
        {
            switch (wrappedPropertyType)
            {
                case WrappedPropertyType.String:
                    return MapiPropertyTypeType.String;
                case WrappedPropertyType.Integer:
                    return MapiPropertyTypeType.Integer;
                case WrappedPropertyType.Boolean:
                    return MapiPropertyTypeType.Boolean;
                case WrappedPropertyType.Binary:
                    return MapiPropertyTypeType.Binary;
                default:
                    throw new ArgumentException($"Could not convert wrapped property type to a MAPI property type type for the unknown property type {wrappedPropertyType}.", nameof(wrappedPropertyType));
            }
        }

        public static BaseFolderIdType ToExchange(this IWrappedFolderId folderId)
        {
            switch (folderId)
            {
                // A distinguished folder is sent by well-known name and carries no change key. An
                // explicit folder keeps its Id and ChangeKey. Null or any other implementation
                // reaches the default and throws.
                case WrappedDistinguishedFolderId wrappedDistingushedFolder:
                    // Name goes through the distinguished folder name switch, so a distinguished
                    // folder with any other name throws from that switch, not from this one.
                    return new DistinguishedFolderIdType { Id = wrappedDistingushedFolder.Name.ToExchange() };
                case WrappedFolderId wrappedFolder:
                    // This builds the same object as the WrappedFolderId overload further down.
                    // That overload is chosen when the receiver's static type is WrappedFolderId,
                    // and this one when it is IWrappedFolderId.
                    return new FolderIdType {Id = wrappedFolder.Id, ChangeKey = wrappedFolder.ChangeKey};
                default:
                    throw new ArgumentException($"Could not convert wrapped folder ID {folderId} to a base folder ID type as it's unrecognised.", nameof(folderId));
            }
        }

        /// <summary>
        /// Only these four well-known folders can be addressed by name. Add cases here before using
        /// another distinguished folder.
        /// </summary>
        public static DistinguishedFolderIdNameType ToExchange(this WrappedDistinguishedFolderIdName wrappedDistinguishedFolderIdName)
        {
            switch (wrappedDistinguishedFolderIdName)
            {
                case WrappedDistinguishedFolderIdName.Inbox:
                    return DistinguishedFolderIdNameType.inbox;
                case WrappedDistinguishedFolderIdName.MessageFolderRoot:
                    return DistinguishedFolderIdNameType.msgfolderroot;
                case WrappedDistinguishedFolderIdName.SearchFolders:
                    return DistinguishedFolderIdNameType.searchfolders;
                case WrappedDistinguishedFolderIdName.JunkEmail:
                    return DistinguishedFolderIdNameType.junkemail;
                default:
                    throw new ArgumentException($"Could not convert wrapped distinguished folder ID name {wrappedDistinguishedFolderIdName} to distinguished folder ID name type as it is not recognized.", nameof(wrappedDistinguishedFolderIdName));
            }
        }

        public static MessageDispositionType ToExchange(this WrappedMessageDisposition wrappedMessageDisposition)
        {
            switch (wrappedMessageDisposition)
            {
                case WrappedMessageDisposition.SaveOnly:
                    return MessageDispositionType.SaveOnly;
                case WrappedMessageDisposition.SendAndSave:
                    // The wrapped name SendAndSave stands for the service's SendAndSaveCopy, which
                    // keeps a copy of the sent message.
                    return MessageDispositionType.SendAndSaveCopy;
                case WrappedMessageDisposition.SendOnly:
                    return MessageDispositionType.SendOnly;
                default:
                    throw new ArgumentException($"Could not convert wrapped message disposition {wrappedMessageDisposition} to a message disposition type as it is not recognized.", nameof(wrappedMessageDisposition));
            }
        }

        public static RestrictionType ToExchange(this WrappedRestriction restriction)
        {
            // The restriction's Item goes through the search expression switch, so any unsupported
            // expression inside it throws there.
            return new RestrictionType { Item = restriction.Item.ToExchange() };
        }

        /// <summary>
        /// Each case matches the concrete expression class and builds the matching proxy type. Only
        /// the contains case adds a when condition, so for it matching the class alone is not
        /// enough.
        /// </summary>
        public static SearchExpressionType ToExchange(this IWrappedSearchExpression wrappedSearchExpression)
        {
            switch (wrappedSearchExpression)
            {
                // Both FieldUriOrConstant and Item are converted by the overloads that match their
                // static types, so either one can throw for an unsupported value and fail the
                // whole expression.
                case WrappedIsEqualTo equalTo:
                    return new IsEqualToType { FieldURIOrConstant = equalTo.FieldUriOrConstant.ToExchange(), Item = equalTo.Item.ToExchange() };
                case WrappedExcludes excludes:
                    return new ExcludesType { Item = excludes.FieldUri.ToExchange(), Bitmask = excludes.Bitmask.ToExchange() };
                case WrappedAnd and:
                    // Each child expression is converted recursively, so an unsupported child
                    // fails the whole And or Or expression.
                    return new AndType { Items = and.Items.Select(item => item.ToExchange()).ToArray() };
                // As with And, an empty Items collection gives an OrType with an empty array, and
                // a null Items throws ArgumentNullException from Select.
                case WrappedOrExpression or:
                    return new OrType { Items = or.Items.Select(item => item.ToExchange()).ToArray() };
                // This case only matches when the field to search is an unindexed field path. A
                // contains expression on any other field, or with a null FieldUriOrConstant, skips
                // this case and reaches the default, which throws.
                case WrappedContainsExpression contains when contains.FieldUriOrConstant?.Item is WrappedPathToUnindexedField unindexedField:
                    // The field goes through the WrappedBaseField overload, which wraps it in a
                    // PathToUnindexedFieldType. Both Specified flags are true, so the containment
                    // mode and comparison are always written to the request.
                    return new ContainsExpressionType { Item = unindexedField.ToExchange(), Constant = contains.ConstantValue.ToExchange(), ContainmentMode = contains.ContainmentMode.ToExchange(), ContainmentModeSpecified  = true, ContainmentComparison = contains.ContainmentComparison.ToExchange(), ContainmentComparisonSpecified = true};
                case WrappedIsGreaterThanOrEqualTo greaterThanOrEqualTo:
                    return new IsGreaterThanOrEqualToType { FieldURIOrConstant = greaterThanOrEqualTo.FieldUriOrConstant.ToExchange(), Item = greaterThanOrEqualTo.Item.ToExchange() };
                default:
                    // For a null expression no type pattern matches, so control reaches this
                    // default, and GetType() on null throws NullReferenceException instead of the
                    // ArgumentException. Unlike most converters here, this message carries no
                    // parameter name.
                    throw new ArgumentException($"Cannot get search expression for expression of unknown type '{wrappedSearchExpression.GetType()}'.");
            }
        }

        public static ExcludesValueType ToExchange(this WrappedExcludesValue excludesValue)
        {
            // A null excludesValue still produces an ExcludesValueType, with a null Value.
            return new ExcludesValueType { Value = excludesValue?.Value };
        }

        /// <summary>
        /// A null wrappedFieldUriOrConstant throws NullReferenceException when Item is read for the
        /// switch.
        /// </summary>
        public static FieldURIOrConstantType ToExchange(this WrappedFieldUriOrConstant wrappedFieldUriOrConstant)
        {
            // The inner Item decides the output: a constant value or an unindexed field. Any other
            // item, including null, throws.
            switch (wrappedFieldUriOrConstant.Item)
            {
                case WrappedConstantValue constantValue:
                    // The constant's Value is copied unchanged into a ConstantValueType, the same
                    // conversion the constant value overload does, but here it is wrapped in a
                    // FieldURIOrConstantType.
                    return new FieldURIOrConstantType { Item = new ConstantValueType { Value = constantValue.Value }};
                case WrappedUnindexedFieldUri wrappedUnindexedFieldUri:
                    // Item holds a boxed WrappedUnindexedFieldUri enum value. It goes through the
                    // seven-name switch below and is wrapped in a path element, so for example
                    // ItemClass becomes a path whose FieldURI is itemItemClass.
                    return new FieldURIOrConstantType { Item = new PathToUnindexedFieldType { FieldURI = wrappedUnindexedFieldUri.ToExchange() }};
                default:
                    throw new ArgumentException($"Cannot get field URI or constant for value of unknown type '{wrappedFieldUriOrConstant.Item}'.");
            }
        }

        /// <summary>
        /// The result is declared as BasePagingType but is always an IndexedPageViewType.
        /// MaxEntriesReturnedSpecified is forced to true, so the limit is always sent, even when it
        /// is 0, while Offset is copied as is with no flag. For example, BasePoint Beginning with
        /// Offset 20 and MaxEntriesReturned 10 asks for entries 21 to 30, the third page of ten.
        /// </summary>
        public static BasePagingType ToExchange(this WrappedIndexedPageView pagingType)
        {
            return new IndexedPageViewType
            {
                BasePoint                    = pagingType.BasePoint.ToExchange(),
                MaxEntriesReturned          = pagingType.MaxEntriesReturned,
                MaxEntriesReturnedSpecified = true,
                Offset                      = pagingType.Offset,
            };
        }

        public static IndexBasePointType ToExchange(this WrappedIndexBasePoint basePoint)
        {
            switch (basePoint)
            {
                case WrappedIndexBasePoint.Beginning:
                    return IndexBasePointType.Beginning;
                case WrappedIndexBasePoint.End:
                    return IndexBasePointType.End;
                default:
                    // Any value other than Beginning and End throws. Like the sort direction
                    // converter below, this one passes no parameter name.
                    throw new ArgumentException($"Cannot get base point for unknown base point '{basePoint}'.");
            }
        }

        public static SortDirectionType ToExchange(this WrappedSortDirection sortDirection)
        {
            switch (sortDirection)
            {
                case WrappedSortDirection.Ascending:
                    return SortDirectionType.Ascending;
                case WrappedSortDirection.Descending:
                    return SortDirectionType.Descending;
                default:
                    throw new ArgumentException($"Cannot get sort direction for unknown sort direction '{sortDirection}'.");
            }
        }

        /// <summary>
        /// Only plain item IDs are supported. The change key is not copied, so only the Id is sent.
        /// </summary>
        public static BaseItemIdType ToExchange(this WrappedBaseItemId baseItemId)
        {
            switch (baseItemId)
            {
                case WrappedItemId itemId:
                    return new ItemIdType {Id = itemId.Id};
                default:
                    throw new ArgumentException($"Cannot get item ID from wrapped item ID '{baseItemId}' as it is not recognized.", nameof(baseItemId));
            }
        }

        public static ItemResponseShapeType ToExchange(this WrappedItemResponseShape wrappedItemResponseShape)
        {
            // AdditionalProperties is tested with Any, so a null collection throws
            // ArgumentNullException. An empty collection becomes null, so no additional properties
            // element is sent, whereas the folder shape converter keeps an empty list as an empty
            // array. BodyType is converted even when BodyTypeSpecified is false, so it must still
            // hold Html or Text.
            return new ItemResponseShapeType
            {
                BaseShape = wrappedItemResponseShape.BaseShape.ToExchange(),
                BodyType = wrappedItemResponseShape.BodyType.ToExchange(),
                BodyTypeSpecified = wrappedItemResponseShape.BodyTypeSpecified,
                AdditionalProperties = wrappedItemResponseShape.AdditionalProperties.Any()
                    ? wrappedItemResponseShape.AdditionalProperties.Select(prop => prop.ToExchange()).ToArray()
                    : null
            };
        }

        public static UnindexedFieldURIType ToExchange(this WrappedUnindexedFieldUri wrappedUnindexedFieldUri)
        {
            // The wrapped names map to the proxy's prefixed names. For example, DateTimeReceived
            // becomes itemDateTimeReceived, FolderClass becomes folderFolderClass and
            // ConversationId becomes conversationConversationId.
            switch (wrappedUnindexedFieldUri)
            {
                case WrappedUnindexedFieldUri.ConversationId:
                    return UnindexedFieldURIType.conversationConversationId;
                case WrappedUnindexedFieldUri.ConversationPreview:
                    return UnindexedFieldURIType.conversationPreview;
                case WrappedUnindexedFieldUri.ItemBody:
                    return UnindexedFieldURIType.itemBody;
                case WrappedUnindexedFieldUri.DateTimeReceived:
                    return UnindexedFieldURIType.itemDateTimeReceived;
                case WrappedUnindexedFieldUri.FolderClass:
                    return UnindexedFieldURIType.folderFolderClass;
                case WrappedUnindexedFieldUri.ItemClass:
                    return UnindexedFieldURIType.itemItemClass;
                case WrappedUnindexedFieldUri.FolderDisplayName:
                    return UnindexedFieldURIType.folderDisplayName;
                default:
                    throw new ArgumentException($"Cannot get unindexed field type of '{wrappedUnindexedFieldUri}' as it is not recognized.", nameof(wrappedUnindexedFieldUri));
            }
        }

        public static BasePathToElementType ToExchange(this WrappedBaseField wrappedBaseFieldType)
        {
            switch (wrappedBaseFieldType)
            {
                case WrappedPathToUnindexedField wrappedPathToUnindexedField:
                    // The FieldUri enum goes through the seven-name switch above, so an unlisted
                    // field throws from there and not from this switch.
                    return new PathToUnindexedFieldType { FieldURI = wrappedPathToUnindexedField.FieldUri.ToExchange() };
                case WrappedPathToExtendedField wrappedPathToExtendedField:
                    // The property set id is converted whether or not
                    // DistinguishedPropertySetIdSpecified is true, so it must hold a convertible
                    // value.
                    return new PathToExtendedFieldType
                    {
                        DistinguishedPropertySetIdSpecified = wrappedPathToExtendedField.DistinguishedPropertySetIdSpecified,
                        DistinguishedPropertySetId = wrappedPathToExtendedField.DistinguishedPropertySetId.ToExchange(),
                        PropertyTag = wrappedPathToExtendedField.PropertyTag,
                        PropertyName = wrappedPathToExtendedField.PropertyName,
                        PropertyType = wrappedPathToExtendedField.PropertyType.ToExchange(),
                    };
                default:
                    throw new ArgumentException($"Cannot get the field type of '{wrappedBaseFieldType}' as it is unrecognized.", nameof(wrappedBaseFieldType));
            }
        }

        public static BodyTypeResponseType ToExchange(this WrappedBodyTypeResponseType wrappedBodyTypeResponseType)
        {
            // Unlike the message body converter, which treats every non-Html value as Text, this
            // one throws on anything other than Html and Text.
            switch (wrappedBodyTypeResponseType)
            {
                case WrappedBodyTypeResponseType.Html:
                    return BodyTypeResponseType.HTML;
                case WrappedBodyTypeResponseType.Text:
                    return BodyTypeResponseType.Text;
                default:
                    throw new ArgumentException($"Cannot get the body type response type for '{wrappedBodyTypeResponseType}' as it is not recognized.", nameof(wrappedBodyTypeResponseType));
            }
        }

        public static DefaultShapeNamesType ToExchange(this WrappedDefaultShapeNames wrappedDefaultShape)
        {
            switch (wrappedDefaultShape)
            {
                case WrappedDefaultShapeNames.IdOnly:
                    return DefaultShapeNamesType.IdOnly;
                case WrappedDefaultShapeNames.AllProperties:
                    return DefaultShapeNamesType.AllProperties;
                case WrappedDefaultShapeNames.Default:
                    return DefaultShapeNamesType.Default;
                default:
                    throw new ArgumentException($"Cannot get default shape name from wrapped default shape '{wrappedDefaultShape}' as it is not recognized.", nameof(wrappedDefaultShape));
            }
        }

        public static FolderIdType ToExchange(this WrappedFolderId wrappedFolderId)
        {
            // The compiler picks this overload over the IWrappedFolderId one when the receiver's
            // static type is WrappedFolderId. Id and ChangeKey are copied unchanged, and a null
            // receiver throws NullReferenceException when Id is read.
            return new FolderIdType { Id = wrappedFolderId.Id, ChangeKey = wrappedFolderId.ChangeKey};
        }

        public static FolderQueryTraversalType ToExchange(this WrappedFolderQueryTraversal traversal)
        {
            // Folder query traversal and search folder traversal are separate enums with separate
            // converters, even though both map Deep and Shallow by name.
            switch (traversal)
            {
                case WrappedFolderQueryTraversal.Deep:
                    return FolderQueryTraversalType.Deep;
                case WrappedFolderQueryTraversal.Shallow:
                    return FolderQueryTraversalType.Shallow;
                default:
                    throw new ArgumentException($"Could not convert wrapped folder query traversal type for the unknown value '{traversal}'.", nameof(traversal));
            }
        }

        public static BaseFolderType ToExchange(this WrappedFolder wrappedFolder)
        {
            // A null wrappedFolder matches no type pattern, so it reaches the default and throws
            // NullReferenceException on DisplayName. A null FolderId stays null in the proxy
            // through the ?. operator, but a search folder's SearchParameters has no such guard
            // and must be set.
            switch (wrappedFolder)
            {
                // Only search folders carry SearchParameters. Every other WrappedFolder, including
                // unknown subtypes, becomes a plain FolderType and never throws here.
                case WrappedSearchFolder searchFolder:
                    return new SearchFolderType { DisplayName     = wrappedFolder.DisplayName, FolderClass = wrappedFolder.FolderClass,
                                                  FolderId        = wrappedFolder.FolderId?.ToExchange(),
                                                  SearchParameters = searchFolder.SearchParameters.ToExchange() };
                default:
                    return new FolderType { DisplayName     = wrappedFolder.DisplayName, FolderClass = wrappedFolder.FolderClass,
                                            FolderId        = wrappedFolder.FolderId?.ToExchange() };
            }
        }

        public static FolderResponseShapeType ToExchange(this WrappedFolderResponseShape wrappedFolderResponseShape)
        {
            // A null AdditionalProperties stays null and an empty collection becomes an empty
            // array, unlike the item shape converter, which turns empty into null and throws on
            // null.
            return new FolderResponseShapeType
            {
                BaseShape = wrappedFolderResponseShape.BaseShape.ToExchange(),
                AdditionalProperties = wrappedFolderResponseShape.AdditionalProperties?.Select(p => p.ToExchange()).ToArray(),
            };
        }

        /// <summary>
        /// Prefixed is the only supported mode. Other modes throw until they are mapped here.
        /// </summary>
        public static ContainmentModeType ToExchange(this WrappedContainmentMode wrappedContainmentMode)
        {
            switch (wrappedContainmentMode)
            {
                case WrappedContainmentMode.Prefixed:
                    return ContainmentModeType.Prefixed;
                default:
                    throw new ArgumentException($"Could not convert wrapped containment mode for the unknown value '{wrappedContainmentMode}'.", nameof(wrappedContainmentMode));
            }
        }

        /// <summary>
        /// IgnoreCase is the only supported comparison.
        /// </summary>
        public static ContainmentComparisonType ToExchange(this WrappedContainmentComparison wrappedContainmentComparison)
        {
            switch (wrappedContainmentComparison)
            {
                case WrappedContainmentComparison.IgnoreCase:
                    return ContainmentComparisonType.IgnoreCase;
                default:
                    throw new ArgumentException($"Could not convert wrapped containment mode for the unknown value '{wrappedContainmentComparison}'.", nameof(wrappedContainmentComparison));
            }
        }

        public static SearchParametersType ToExchange(this WrappedSearchParameters wrappedSearchParameters)
        {
            // FolderId is wrapped into the BaseFolderIds array through ToEnumerable. The
            // Restriction runs through the search expression switch, so an unsupported expression
            // anywhere inside it fails the whole search folder. TraversalSpecified is forced to
            // true, so the traversal is always sent.
            return new SearchParametersType
            {
                Restriction      = wrappedSearchParameters.Restriction.ToExchange(),
                BaseFolderIds    = wrappedSearchParameters.FolderId.ToExchange().ToEnumerable().ToArray(),
                Traversal        = wrappedSearchParameters.SearchFolderTraversal.ToExchange(),
                TraversalSpecified = true,
            };
        }

        public static SearchFolderTraversalType ToExchange(this WrappedSearchFolderTraversal wrappedSearchFolderTraversal)
        {
            switch (wrappedSearchFolderTraversal)
            {
                case WrappedSearchFolderTraversal.Deep:
                    return SearchFolderTraversalType.Deep;
                case WrappedSearchFolderTraversal.Shallow:
                    return SearchFolderTraversalType.Shallow;
                default:
                    throw new ArgumentException($"Could not convert wrapped search folder traversal for the unknown value '{wrappedSearchFolderTraversal}'.", nameof(wrappedSearchFolderTraversal));
            }
        }

        public static ConstantValueType ToExchange(this WrappedConstantValue wrappedConstantValue)
        {
            // Value is copied unchanged. The same conversion appears inline in the field URI or
            // constant switch, where the result is also wrapped in a FieldURIOrConstantType.
            return new ConstantValueType {Value = wrappedConstantValue.Value};
        }

        /// <summary>
        /// This builds the same object as the matching case in the search expression switch. Keep
        /// the two in step.
        /// </summary>
        public static IsGreaterThanOrEqualToType ToExchange(this WrappedIsGreaterThanOrEqualTo wrappedExpression)
        {
            return new IsGreaterThanOrEqualToType { FieldURIOrConstant = wrappedExpression.FieldUriOrConstant.ToExchange(), Item = wrappedExpression.Item.ToExchange()};
        }
    }
}
