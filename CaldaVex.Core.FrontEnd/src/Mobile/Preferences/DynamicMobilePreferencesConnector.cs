/*
 * Mobile preferences connector whose read-state work goes through the shimmed chat connector.
 * DoMarkAsReadAsync turns each chat ID and last-read message ID pair into a MarkAsReadUpdate and
 * sends them all in one connector call, logging the expected failure types instead of rethrowing
 * them. GetLastReadIdsAsync loads the connector's group preferences once and, for each cached
 * mobile group that has a last-read ID, keeps whichever of the cached and connector IDs is newer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// <para>Mobile preferences connector backed by the chat connector.</para>
	/// <para>Supports marking as read.</para>
	/// </summary>
	internal sealed class DynamicMobilePreferencesConnector : AbstractMobilePreferencesConnector
	{
		public DynamicMobilePreferencesConnector(IShimmableConnector connector, IPreferencesSaver<MobilePreferencesPackage> preferencesPackageSaver, IPreferencesPackageLoader<MobilePreferencesPackage> preferencesPackageLoader, ISimpleAsyncOperationBuffer asyncOperationBuffer)
			: base(connector, "dynamic mobile preferences connector", preferencesPackageSaver, preferencesPackageLoader, asyncOperationBuffer)
		{
		}

		protected override async Task DoMarkAsReadAsync(IReadOnlyDictionary<string, IMessageId> lastReadMessageIdsByChatId)
		{
			AssertionHelper.NotNull(lastReadMessageIdsByChatId, nameof(lastReadMessageIdsByChatId));

			// Only these five exception types are logged and swallowed, and the returned task then
			// completes normally, so callers see no failure; any other exception propagates out of
			// the task.
			try
			{
				Logger.Verbose("Attempting to mark '{0}' conversations as read.", lastReadMessageIdsByChatId.Count);

				// Select is deferred, so the MarkAsReadUpdate objects are built only as the
				// connector enumerates the sequence.
				IEnumerable<IMarkAsReadUpdate> markAsReadUpdates = lastReadMessageIdsByChatId.Select
				(
					kvp => new MarkAsReadUpdate(kvp.Key, kvp.Value)
				);

				await Connector.MarkAsReadAsync(markAsReadUpdates);
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Error("Could not mark as read as the connector has been disposed.", ex);
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("Could not mark as read as the operation was invalid.", ex);
			}
			catch (NotSupportedException ex)
			{
				Logger.Error("Could not mark as read as marking as read is not supported by this chat system.", ex);
			}
			catch (PreferencesSaveException ex)
			{
				Logger.Error("Could not mark as read as the preferences could not be saved.", ex);
			}
			catch (TimeoutException ex)
			{
				Logger.Error("Could not mark as read as the operation timed out.", ex);
			}
		}

		protected override async Task<IReadOnlyDictionary<string, IMessageId>> GetLastReadIdsAsync(IReadOnlyDictionary<string, MobileGroupPreference> mobileGroupPreferencesByGroupId)
		{
			AssertionHelper.NotNull(mobileGroupPreferencesByGroupId, nameof(mobileGroupPreferencesByGroupId));

			// Loaded once before the loop and then searched for each group, rather than queried
			// once per group.
			IEnumerable<IGroupPreference> connectorGroupPreferences = await Connector.LoadGroupPreferencesAsync(true);

			Dictionary<string, IMessageId> lastReadMessageIds = new Dictionary<string, IMessageId>();

			foreach (KeyValuePair<string, MobileGroupPreference> kvp in mobileGroupPreferencesByGroupId)
			{
				string groupId = kvp.Key;
				// Groups without a cached last-read ID are left out of the result entirely, even
				// if the connector holds one for them.
				if (!string.IsNullOrEmpty(kvp.Value.LastReadId))
				{
					IMessageId cachedLastReadId = DeserializeMessageId(kvp.Value.LastReadId);
					// Ordinal match on the group ID; if the connector has no entry for the group,
					// the cached ID is used as is.
					IGroupPreference connectorPreference = connectorGroupPreferences.FirstOrDefault(cgp => string.Equals(cgp.Id, groupId, StringComparison.Ordinal));
					if (connectorPreference == null)
					{
						lastReadMessageIds.Add(groupId, cachedLastReadId);
					}
					else
					{
						IMessageId connectorLastReadId = connectorPreference.Metadata.OfType<LastReadMessageMetadata>().Select(messageIdMetadata => messageIdMetadata.MessageId).FirstOrDefault();
						// Example: cached ID X and connector ID Y with Y.CompareTo(X) > 0 gives Y;
						// a missing, equal or older connector ID gives X.
						IMessageId activeLastReadId = connectorLastReadId != null && connectorLastReadId.CompareTo(cachedLastReadId) > 0 ? connectorLastReadId : cachedLastReadId; // never revert to an older last read ID; another device may have moved it on
						lastReadMessageIds.Add(groupId, activeLastReadId);
					}
				}
			}

			return lastReadMessageIds;
		}
	}
}
