using System;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Class for validation of history search options.
	/// </summary>
	internal sealed class HistorySearchOptionsValidator :
		IHistorySearchOptionsValidator
	{
		/// <summary>
		/// Asserts that the given set of options are valid for an initial-criteria search.
		/// </summary>
		/// <param name="initialCriteriaHistorySearchOptions">The options to validate.</param>
		public void AssertValid(InitialCriteriaHistorySearchOptions initialCriteriaHistorySearchOptions)
		{
			AssertionHelper.NotNull(initialCriteriaHistorySearchOptions, "initialCriteriaHistorySearchOptions");

			// Sender IDs are checked before chat IDs, so a bad sender is reported even when the
			// chat list is empty.
			AssertValid((CriteriaHistorySearchOptions) initialCriteriaHistorySearchOptions);

			// An empty chat list would search nothing, so it is rejected as an argument error.
			if (!initialCriteriaHistorySearchOptions.ChatIds.Any())
			{
				throw new ArgumentException("The given chats collection is empty.");
			}

			// Only the first non-group chat ID is reported, because the throw ends the loop.
			foreach (string invalidChatId in initialCriteriaHistorySearchOptions.ChatIds.Where(chatId => ChatIdHelper.GetChatType(chatId) != ChatType.Group))
			{
				throw new NotSupportedException("The given chat ID '" + invalidChatId + "' does not represent a searchable chat.");
			}
		}

		/// <summary>
		/// Asserts that the given set of options are valid for a paging-criteria search.
		/// </summary>
		/// <param name="pagingCriteriaHistorySearchOptions">The options to validate.</param>
		public void AssertValid(PagingCriteriaHistorySearchOptions pagingCriteriaHistorySearchOptions)
		{
			AssertionHelper.NotNull(pagingCriteriaHistorySearchOptions, "pagingCriteriaHistorySearchOptions");

			// The checks run in order: chat ID, then message ID, then sender IDs; the first
			// failure wins.
			AssertValidChatId(pagingCriteriaHistorySearchOptions.ChatId);
			AssertValidMessageId(pagingCriteriaHistorySearchOptions.MessageId);
			AssertValid((CriteriaHistorySearchOptions) pagingCriteriaHistorySearchOptions);
		}

		/// <summary>
		/// Asserts that the given set of options are valid for an initial-contiguous search.
		/// </summary>
		/// <param name="contextualHistorySearchOptions">The options to validate.</param>
		public void AssertValid(ContextualHistorySearchOptions contextualHistorySearchOptions)
		{
			AssertionHelper.NotNull(contextualHistorySearchOptions, "contextualHistorySearchOptions");

			// Contiguous searches only check the chat ID and message ID; they carry no sender list
			// to check.
			AssertValid((ContiguousHistorySearchOptions) contextualHistorySearchOptions);
		}

		/// <summary>
		/// Asserts that the given set of options are valid for a paging-contiguous search.
		/// </summary>
		/// <param name="pagingContiguousHistorySearchOptions">The options to validate.</param>
		public void AssertValid(PagingContiguousHistorySearchOptions pagingContiguousHistorySearchOptions)
		{
			AssertionHelper.NotNull(pagingContiguousHistorySearchOptions, "pagingContiguousHistorySearchOptions");

			AssertValid((ContiguousHistorySearchOptions) pagingContiguousHistorySearchOptions);
		}

		private static void AssertValidMessageId(IMessageId messageId)
		{
			AssertionHelper.NotNull(messageId, "messageId");

			// Only persistent IDs are accepted; a NonPersistentGroupMessageId is rejected because
			// it has no server message ID to page from.
			if (!(messageId is PersistentGroupMessageId))
			{
				throw new ArgumentException(string.Format("The given message ID '{0}' is not a group message ID.", messageId));
			}
		}

		private static void AssertValid(CriteriaHistorySearchOptions criteriaHistorySearchOptions)
		{
			AssertionHelper.NotNull(criteriaHistorySearchOptions, "criteriaHistorySearchOptions");

			// Every sender must resolve to a user chat type, and the first one that does not is
			// reported. An empty sender list passes.
			foreach (string invalidSenderId in criteriaHistorySearchOptions.SenderIds.Where(senderId => ChatIdHelper.GetChatType(senderId) != ChatType.Private))
			{
				throw new ArgumentException("The given sender ID '" + invalidSenderId + "' is not a valid user ID.");
			}
		}

		private static void AssertValid(ContiguousHistorySearchOptions contiguousHistorySearchOptions)
		{
			AssertionHelper.NotNull(contiguousHistorySearchOptions, "contiguousHistorySearchOptions");

			AssertValidChatId(contiguousHistorySearchOptions.ChatId);
			AssertValidMessageId(contiguousHistorySearchOptions.MessageId);
		}

		private static void AssertValidChatId(string chatId)
		{
			AssertionHelper.NotNull(chatId, "chatId");

			// A non-group chat raises NotSupportedException rather than ArgumentException, so
			// callers can tell an unsupported chat from a malformed argument.
			if (ChatIdHelper.GetChatType(chatId) != ChatType.Group)
			{
				throw new NotSupportedException("History search can only be performed in group chats.");
			}
		}
	}
}
