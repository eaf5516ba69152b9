using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Wcf;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Globalization;

namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
	/// <summary>
	/// A class that handles converting between the application types and the Exchange Services types.
	/// </summary>
	internal sealed class ExchangeServicesTypeConverter : IExchangeServicesTypeConverter
	{
		/// <summary>
		/// The display name for the Exchange root level conversations folder that we want to search in. This differs in
		/// different languages.
		/// </summary>
		private const string ConversationHistoryFolderDisplayName = "Conversation History";

		/// <summary>
		/// The folder class for the Exchange root level conversations folder that we want to search in. This is the same
		/// in all languages supported.
		/// </summary>
		private const string ConversationHistoryFolderClass = "IPF.Note.Microsoft.Conversation";

		/// <summary>
		/// The item class for UCMA-created conversation items in Exchange. This is the same in all languages supported.
		/// </summary>
		private const string ConversationHistoryItemClass = "IPM.Note.Microsoft.Conversation";

		/// <summary>
		/// The display name for the folder containing saved copies of conversations for missed Lync invitations. This
		/// differs in different languages.
		/// </summary>
		private const string MissedConversationsFolderDisplayName = "Missed Conversations";

		/// <summary>
		/// The item class for item content that contains the missed conversation messages. This is the same in all
		/// languages supported.
		/// </summary>
		private const string MissedConversationsItemClass = "IPM.Note.Microsoft.Missed";

		/// <summary>
		/// The value for a message flags value that represents a read item.
		/// </summary>
		private const string MessageFlagsReadValue = "1";

		/// <summary>
		/// The bit value for the pre-defined modalities value that represents an item that relates to a point-to-point
		/// instant message conversation.
		/// </summary>
		private const string ModalitiesPeerToPeerInstantMessageValue = "1";

		/// <summary>
		/// The value for the lync-specific bitmask for a multiparty bit flag in the modalities field for an item.
		/// Important notes for multiparty items:
		///
		/// The extended modalities field on the item will combine the point-to-point value of 0x1 with this multiparty
		/// bitmask value of 0x8. The search expression for filtering out multiparty items must be on extended
		/// modalities field rather than the standard modalities field because EWS does not combine standard modalities and
		/// extended modalities when checking the bitmask and will see a value of 0x0 in the standard field.
		/// </summary>
		private const string MultipartyBitmaskValue = "8";

		/// <summary>
		/// The combined value for the modality for item a multiparty instant message conversation.
		/// </summary>
		private const string ModalitiesMultipartyMessageValue = "9";

		/// <summary>
		/// The display name for the Skype For Business attribution that we want from a persona. This differs in
		/// different languages.
		/// </summary>
		private const string SkypeForBusinessAttributionDisplayName = "skype";

		/// <summary>
		/// The display name for the Lync attribution that we want from a persona. This differs in different languages.
		/// </summary>
		private const string LyncAttributionDisplayName = "lync";

		/// <summary>
		/// Converts conversation items to wrapped item objects that can then be passed to the PSDS endpoint.
		/// </summary>
		/// <param name="conversationItem">The conversation item.</param>
		/// <returns>The wrapped message item.</returns>
		public WrappedMessageItem GetWrappedMessageItem(AbstractConversationItem conversationItem)
		{
			AssertionHelper.NotNull(conversationItem, "conversationItem");

			WrappedMessageItem messageItem = WrapMessageItem(conversationItem);

			// The checks run after wrapping, so the item class and read state override what
			// WrapMessageItem set. Any other subclass keeps the wrapped values with no item class
			// set.
			if (conversationItem is ConversationHistoryItem)
			{
				// The item should be marked as read if we've already saved it once.
				messageItem.ItemClass = ConversationHistoryItemClass;
				messageItem.IsRead = true;
			}
			else if (conversationItem is MissedConversationItem)
			{
				// Missed items are left unread and given the missed class, which is the prefix the
				// missed conversations search folder matches on.
				messageItem.ItemClass = MissedConversationsItemClass;
				messageItem.IsRead = false;
			}

			return messageItem;
		}

		/// <summary>
		/// Checks whether the provided wrapped item is an instant message, by looking at the modalities property in the extended
		/// properties.
		/// </summary>
		/// <param name="messageItem">The message item whose modalities value to check.</param>
		/// <returns>True if the message item is an instant message or false otherwise.</returns>
		public bool GetIsInstantMessageItem(WrappedMessageItem messageItem)
		{
			AssertionHelper.NotNull(messageItem, "messageItem");

			WrappedExtendedProperty property =
				messageItem.ExtendedProperties.FirstOrDefault(
					ep => string.Equals(ep.ExtendedFieldUri.PropertyName, ConversationItemProperties.ModalitiesExtendedFieldPath.PropertyName, StringComparison.Ordinal));

			// A missing modalities property is treated as an error rather than as "not an instant
			// message", so callers must request ModalitiesExtendedFieldPath in the response shape.
			if (property == null)
			{
				throw new ArgumentException(
					"Cannot determine whether the given item with ID '" + messageItem.ItemId.Id + "' is an instant message item as no modalities field was contained in the response.");
			}

			// Convert.ToInt32 throws if the value is not numeric. A null value becomes 0, which
			// returns false.
			int modalitiesValue = Convert.ToInt32(property.Value);

			// Tests only the point-to-point bit, so a multiparty item stored with the combined
			// value 9 (binary 1001) also counts as an instant message: 9 & 1 = 1. A value of 8
			// alone would give 0 and return false.
			bool isPeerToPeerBitSet = (modalitiesValue & Convert.ToInt32(ModalitiesPeerToPeerInstantMessageValue)) == Convert.ToInt32(ModalitiesPeerToPeerInstantMessageValue);

			return isPeerToPeerBitSet;
		}

		/// <summary>
		/// Converts a contact to a wrapped add new IM contact to group object that can then be passed to the PSDS
		/// endpoint.
		/// </summary>
		/// <param name="contactId">The contact ID.</param>
		/// <param name="displayName">The contact's display name.</param>
		/// <returns>The wrapped add new IM contact to group object.</returns>
		public WrappedAddNewImContactToGroup GetWrappedAddContactToGroup(string contactId, string displayName)
		{
			// Only the ID is required. The display name may be null or empty.
			AssertionHelper.NotNullOrEmpty(contactId, "contactId");

			WrappedAddNewImContactToGroup wrappedAddNewImContact = new WrappedAddNewImContactToGroup
			{
				DisplayName = displayName,
				ImAddress = contactId
			};

			return wrappedAddNewImContact;
		}

		/// <summary>
		/// Converts an existing wrapped message item to a conversation item object. This should be used when retrieving a
		/// previously saved conversation and converting it back to the model we use for creating new conversations.
		/// </summary>
		/// <param name="item">The item to convert.</param>
		/// <returns>The conversation item.</returns>
		public ConversationHistoryItem GetConversationItem(WrappedMessageItem item)
		{
			AssertionHelper.NotNull(item, "item");

			// The index is matched by property tag, while the XML is matched by property name.
			// Each lookup must use the same kind of key as the field path that wrote the value, or
			// it will find nothing.
			string conversationIndex =
				item.ExtendedProperties.FirstOrDefault(p => string.Equals(p.ExtendedFieldUri.PropertyTag, ConversationItemProperties.ConversationIndexExtendedFieldPath.PropertyTag, StringComparison.Ordinal))?.Value as string;

			string conversationXml =
				item.ExtendedProperties.FirstOrDefault(p => string.Equals(p.ExtendedFieldUri.PropertyName, ConversationItemProperties.ConversationXmlExtendedFieldPath.PropertyName, StringComparison.Ordinal))?.Value as string;

			// Both values are needed to rebuild the item. If either is absent or is not a string,
			// the call throws rather than returning a partial item.
			if ((conversationIndex == null) || (conversationXml == null))
			{
				throw new ArgumentException("Failed to get the conversation item with ID '" + item.ItemId.Id + "' as no conversation index or conversation XML was contained in the response.");
			}

			// The index is stored as Base64 by GetCommonExtendedProperties, so this reverses that
			// encoding. Text that is not valid Base64 throws FormatException.
			byte[] conversationIndexBytes = Convert.FromBase64String(conversationIndex);

			return new ConversationHistoryItem(item.ItemId.Id, conversationIndexBytes, conversationXml);
		}

		/// <summary>
		/// Converts an item ID to the wrapped item ID.
		/// </summary>
		/// <param name="itemId">The item ID.</param>
		/// <returns>The wrapped item ID.</returns>
		public WrappedItemId GetWrappedItemId(string itemId)
		{
			AssertionHelper.NotNullOrEmpty(itemId, "itemId");

			return new WrappedItemId { Id = itemId };
		}

		/// <summary>
		/// Gets a response shape for item information that includes both the ID-only options and CaldaVex-specific
		/// conversation tracking fields to ensure that we only get conversation related item information back.
		/// </summary>
		/// <returns>The wrapped item response shape.</returns>
		public WrappedItemResponseShape GetConversationItemResponseShape()
		{
			// These three fields are the ones the later steps read: GetConversationItem uses the
			// XML and the index, and GetIsInstantMessageItem uses the modalities.
			List<WrappedBaseField> additionalResponseFields = new List<WrappedBaseField>
			{
				ConversationItemProperties.ConversationXmlExtendedFieldPath,
				ConversationItemProperties.ConversationIndexExtendedFieldPath,
				ConversationItemProperties.ModalitiesExtendedFieldPath
			};

			return new WrappedItemResponseShape
			{
				BaseShape = WrappedDefaultShapeNames.IdOnly,
				AdditionalProperties = additionalResponseFields
			};
		}

		/// <summary>
		/// Gets a response shape that only returns the default ID-only fields.
		/// </summary>
		/// <returns>The wrapped item response shape.</returns>
		public WrappedItemResponseShape GetIdOnlyConversationItemResponseShape()
		{
			// An empty sequence rather than null is passed, so the shape carries no extra
			// properties.
			return new WrappedItemResponseShape
			{
				BaseShape = WrappedDefaultShapeNames.IdOnly,
				AdditionalProperties = Enumerable.Empty<WrappedBaseField>()
			};
		}

		/// <summary>
		/// Gets the descending order for temporal date received property paths.
		/// </summary>
		/// <returns>The descending order temporal date field orderings.</returns>
		public IEnumerable<WrappedFieldOrder> GetDescendingDateOrdering()
		{
			// Newest items come first, so paging from the beginning starts with the most recent
			// conversations.
			return new WrappedFieldOrder
			{
				Item = new WrappedPathToUnindexedField
				{
					FieldUri = WrappedUnindexedFieldUri.DateTimeReceived
				},
				Order = WrappedSortDirection.Descending
			}.ToEnumerable();
		}

		/// <summary>
		/// Gets a wrapped indexed page view at the beginning of the result set with a given page size and offset index.
		/// </summary>
		/// <param name="pageSize">The number of results to be returned per page.</param>
		/// <param name="offset">The index from the beginning of the result set to start the retrieval of items.</param>
		/// <returns>The wrapped indexed page view object.</returns>
		public WrappedIndexedPageView GetWrappedIndexedPageView(int pageSize, int offset)
		{
			// The offset counts from the start of the result set. For example, a page size of 50
			// with an offset of 100 returns items 101 to 150 of the sorted results.
			return new WrappedIndexedPageView
			{
				BasePoint = WrappedIndexBasePoint.Beginning,
				MaxEntriesReturned = pageSize,
				Offset = offset
			};
		}

		/// <summary>
		/// Converts a remote user ID to a wrapped search expression for use with findItem operations.
		/// </summary>
		/// <param name="userId">The remote user ID to search on.</param>
		/// <returns>The wrapped search expression.</returns>
		public IWrappedSearchExpression GetWrappedSearchExpressionForRemoteUserId(string userId)
		{
			// An empty ID is allowed here, unlike the item ID, and is matched against the stored
			// value literally.
			AssertionHelper.NotNull(userId, "userId");

			// The same constant object is shared by both equality checks below. Changing it for
			// one check changes it for the other.
			WrappedFieldUriOrConstant constantUserIdField = new WrappedFieldUriOrConstant
			{
				Item = new WrappedConstantValue
				{
					Value = userId
				}
			};

			WrappedIsEqualTo remoteUserPropertyCheck = new WrappedIsEqualTo
			{
				FieldUriOrConstant = constantUserIdField,
				Item = ConversationItemProperties.RemotePartyExtendedFieldPath
			};

			WrappedIsEqualTo historyInfoPropertyCheck = new WrappedIsEqualTo
			{
				FieldUriOrConstant = constantUserIdField,
				Item = ConversationItemProperties.HistoryInfoExtendedFieldPath
			};

			// Either property may hold the user ID. Both are written with the same comma-joined
			// list, so an exact match succeeds only when the stored list is exactly this one ID.
			WrappedOrExpression orChildExpression = new WrappedOrExpression
			{
				Items = new[] { remoteUserPropertyCheck, historyInfoPropertyCheck }.CreateEnumerable()
			};

			// Excludes keeps only items where none of the bits in mask 8 are set on the extended
			// modalities field. Private items stored as 1 pass (1 & 8 = 0), and multiparty items
			// stored as 9 are dropped (9 & 8 = 8). The check must stay on the extended field,
			// because the standard field reads as 0 to the server's bitmask test.
			WrappedExcludes multipartyExcludesBitmask = new WrappedExcludes
			{
				FieldUri = ConversationItemProperties.ModalitiesExtendedFieldPath,
				Bitmask = new WrappedExcludesValue {  Value = MultipartyBitmaskValue  }
			};

			WrappedAnd andChildExpression = new WrappedAnd
			{
				Items = new IWrappedSearchExpression[] { orChildExpression, multipartyExcludesBitmask }.CreateEnumerable()
			};

			return andChildExpression;
		}

		/// <summary>
		/// Given a message item wrapper return inner message item, or null.
		/// </summary>
		/// <param name="wrappedMessageItem">The wrapped message item.</param>
		/// <returns>The item ID.</returns>
		public string GetItemId(WrappedMessageItem wrappedMessageItem)
		{
			// The result is null when the wrapper, its ID or the inner ID is null.
			return wrappedMessageItem?.ItemId?.Id;
		}

		/// <summary>
		/// Converts a result of find item response into find result object that contains all details needed from the response.
		/// </summary>
		/// <param name="wrappedFindItemResponseMessage">The result of find item request.</param>
		/// <returns>The find result.</returns>
		public FindConversationItemsResult GetFindConversationItemResult(WrappedFindItemResponseMessage wrappedFindItemResponseMessage)
		{
			AssertionHelper.NotNull(wrappedFindItemResponseMessage, "wrappedFindItemResponseMessage");
			// RootFolder is read without a null check. A response without a root folder throws a
			// NullReferenceException.
			return new FindConversationItemsResult(wrappedFindItemResponseMessage.RootFolder.TotalItemsFound,
				wrappedFindItemResponseMessage.RootFolder.ConversationItemIds, wrappedFindItemResponseMessage.RootFolder.AreMoreItemsAvailable);
		}

		/// <summary>
		/// Gets the folder used for storing conversation history payloads.
		/// </summary>
		/// <returns>The wrapped folder.</returns>
		public WrappedFolder GetWrappedConversationHistoryFolder()
		{
			return new WrappedFolder
			{
				DisplayName = ConversationHistoryFolderDisplayName,
				FolderClass = ConversationHistoryFolderClass
			};
		}

		/// <summary>
		/// Gets the distinguished folder ID for the root level message folder.
		/// </summary>
		/// <returns>The wrapped distinguished folder ID.</returns>
		public WrappedDistinguishedFolderId GetRootDistinguishedFolderId()
		{
			return new WrappedDistinguishedFolderId
			{
				Name = WrappedDistinguishedFolderIdName.MessageFolderRoot
			};
		}

		/// <summary>
		/// Gets a response shape for folder information that includes both the ID-only options and CaldaVex-specific fields
		/// that will allow us to identify a specific folder.
		/// </summary>
		/// <returns>The wrapped item response shape.</returns>
		public WrappedFolderResponseShape GetFolderResponseShape()
		{
			return new WrappedFolderResponseShape
			{
				BaseShape = WrappedDefaultShapeNames.IdOnly,
				AdditionalProperties = new[]
				{
					new WrappedPathToUnindexedField
					{
						FieldUri = WrappedUnindexedFieldUri.FolderDisplayName
					},
					new WrappedPathToUnindexedField
					{
						FieldUri = WrappedUnindexedFieldUri.FolderClass
					}
				}.CreateEnumerable()
			};
		}

		/// <summary>
		/// Gets a wrapped search expression that will be able to check that a folder has a suitable folder class and
		/// display name for a CaldaVex conversations folder to be returned by the findFolder operation.
		/// </summary>
		/// <returns>The wrapped search expression.</returns>
		public WrappedRestriction GetWrappedConversationHistoryFolderRestriction()
		{
			WrappedIsEqualTo folderNamePropertyEqualToCheck = new WrappedIsEqualTo
			{
				FieldUriOrConstant = new WrappedFieldUriOrConstant
				{
					Item = new WrappedConstantValue
					{
						Value = ConversationHistoryFolderDisplayName
					}
				},
				Item = new WrappedPathToUnindexedField
				{
					FieldUri = WrappedUnindexedFieldUri.FolderDisplayName
				}
			};

			WrappedIsEqualTo folderClassPropertyEqualToCheck = new WrappedIsEqualTo
			{
				FieldUriOrConstant = new WrappedFieldUriOrConstant
				{
					Item = new WrappedConstantValue
					{
						Value = ConversationHistoryFolderClass
					}
				},
				Item = new WrappedPathToUnindexedField
				{
					FieldUri = WrappedUnindexedFieldUri.FolderClass
				}
			};

			// OR lets either a localized display name match or a class match select the folder.
			// The find response is then narrowed by class first in
			// GetConversationHistoryFolderIdFromFindResponse.
			WrappedOrExpression conversationHistoryFolderRestriction = new WrappedOrExpression
			{
				Items = new[] { folderNamePropertyEqualToCheck, folderClassPropertyEqualToCheck }.CreateEnumerable()
			};

			return new WrappedRestriction
			{
				Item = conversationHistoryFolderRestriction
			};
		}

		/// <summary>
		/// Gets the root folder ID for the response from a find folder operation by finding the first folder within the
		/// wrapped find folder response that has the correct folder class.
		/// </summary>
		/// <param name="findQueryResponse">The find folder response that should contain the conversation history folder.
		/// </param>
		/// <returns>The wrapped folder ID.</returns>
		public WrappedFolderId GetConversationHistoryFolderIdFromFindResponse(WrappedFindFolderResponseMessage findQueryResponse)
		{
			AssertionHelper.NotNull(findQueryResponse, "findQueryResponse");

			// Find the conversation history folders using the folder class as this is accessible in every culture.
			List<WrappedFolder> matchingFolders = findQueryResponse.RootFolder?.Items?.Where(folder => string.Equals(folder.FolderClass, ConversationHistoryFolderClass, StringComparison.Ordinal)).ToList();
			// The folder class is tried before the display name because the class is the same in
			// every language, while the display name is not.
			if ((matchingFolders != null) && matchingFolders.Any())
			{
				// Return the first discovered conversation history folder.
				return matchingFolders.First().FolderId;
			}

			// Check folders matching the display name in the responses in case we haven't created a hidden folder yet.
			IEnumerable<WrappedFolder> folderIdsMatchingRootName =
				findQueryResponse.RootFolder?.Items?.Where(
					folder => string.Equals(folder.DisplayName, ConversationHistoryFolderDisplayName, StringComparison.Ordinal));

			// The result is null when no folder matches, so callers must handle a missing folder.
			return folderIdsMatchingRootName?.FirstOrDefault()?.FolderId;
		}

		/// <summary>
		/// Gets the folder ID for the response from a find folder operation by finding the first folder within the wrapped
		/// find folder response that has the correct display name.
		/// </summary>
		/// <param name="findFolderResponseMessage">The find folder response that should contain the missed conversation
		/// folder.</param>
		/// <returns>The wrapped folder ID.</returns>
		public WrappedFolderId GetMissedConversationsFolderIdFromFindResponse(WrappedFindFolderResponseMessage findFolderResponseMessage)
		{
			AssertionHelper.NotNull(findFolderResponseMessage, "findFolderResponseMessage");

			IEnumerable<WrappedFolder> folderIdsMatchingRootName =
				findFolderResponseMessage.RootFolder?.Items?.Where(
					folder => string.Equals(folder.DisplayName, MissedConversationsFolderDisplayName, StringComparison.Ordinal));

			// The missed folder is found by its display name only, because the search folder has
			// no class set. The result is null when no folder matches.
			return folderIdsMatchingRootName?.FirstOrDefault()?.FolderId;
		}

		/// <summary>
		/// Gets a wrapped search expression that will be able to check that a folder has the correct display name for the
		/// missed conversation folder.
		/// </summary>
		/// <returns>The wrapped search expression.</returns>
		public WrappedRestriction GetWrappedMissedConversationsFolderRestriction()
		{
			WrappedIsEqualTo folderNamePropertyEqualToCheck = new WrappedIsEqualTo
			{
				FieldUriOrConstant = new WrappedFieldUriOrConstant
				{
					Item = new WrappedConstantValue
					{
						Value = MissedConversationsFolderDisplayName
					}
				},
				Item = new WrappedPathToUnindexedField
				{
					FieldUri = WrappedUnindexedFieldUri.FolderDisplayName
				}
			};

			return new WrappedRestriction { Item = folderNamePropertyEqualToCheck };
		}

		/// <summary>
		/// Gets the search folders distinguished folder ID that can be used to get the missed conversation folder.
		/// </summary>
		/// <returns>The distinguished folder ID.</returns>
		public WrappedDistinguishedFolderId GetSearchFoldersRootDistinguishedFolderId()
		{
			return new WrappedDistinguishedFolderId
			{
				Name = WrappedDistinguishedFolderIdName.SearchFolders
			};
		}

		/// <summary>
		/// Gets a wrapped folder that represents the search folder aggregating missed conversations from the root inbox
		/// folder.
		/// </summary>
		/// <returns>The wrapped folder.</returns>
		public WrappedFolder GetWrappedMissedConversationsFolder()
		{
			// Prefixed, case-insensitive matching on the item class picks up the missed class and
			// any class that begins with it. A deep traversal searches every folder beneath the
			// inbox.
			WrappedContainsExpression containsExpression = new WrappedContainsExpression
			{
				FieldUriOrConstant = new WrappedFieldUriOrConstant
				{
					Item = new WrappedPathToUnindexedField
					{
						FieldUri = WrappedUnindexedFieldUri.ItemClass
					}
				},
				ConstantValue = new WrappedConstantValue { Value = MissedConversationsItemClass },
				ContainmentMode = WrappedContainmentMode.Prefixed,
				ContainmentComparison = WrappedContainmentComparison.IgnoreCase
			};

			return new WrappedSearchFolder
			{
				DisplayName = MissedConversationsFolderDisplayName,
				SearchParameters = new WrappedSearchParameters
				{
					Restriction = new WrappedRestriction
					{
						Item = containsExpression
					},
					FolderId = new WrappedDistinguishedFolderId { Name = WrappedDistinguishedFolderIdName.Inbox },
					SearchFolderTraversal = WrappedSearchFolderTraversal.Deep
				}
			};
		}

		/// <summary>
		/// Gets the Inbox folders distinguished folder ID.
		/// </summary>
		/// <returns>The distinguished folder ID.</returns>
		public WrappedDistinguishedFolderId GetInboxFoldersDistinguishedFolderId()
		{
			return new WrappedDistinguishedFolderId
			{
				Name = WrappedDistinguishedFolderIdName.Inbox
			};
		}

		/// <summary>
		/// Converts an EWS response code to an ExchangeRequestFailureReason.
		/// </summary>
		/// <param name="wrappedResponseCode">The response code to resolve.</param>
		/// <returns>The corresponding failure reason.</returns>
		public ExchangeRequestFailureReason ConvertResponseCodeToFailureReason(WrappedResponseCode wrappedResponseCode)
		{
			// Every listed code maps to one category. Any code not listed, including success
			// codes, throws rather than falling back to a default.
			switch (wrappedResponseCode)
			{
				case WrappedResponseCode.AccessDenied:
				case WrappedResponseCode.AccountDisabled:
				case WrappedResponseCode.CreateItemAccessDenied:
				case WrappedResponseCode.CreateSubfolderAccessDenied:
				case WrappedResponseCode.ImpersonateUserDenied:
				case WrappedResponseCode.ImpersonationDenied:
				case WrappedResponseCode.ImpersonationFailed:
				case WrappedResponseCode.InvalidAccessLevel:
				case WrappedResponseCode.InvalidLogonType:
				case WrappedResponseCode.InvalidMailbox:
				case WrappedResponseCode.MailboxConfigurationError:
				case WrappedResponseCode.MailboxLogonFailed:
				case WrappedResponseCode.NameResolutionMultipleResults:
				case WrappedResponseCode.NameResolutionNoMailbox:
				case WrappedResponseCode.NameResolutionNoResults:
				case WrappedResponseCode.NonExistentMailbox:
				case WrappedResponseCode.PermissionNotAllowedByPolicy:
					return ExchangeRequestFailureReason.Credentials;

				case WrappedResponseCode.IndividualMailboxLimitReached:
				case WrappedResponseCode.QuotaExceeded:
					return ExchangeRequestFailureReason.Infrastructure;

				case WrappedResponseCode.MailboxMoveInProgress:
				case WrappedResponseCode.MailboxStoreUnavailable:
				case WrappedResponseCode.ServerBusy:
				case WrappedResponseCode.TimeoutExpired:
				case WrappedResponseCode.MailboxFailover:
					return ExchangeRequestFailureReason.Infrastructure;

				case WrappedResponseCode.CrossSiteRequest:
				case WrappedResponseCode.ExpiredSubscription:
				case WrappedResponseCode.IncorrectSchemaVersion:
				case WrappedResponseCode.InvalidServerVersion:
				case WrappedResponseCode.InvalidSmtpAddress:
				case WrappedResponseCode.WrongServerVersion:
				case WrappedResponseCode.InvalidLicense:
					return ExchangeRequestFailureReason.Infrastructure;

				case WrappedResponseCode.AdUnavailable:
				case WrappedResponseCode.BatchProcessingStopped:
				case WrappedResponseCode.ClientDisconnected:
				case WrappedResponseCode.ConnectionFailed:
				case WrappedResponseCode.CorruptData:
				case WrappedResponseCode.ExceededConnectionCount:
				case WrappedResponseCode.FolderCorrupt:
				case WrappedResponseCode.FolderPropertyRequestFailed:
				case WrappedResponseCode.FolderSaveError:
				case WrappedResponseCode.FolderSaveFailed:
				case WrappedResponseCode.FolderSavePropertyError:
				case WrappedResponseCode.InsufficientResources:
				case WrappedResponseCode.InternalServerError:
				case WrappedResponseCode.InternalServerTransientError:
				case WrappedResponseCode.InvalidOperation:
				case WrappedResponseCode.IrresolvableConflict:
				case WrappedResponseCode.ItemCorrupt:
				case WrappedResponseCode.NotEnoughMemory:
				case WrappedResponseCode.TooManyObjectsOpened:
				case WrappedResponseCode.WebRequestInInvalidState:
				case WrappedResponseCode.Win32InteropError:
				case WrappedResponseCode.Unknown:
					return ExchangeRequestFailureReason.Infrastructure;

				case WrappedResponseCode.CannotUseFolderIdForItemId:
				case WrappedResponseCode.CannotUseItemIdForFolderId:
				case WrappedResponseCode.ChangeKeyRequired:
				case WrappedResponseCode.ChangeKeyRequiredForWriteOperations:
				case WrappedResponseCode.InvalidArgument:
				case WrappedResponseCode.InvalidAuthorizationContext:
				case WrappedResponseCode.InvalidChangeKey:
				case WrappedResponseCode.InvalidClientSecurityContext:
				case WrappedResponseCode.InvalidExcludesRestriction:
				case WrappedResponseCode.InvalidExpressionTypeForSubFilter:
				case WrappedResponseCode.InvalidExtendedProperty:
				case WrappedResponseCode.InvalidExtendedPropertyValue:
				case WrappedResponseCode.InvalidFolderId:
				case WrappedResponseCode.InvalidFolderTypeForOperation:
				case WrappedResponseCode.InvalidFractionalPagingParameters:
				case WrappedResponseCode.InvalidId:
				case WrappedResponseCode.InvalidIdEmpty:
				case WrappedResponseCode.InvalidIdMalformed:
				case WrappedResponseCode.InvalidIdXml:
				case WrappedResponseCode.InvalidIndexedPagingParameters:
				case WrappedResponseCode.InvalidItemForOperationCreateItem:
				case WrappedResponseCode.InvalidParentFolder:
				case WrappedResponseCode.InvalidPropertyForOperation:
				// Note: The following is an EWS response code used when an attendee to be invited doesn't exist
				case WrappedResponseCode.InvalidRecipients:
				case WrappedResponseCode.InvalidRequest:
				case WrappedResponseCode.InvalidRestriction:
				case WrappedResponseCode.InvalidSchemaVersionForMailboxVersion:
				case WrappedResponseCode.InvalidValueForProperty:
				case WrappedResponseCode.MessageDispositionRequired:
				case WrappedResponseCode.MessageSizeExceeded:
				case WrappedResponseCode.MimeContentConversionFailed:
				case WrappedResponseCode.MimeContentInvalid:
				case WrappedResponseCode.MimeContentInvalidBase64String:
				case WrappedResponseCode.MissingArgument:
				case WrappedResponseCode.MissingEmailAddress:
				case WrappedResponseCode.MissingInformationEmailAddress:
				case WrappedResponseCode.MissingInformationReferenceItemId:
				case WrappedResponseCode.MissingRecipients:
				case WrappedResponseCode.NoPropertyTagForCustomProperties:
				case WrappedResponseCode.ParentFolderIdRequired:
				case WrappedResponseCode.RequiredPropertyMissing:
				case WrappedResponseCode.RestrictionTooLong:
				case WrappedResponseCode.SchemaValidationError:
				case WrappedResponseCode.UnsupportedMapiPropertyType:
				case WrappedResponseCode.UnsupportedMimeConversion:
				case WrappedResponseCode.UnsupportedPathForQuery:
				case WrappedResponseCode.UnsupportedPropertyDefinition:
				case WrappedResponseCode.UnsupportedQueryFilter:
				case WrappedResponseCode.UnsupportedTypeForConversion:
				case WrappedResponseCode.ValueOutOfRange:
					return ExchangeRequestFailureReason.InvalidRequest;

				case WrappedResponseCode.ContentConversionFailed:
				case WrappedResponseCode.DataSizeLimitExceeded:
				case WrappedResponseCode.ExceededFindCountLimit:
				case WrappedResponseCode.RequestAborted:
				case WrappedResponseCode.RequestStreamTooBig:
				case WrappedResponseCode.ResponseSchemaValidationError:
				case WrappedResponseCode.ResultSetTooBig:
				case WrappedResponseCode.VirusDetected:
				case WrappedResponseCode.UnexpectedResponse:
					return ExchangeRequestFailureReason.RequestError;

				// Item not found, folder not found and folder exists get their own categories so
				// callers can handle each case on its own terms rather than as a general failure.
				case WrappedResponseCode.ItemNotFound:
					return ExchangeRequestFailureReason.ItemNotFound;

				case WrappedResponseCode.FolderNotFound:
				case WrappedResponseCode.ParentFolderNotFound:
					return ExchangeRequestFailureReason.FolderNotFound;

				case WrappedResponseCode.FolderExists:
					return ExchangeRequestFailureReason.FolderExists;

				default:
					throw new ArgumentException($"Could not resolve the unknown response code {wrappedResponseCode}.");
			}
		}

		/// <summary>
		/// Converts a WCF request exception to an ExchangeRequestFailureReason.
		/// </summary>
		/// <param name="wcfRequestException">The WCF request exception to resolve.</param>
		/// <returns>The corresponding failure reason.</returns>
		public ExchangeRequestFailureReason ConvertWcfExceptionToFailureReason(WcfRequestException wcfRequestException)
		{
			// Only RequestFailed looks at the inner fault. Every other WCF reason maps directly.
			switch (wcfRequestException.FailureReason)
			{
				// If the request as created was incorrect, something is wrong in our code.
				case WcfRequestFailureReason.CreatedIncorrectly:
				// This is also a temporary infrastructure event, user failover should occur.
				case WcfRequestFailureReason.HttpServerError:
				// Any IO failures should also be treated as infrastructure failures.
				case WcfRequestFailureReason.IoFailure:
				// Response stream exceeded our threshold limit, can't process these results.
				case WcfRequestFailureReason.MessageSizeExceeded:
				case WcfRequestFailureReason.Timeout:
				case WcfRequestFailureReason.UnknownStatusCode:
				// An enumeration value has been added that we're unable to handle yet.
				case WcfRequestFailureReason.UnmappedFailureReason:
					return ExchangeRequestFailureReason.Infrastructure;

				// An unauthorized HTTP response is reported the same way as the credential-related
				// EWS codes.
				case WcfRequestFailureReason.Unauthorized:
					return ExchangeRequestFailureReason.Credentials;

				case WcfRequestFailureReason.RequestFailed:
					return ConvertRequestFailedToFailureReason(wcfRequestException);

				default:
					// A failure reason that is not listed, including any added later to the enum,
					// throws here.
					throw new ArgumentException(string.Format("Could not resolve the unknown WCF request failure reason {0}.", wcfRequestException.FailureReason));
			}
		}

		/// <summary>
		/// Gets the item ID of a Skype for Business contact from a persona object if the contact has been saved in the
		/// mailbox. This is typically null unless the contact is in the mailbox contact list.
		/// </summary>
		/// <param name="persona">The persona object for a contact.</param>
		/// <returns>The item ID of the contact.</returns>
		public WrappedItemId TryGetContactItemId(WrappedPersona persona)
		{
			AssertionHelper.NotNull(persona, "persona");

			// Assume a Skype for Business contact first as these contacts can be added to the CaldaVex contact list.
			// If a Skype for Business contact hasn't been added, this will be null even if other contacts are present in
			// which case we will attempt to find a Quick Contact contact, which will typically refer to an Outlook
			// contact. This currently isn't supported but will be supported if the contact is actually a Lync contact.
			return persona.Attributions.FirstOrDefault(IsSkypeForBusinessAttribution)?.SourceId ??
				persona.Attributions.FirstOrDefault(IsQuickContactAttribution)?.SourceId;
		}

		/// <summary>
		/// Gets a wrapped search expression for where received date time is greater than or equal to the provided date
		/// and time.
		/// </summary>
		/// <param name="date">The date time to use in the comparison whereby the result that is smaller is placed on the left.</param>
		/// <returns>The wrapped search expression.</returns>
		public IWrappedSearchExpression GetWrappedSearchExpressionForReceivedSince(DateTimeOffset date)
		{
			WrappedFieldUriOrConstant converstionDateTimeAsField = new WrappedFieldUriOrConstant
			{
				Item = new WrappedConstantValue
				{
					// The format for the XML schema: http://msdn.microsoft.com/en-nz/library/ee332365.aspx
					Value = date.UtcDateTime.ToString("s", CultureInfo.InvariantCulture)
				}
			};

			// The stored received time is on the left and this constant is on the right, so the
			// match keeps items received at or after the date.
			return new WrappedIsGreaterThanOrEqualTo
			{
				FieldUriOrConstant = converstionDateTimeAsField,
				Item = new WrappedPathToUnindexedField
				{
					FieldUri = WrappedUnindexedFieldUri.DateTimeReceived
				}
			};
		}

		/// <summary>
		/// Conducts a logical AND on a set of search expressions.
		/// </summary>
		/// <param name="searchExpressions">The search expressions to join with a logical and.</param>
		/// <returns>A combined search expression.</returns>
		public IWrappedSearchExpression JoinSearchExpressions(params IWrappedSearchExpression[] searchExpressions)
		{
			// The array is passed as is, without copying or null checks. An empty array produces
			// an AND with no children.
			return new WrappedAnd
			{
				Items = searchExpressions
			};
		}

		/// <summary>
		/// Gets a wrapped restriction for a wrapped search expression.
		/// </summary>
		/// <param name="expression">The search expression to convert to a restriction.</param>
		/// <returns>The wrapped restriction object.</returns>
		public WrappedRestriction GetWrappedRestrictionForSearchExpression(IWrappedSearchExpression expression)
		{
			return new WrappedRestriction { Item = expression };
		}

		/// <summary>
		/// Checks that the specified attribution came from Skype for Business.
		/// </summary>
		/// <param name="attribution">The attribution object to check.</param>
		/// <returns>True if the attribution came from Skype for Business, false if it did not.</returns>
		private static bool IsSkypeForBusinessAttribution(WrappedAttribution attribution)
		{
			// Lowercasing with the invariant culture keeps "Lync" and "LYNC" matching the
			// lowercase constants on every machine culture. A null display name throws.
			return
				attribution.DisplayName.ToLower(CultureInfo.InvariantCulture).Contains(SkypeForBusinessAttributionDisplayName) ||
				attribution.DisplayName.ToLower(CultureInfo.InvariantCulture).Contains(LyncAttributionDisplayName);
		}

		/// <summary>
		/// Checks that the specified attribution is for a Quick Contact item.
		/// </summary>
		/// <param name="attribution">The attribution object to check.</param>
		/// <returns>True if the attribution a Quick Contact item, false if it did not.</returns>
		private static bool IsQuickContactAttribution(WrappedAttribution attribution)
		{
			return attribution.IsQuickContact;
		}

		/// <summary>
		/// Converts a request failed exception to a failure reason. This needs to be done separately as request failed
		/// categories the unknown host exception, which during registration occurs when the service isn't running yet.
		/// Other potential infrastructure and credentials exceptions are also classified as this exception.
		/// </summary>
		/// <param name="wcfRequestException">The WCF request exception to resolve.</param>
		/// <returns>The corresponding failure reason.</returns>
		private static ExchangeRequestFailureReason ConvertRequestFailedToFailureReason(WcfRequestException wcfRequestException)
		{
			FaultException faultException = wcfRequestException.InnerException as FaultException;
			// The fault code name decides the category. When the inner exception is not a
			// FaultException, the name is null and falls through to Infrastructure.
			switch (faultException?.Code.Name)
			{
				case "ErrorImpersonateUserDenied":
				case "ErrorNonExistentMailbox":
				case "ErrorInvalidSmtpAddress":
					return ExchangeRequestFailureReason.Credentials;

				case "ErrorInvalidOperation":
				case "ErrorSchemaValidation":
					return ExchangeRequestFailureReason.InvalidRequest;

				default:
					return ExchangeRequestFailureReason.Infrastructure;
			}
		}

		/// <summary>
		/// Wraps a conversation message item in the wrapped message item object.
		/// </summary>
		/// <param name="conversationItem">The conversation item to wrap.</param>
		/// <returns>A wrapped message item object that can then be passed to the PSDS endpoint.</returns>
		private static WrappedMessageItem WrapMessageItem(AbstractConversationItem conversationItem)
		{
			AssertionHelper.NotNull(conversationItem, "conversationItem");

			// Only private and multiparty types can be wrapped. Any other value throws before an
			// item class or read state is set.
			switch (conversationItem.ConversationType)
			{
				case ArchivedConversationType.Private:
					return WrapPrivateMessageItem(conversationItem);

				case ArchivedConversationType.Multiparty:
					return WrapMultipartyMessageItem(conversationItem);

				default:
					throw new ArgumentException($"Cannot wrap a conversation message item for unknown type '{conversationItem.ConversationType}'");
			}
		}

		/// <summary>
		/// Wraps a private conversation message item in the wrapped message item object.
		/// </summary>
		/// <param name="conversationItem">The conversation item to wrap.</param>
		/// <returns>A wrapped message item object that can then be passed to the PSDS endpoint.</returns>
		private static WrappedMessageItem WrapPrivateMessageItem(
			AbstractConversationItem conversationItem)
		{
			AssertionHelper.NotNull(conversationItem, "conversationItem");

			// Setup the wrapped to and from fields.
			IEnumerable<WrappedEmailAddress> toRecipients = GetToAddresses(conversationItem);
			WrappedEmailAddress fromRecipient = GetFromAddress(conversationItem);

			List<WrappedExtendedProperty> extendedProperties = new List<WrappedExtendedProperty>
			{
				new WrappedExtendedProperty
				{
					// Private items carry modality 1, and multiparty items carry 9 (1 | 8). This
					// is what lets the remote user search exclude multiparty items by bit 8.
					ExtendedFieldUri = ConversationItemProperties.ModalitiesExtendedFieldPath,
					Value = ModalitiesPeerToPeerInstantMessageValue
				}
			};
			// The type-specific properties come first, then the common ones. The list is built
			// fresh for each item.
			extendedProperties.AddRange(GetCommonExtendedProperties(conversationItem));

			return new WrappedMessageItem
			{
				From = fromRecipient,
				To = toRecipients,
				Body = new WrappedMessageBody
				{
					BodyType = WrappedMessageBodyType.Html,
					Content = conversationItem.Body
				},
				Subject = conversationItem.Subject,
				ExtendedProperties = extendedProperties
			};
		}

		/// <summary>
		/// Wraps a multiparty conversation message item in the wrapped message item object.
		/// </summary>
		/// <param name="conversationItem">The conversation item to wrap.</param>
		/// <returns>A wrapped message item object that can then be passed to the PSDS endpoint.</returns>
		private static WrappedMessageItem WrapMultipartyMessageItem(
			AbstractConversationItem conversationItem)
		{
			List<WrappedExtendedProperty> extendedProperties = new List<WrappedExtendedProperty>
			{
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.ModalitiesExtendedFieldPath,
					Value = ModalitiesMultipartyMessageValue
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.ConferenceUriExtendedFieldPath,
					// The conference URI shouldn't be null for multiparty conversations.
					Value = conversationItem.ConferenceUri
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.CustomSubjectExtendedFieldPath,
					Value = string.IsNullOrEmpty(conversationItem.Subject) ? "0" : "1"
				}
			};
			extendedProperties.AddRange(GetCommonExtendedProperties(conversationItem));

			WrappedEmailAddress fromRecipient = GetFromAddress(conversationItem);

			IEnumerable<WrappedEmailAddress> toRecipients = GetToAddresses(conversationItem);

			return new WrappedMessageItem
			{
				From = fromRecipient,
				To = toRecipients,
				Body = new WrappedMessageBody
				{
					BodyType = WrappedMessageBodyType.Html,
					Content = conversationItem.Body
				},
				Subject = conversationItem.Subject,
				ExtendedProperties = extendedProperties
			};
		}

		/// <summary>
		/// Gets a list of wrapped to recipients by converting the internal email address details to the wrapped
		/// equivalents.
		/// </summary>
		/// <param name="conversationItem">The conversation item whose to addresses to wrap.</param>
		/// <returns>The wrapped email addresses.</returns>
		private static IEnumerable<WrappedEmailAddress> GetToAddresses(
			AbstractConversationItem conversationItem)
		{
			AssertionHelper.NotNull(conversationItem, "conversationItem");

			// Selection is deferred, so the addresses are read when the result is enumerated, not
			// when this method runs. A null ToAddresses throws at that point.
			return conversationItem.ToAddresses.Select(
				address =>
					new WrappedEmailAddress
					{
						Address = address.Address,
						DisplayName = address.DisplayName
					});
		}

		/// <summary>
		/// Gets a wrapped from recipient by converting the internal email address details to the wrapped
		/// equivalent.
		/// </summary>
		/// <param name="conversationItem">The conversation item whose from address to wrap.</param>
		/// <returns>The from address.</returns>
		private static WrappedEmailAddress GetFromAddress(
			AbstractConversationItem conversationItem)
		{
			AssertionHelper.NotNull(conversationItem, "conversationItem");

			// A null FromAddress throws a NullReferenceException here.
			return new WrappedEmailAddress
			{
				Address = conversationItem.FromAddress.Address,
				DisplayName = conversationItem.FromAddress.DisplayName
			};
		}

		/// <summary>
		/// Gets a list of common extended properties that are present on any Lync archived conversation item payload.
		/// </summary>
		/// <param name="conversationItem">The conversation item whose to addresses to wrap.</param>
		/// <returns>The common wrapped properties.</returns>
		private static IEnumerable<WrappedExtendedProperty> GetCommonExtendedProperties(AbstractConversationItem conversationItem)
		{
			AssertionHelper.NotNull(conversationItem, "conversationItem");

			return new List<WrappedExtendedProperty>
			{
				new WrappedExtendedProperty
				{
					// Message flags are always written as read for both types. Only the IsRead
					// property differs between history and missed items.
					ExtendedFieldUri =
						ConversationItemProperties.MessageFlagsExtendedFieldPath,
					Value = MessageFlagsReadValue
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.ConversationXmlExtendedFieldPath,
					Value = conversationItem.ConversationXml
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.RemotePartyExtendedFieldPath,
					Value = string.Join(",", conversationItem.RemoteUserIds)
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.HistoryInfoExtendedFieldPath,
					Value = string.Join(",", conversationItem.RemoteUserIds)
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.DisplayDirectionExtendedFieldPath,
					Value = conversationItem.IsIncoming ? "Incoming" : "Outgoing"
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.DirectionExtendedFieldPath,
					Value = conversationItem.IsIncoming ? "1" : "2"
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.PreviewMessageExtendedFieldPath,
					Value = conversationItem.PreviewMessage
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.ConversationTrackingEnabledExtendedFieldPath,
					Value = "true"
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.ConversationTopicExtendedFieldPath,
					Value = conversationItem.Subject
				},
				new WrappedExtendedProperty
				{
					ExtendedFieldUri = ConversationItemProperties.ConversationIndexExtendedFieldPath,
					Value = Convert.ToBase64String(conversationItem.ConversationIndex.ToArray())
				}
			};
		}
	}
}
