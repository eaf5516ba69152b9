/*
 * Defines the data types that carry Exchange Web Services requests and results, plus one public
 * exception type. Search criteria form a tree: WrappedAnd and WrappedOrExpression hold child
 * IWrappedSearchExpression nodes. The equality, ordering and bitmask leaves name a
 * WrappedBaseField, and a WrappedRestriction holds the root inside the WrappedSearchParameters of
 * a WrappedSearchFolder. WrappedBaseField has two concrete forms, an extended-property path and an
 * unindexed field. The same base also serves sort orders and the extra properties of item and
 * folder response shapes. Each response type derives from WrappedResponseMessage and adds only its
 * own payload.
 */
using System;
using System.Runtime.Serialization;
using CaldaVex.Core.Common.Runtime;

// ReSharper disable SignatureNullabilityViolated
namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
	internal sealed class WrappedAddNewImContactToGroup
	{
		public string ImAddress { get; set; }

		public string DisplayName { get; set; }
	}

	internal sealed class WrappedAddNewImContactToGroupResponseMessage : WrappedResponseMessage
	{
	}

	/// <summary>
	/// Children may themselves be WrappedAnd or WrappedOrExpression nodes, so restrictions can nest
	/// to any depth.
	/// </summary>
	internal sealed class WrappedAnd : IWrappedSearchExpression
	{
		public System.Collections.Generic.IEnumerable<IWrappedSearchExpression> Items { get; set; }
	}

	/// <summary>
	/// Immutable: the constructor fixes all three values and the properties have no setters, but it
	/// checks none of its arguments, so SourceId and DisplayName may be null.
	/// </summary>
	internal sealed class WrappedAttribution
	{
		public WrappedAttribution(WrappedItemId sourceId, string displayName, bool isQuickContact)
		{
			SourceId = sourceId;
			DisplayName = displayName;
			IsQuickContact = isQuickContact;
		}

		public WrappedItemId SourceId { get; }

		public string DisplayName { get; }

		public bool IsQuickContact { get; }
	}

	internal abstract class WrappedBaseField
	{
	}

	internal abstract class WrappedBaseItemId
	{
	}

	internal sealed class WrappedConstantValue
	{
		public string Value { get; set; }
	}

	/// <summary>
	/// Unlike the other leaf expressions, this one holds both a FieldUriOrConstant and a separate
	/// ConstantValue, together with two enum settings for the comparison.
	/// </summary>
	internal sealed class WrappedContainsExpression : IWrappedSearchExpression
	{
		public WrappedFieldUriOrConstant FieldUriOrConstant { get; set; }

		public WrappedConstantValue ConstantValue { get; set; }

		public WrappedContainmentMode ContainmentMode { get; set; }

		public WrappedContainmentComparison ContainmentComparison { get; set; }

	}

	internal sealed class WrappedDeleteFolderResponseMessage : WrappedResponseMessage
	{
	}

	/// <summary>
	/// Names a folder by an enum value instead of an Id and ChangeKey. Both this type and
	/// WrappedFolderId implement IWrappedFolderId, so WrappedSearchParameters.FolderId accepts
	/// either.
	/// </summary>
	internal sealed class WrappedDistinguishedFolderId : IWrappedFolderId
	{
		public WrappedDistinguishedFolderIdName Name { get; set; }
	}

	internal sealed class WrappedEmailAddress
	{
		public string Address { get; set; }

		public string DisplayName { get; set; }

	}

	internal sealed class WrappedEmptyFolderResponseMessage : WrappedResponseMessage
	{
	}

	/// <summary>
	/// The only public type here, so callers outside the assembly can catch it while the request
	/// and response types stay internal.
	/// </summary>
	[Serializable]
	public sealed class WrappedExchangeOperationException : Exception
	{
		public WrappedExchangeOperationException(string message) : base(message)
		{
		}

		public WrappedExchangeOperationException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Deserialization constructor for the serializable exception; it can be private because
		/// the class is sealed.
		/// </summary>
		private WrappedExchangeOperationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// Pairs the field at FieldUri with a bitmask that WrappedExcludesValue holds as text, not as a
	/// number.
	/// </summary>
	internal sealed class WrappedExcludes : IWrappedSearchExpression
	{
		public WrappedBaseField FieldUri { get; set; }

		public WrappedExcludesValue Bitmask { get; set; }

	}

	internal sealed class WrappedExcludesValue
	{
		public string Value { get; set; }

	}

	internal sealed class WrappedExtendedProperty
	{
		public WrappedPathToExtendedField ExtendedFieldUri { get; set; }

		public object Value { get; set; }

	}

	internal sealed class WrappedFieldOrder
	{
		public WrappedBaseField Item { get; set; }

		public WrappedSortDirection Order { get; set; }

	}

	/// <summary>
	/// Item is typed object, so nothing here limits what it holds and readers must test its runtime
	/// type.
	/// </summary>
	internal class WrappedFieldUriOrConstant
	{
		public object Item { get; set; }

	}

	internal sealed class WrappedFindFolderParent
	{
		public System.Collections.Generic.IEnumerable<WrappedFolder> Items { get; set; }

		public int TotalItems { get; set; }

		public bool AreMoreItemsAvailable { get; set; }

	}

	internal sealed class WrappedFindFolderResponseMessage : WrappedResponseMessage
	{
		public WrappedFindFolderParent RootFolder { get; set; }
	}

	internal sealed class WrappedFindItemParent
	{
		/// <summary>
		/// Returns only conversation item ids as strings, not whole items.
		/// </summary>
		public System.Collections.Generic.IEnumerable<string> ConversationItemIds { get; set; }

		public int TotalItemsFound { get; set; }

		public bool AreMoreItemsAvailable { get; set; }
	}

	internal class WrappedFindItemResponseMessage : WrappedResponseMessage
	{
		public WrappedFindItemParent RootFolder { get; set; }
	}

	internal class WrappedFolder
	{
		public WrappedFolderId FolderId { get; set; }

		public System.Collections.Generic.IEnumerable<WrappedExtendedProperty> ExtendedProperties { get; set; }

		public string DisplayName { get; set; }

		public string FolderClass { get; set; }
	}

	internal sealed class WrappedFolderId : IWrappedFolderId
	{
		public string Id { get; set; }

		public string ChangeKey { get; set; }

	}

	internal sealed class WrappedFolderResponseShape
	{
		public WrappedDefaultShapeNames BaseShape { get; set; }

		public System.Collections.Generic.IEnumerable<WrappedBaseField> AdditionalProperties { get; set; }

	}

	internal sealed class WrappedGetImItemListResponseMessage : WrappedResponseMessage
	{
		public System.Collections.Generic.IEnumerable<WrappedPersona> Personas { get; set; }
	}

	/// <summary>
	/// Id and ImAddress are get-only and set once here after the AssertionHelper checks, unlike the
	/// settable properties of most types here.
	/// </summary>
	internal sealed class WrappedImItem
	{
		public WrappedImItem(WrappedSourceId id, string instantMessagingAddress)
		{
			AssertionHelper.NotNull(id, nameof(id));
			AssertionHelper.NotNullOrEmpty(instantMessagingAddress, nameof(instantMessagingAddress));

			Id = id;
			ImAddress = instantMessagingAddress;
		}

		public WrappedSourceId Id { get; }

		public string ImAddress { get; }
	}

	/// <summary>
	/// Offset and MaxEntriesReturned are plain ints with no range checks here, so any value,
	/// negative included, passes through unchanged.
	/// </summary>
	internal sealed class WrappedIndexedPageView
	{
		public WrappedIndexBasePoint BasePoint { get; set; }

		public int MaxEntriesReturned { get; set; }

		public int Offset { get; set; }

	}

	internal sealed class WrappedIsEqualTo : IWrappedSearchExpression
	{
		public WrappedFieldUriOrConstant FieldUriOrConstant { get; set; }

		public WrappedBaseField Item { get; set; }

	}

	internal sealed class WrappedIsGreaterThanOrEqualTo : IWrappedSearchExpression
	{
		public WrappedFieldUriOrConstant FieldUriOrConstant { get; set; }

		public WrappedBaseField Item { get; set; }

	}

	internal sealed class WrappedItemId : WrappedBaseItemId
	{
		public string Id { get; set; }
	}

	/// <summary>
	/// Same Items shape as WrappedItemsResponseMessage&lt;TItem&gt;, but sealed, while that one can
	/// be subclassed.
	/// </summary>
	internal sealed class WrappedItemInfoResponseMessage<TItem> : WrappedResponseMessage
	{
		public System.Collections.Generic.IEnumerable<TItem> Items { get; set; }
	}

	internal sealed class WrappedItemResponseShape
	{
		public WrappedDefaultShapeNames BaseShape { get; set; }

		public WrappedBodyTypeResponseType BodyType { get; set; }

		/// <summary>
		/// BodyType is an enum and always holds some value, so this separate flag records whether
		/// it was chosen; assigning BodyType does not change the flag.
		/// </summary>
		public bool BodyTypeSpecified { get; set; }

		public System.Collections.Generic.IEnumerable<WrappedBaseField> AdditionalProperties { get; set; }

	}

	internal class WrappedItemsResponseMessage<TItem> : WrappedResponseMessage
	{
		public System.Collections.Generic.IEnumerable<TItem> Items { get; set; }
	}

	internal class WrappedMessageBody
	{
		public WrappedMessageBodyType BodyType { get; set; }

		public string Content { get; set; }

	}

	internal sealed class WrappedMessageItem
	{
		public string ItemClass { get; set; }

		public System.Collections.Generic.IEnumerable<WrappedExtendedProperty> ExtendedProperties { get; set; }

		public WrappedEmailAddress From { get; set; }

		public WrappedMessageBody Body { get; set; }

		public string Subject { get; set; }

		public System.Collections.Generic.IEnumerable<WrappedEmailAddress> To { get; set; }

		public WrappedItemId ItemId { get; set; }

		public bool IsRead { get; set; }
	}

	internal sealed class WrappedOrExpression : IWrappedSearchExpression
	{
		public System.Collections.Generic.IEnumerable<IWrappedSearchExpression> Items { get; set; }

	}

	internal sealed class WrappedPathToExtendedField : WrappedBaseField
	{
		/// <summary>
		/// Independent of DistinguishedPropertySetId: assigning the set id leaves this false until
		/// it is set too, as every name-based path in ConversationItemProperties does.
		/// </summary>
		public bool DistinguishedPropertySetIdSpecified { get; set; }

		public WrappedDistinguishedPropertySet DistinguishedPropertySetId { get; set; }

		public string PropertyName { get; set; }

		public WrappedPropertyType PropertyType { get; set; }

		/// <summary>
		/// Kept as text and not parsed here, so whatever tag string a path gives is stored exactly
		/// as written.
		/// </summary>
		public string PropertyTag { get; set; }

	}

	internal sealed class WrappedPathToUnindexedField : WrappedBaseField
	{
		public WrappedUnindexedFieldUri FieldUri { get; set; }

	}

	internal sealed class WrappedPersona
	{
		public System.Collections.Generic.IEnumerable<WrappedAttribution> Attributions { get; set; }

		public string ImAddress { get; set; }

	}

	internal sealed class WrappedRemoveContactFromListResponseMessage : WrappedResponseMessage
	{
	}

	/// <summary>
	/// Every response message type here derives from this class, so result checks on class, code
	/// and text can be written once against it.
	/// </summary>
	internal class WrappedResponseMessage
	{
		public WrappedResponseClassType ResponseClass { get; set; }

		public WrappedResponseCode ResponseCode { get; set; }

		public string MessageText { get; set; }

		public string MessageXml { get; set; }
	}

	internal sealed class WrappedRestriction
	{
		public IWrappedSearchExpression Item { get; set; }

	}

	/// <summary>
	/// Adds SearchParameters to the folder id, display name, class and extended properties
	/// inherited from WrappedFolder.
	/// </summary>
	internal sealed class WrappedSearchFolder : WrappedFolder
	{
		public WrappedSearchParameters SearchParameters { get; set; }
	}

	internal sealed class WrappedSearchParameters
	{
		public WrappedRestriction Restriction { get; set; }

		public IWrappedFolderId FolderId { get; set; }

		public WrappedSearchFolderTraversal SearchFolderTraversal { get; set; }
	}
}
// ReSharper restore SignatureNullabilityViolated
