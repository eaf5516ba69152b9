/*
 * Saves a V162PreferencesPackage to a custom preferences environment. EncodePreferences maps
 * contacts, groups and desktop groups into DSO objects and has the repository translator encode
 * them to a string, which WriteAsync then saves under the key the V16.2 reader loads. Known save
 * exceptions are rethrown as DataWriteException, and the save exception's own failure reason is
 * mapped to Conflict, InvalidData or Unknown. Encoding runs before the save call, so a
 * serialization failure is logged and reported as InvalidData without anything being written.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V162
{
	/// <summary>
	/// Defines an implementation of a V16.2 preferences writer.
	/// </summary>
	internal sealed class V162PreferencesWriter
			: IWriter<IWritableCustomPreferencesEnvironment, V162PreferencesPackage> {
		/// <summary>
		/// Initializes a new instance of the V162PreferencesWriter class.
		/// </summary>
		/// <param name="repositoryTranslator">The object used to convert the preferences DSO into JSON strings.</param>
		public V162PreferencesWriter(IRepositoryTranslator repositoryTranslator) {
			// The translator is checked at construction because EncodePreferences needs it for
			// every write.
			AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
			this.repositoryTranslator = repositoryTranslator;
		}

		public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment, V162PreferencesPackage data) {
			try {
				// Encoding happens before the save, so if it throws, the stored value under the
				// key is left as it was.
				string preferencesString = EncodePreferences(data);
				await environment.SaveCustomPreferenceAsync(PreferenceKey, preferencesString);
			}
			catch (ObjectDisposedException exception) {
				// Each known save exception is wrapped in DataWriteException with the original as
				// inner exception; exception types not listed here pass through unchanged.
				throw new DataWriteException<WritePreferencesFailureReason>(
					$@"Could not write preferences for key '{PreferenceKey}' as the environment has been disposed.",
					exception,
					WritePreferencesFailureReason.Unknown);
			}
			catch (InvalidOperationException exception) {
				throw new DataWriteException<WritePreferencesFailureReason>(
					$@"Could not write preferences for key '{PreferenceKey}' as the environment cannot be written to in its current state. See the inner exception for details.",
					exception,
					WritePreferencesFailureReason.Unknown);
			}
			catch (NotSupportedException exception) {
				throw new DataWriteException<WritePreferencesFailureReason>(
					$@"Could not write preferences for key '{PreferenceKey}' as the environment does not support saving preferences.",
					exception,
					WritePreferencesFailureReason.Unknown);
			}
			catch (PreferencesSaveException exception) {
				WritePreferencesFailureReason reason;
				// Only Conflict, InvalidData and InvalidArguments get specific reasons, and
				// InvalidArguments is folded into InvalidData. For example, a save rejected with
				// InvalidArguments reaches the caller as InvalidData, and any other code becomes
				// Unknown.
				switch (exception.FailureReason) {
					case PreferencesOperationFailureReason.Conflict:
						reason = WritePreferencesFailureReason.Conflict;
						break;
					case PreferencesOperationFailureReason.InvalidData:
					case PreferencesOperationFailureReason.InvalidArguments:
						reason = WritePreferencesFailureReason.InvalidData;
						break;
					default:
						reason = WritePreferencesFailureReason.Unknown;
						break;
				}
				throw new DataWriteException<WritePreferencesFailureReason>(
					$@"Could not write preferences for key '{PreferenceKey}' as the environment failed to save preferences. See the inner exception for details.",
					exception,
					reason);
			}
			catch (TimeoutException exception) {
				throw new DataWriteException<WritePreferencesFailureReason>(
					$@"Could not write preferences for key '{PreferenceKey}' as the operation timed out.",
					exception,
					WritePreferencesFailureReason.Unknown);
			}
		}

		// Converts a data group into a DSO model.
		private static GroupPreferencesDso ConvertGroupPreference(V162GroupPreference groupPreference) {
			AssertionHelper.NotNull(groupPreference, nameof(groupPreference));
			// The four fields copied here are the ones the reader's DecodeGroupPreferencesDso
			// reads back, so a group written by this class is restored with the same values.
			return new GroupPreferencesDso {Id = groupPreference.Id, Name = groupPreference.Name, IsFavorite = groupPreference.IsFavorite, LastReadId = groupPreference.LastReadId};
		}

		// Converts a data chat into a DSO model.
		private static ContactPreferencesDso ConvertContactPreference(V162ContactPreference contactPreference) {
			AssertionHelper.NotNull(contactPreference, nameof(contactPreference));
			// Only id and name are stored for a contact, matching what the reader restores.
			return new ContactPreferencesDso {Id = contactPreference.Id, Name = contactPreference.Name};
		}

		// Converts a global desktop group into a DSO model.
		private static DesktopGroupDso ConvertDesktopGroup(V162DesktopGroup desktopGroup) {
			AssertionHelper.NotNull(desktopGroup, nameof(desktopGroup));
			// Desktop groups keep only their id and name, mirroring the reader's
			// DecodeDesktopGroupDso.
			return new DesktopGroupDso {GroupId = desktopGroup.GroupId, GroupName = desktopGroup.GroupName};
		}

		// Converts the model of preferences into a preferences string.
		private string EncodePreferences(V162PreferencesPackage package) {
			AssertionHelper.NotNull(package, nameof(package));
			try {
				// Select is deferred, so the conversion helpers and their null checks run only
				// when the sequences are enumerated, not when this object is built.
				var packageDso = new PreferencesPackageDso {
						ContactsPreferences = package.ContactsPreferences.Select(ConvertContactPreference),
						GroupsPreferences = package.GroupsPreferences.Select(ConvertGroupPreference),
						DesktopGroups = package.DesktopGroups.Select(ConvertDesktopGroup)
				};
				return repositoryTranslator.Encode(packageDso);
			}
			catch (SerializationException exception) {
				// A serialization failure is reported to the caller and nothing is saved.
				Logger.Verbose($@"Encountered a serialization error while trying to serialize V16.2 chat preferences.", exception);
				// A package that cannot be serialized is treated as bad input and reported as
				// InvalidData, after the error is logged at verbose level.
				throw new DataWriteException<WritePreferencesFailureReason>(
					$@"Could not write preferences for key '{PreferenceKey}' as the preferences could not be serialized. See the inner exception for details.",
					exception,
					WritePreferencesFailureReason.InvalidData);
			}
		}

		/// <summary>
		/// This key must stay equal to the reader's PreferenceKey; changing only one of them means
		/// saved preferences are no longer found on read.
		/// </summary>
		private const string PreferenceKey = @"mobile162";
		private readonly IRepositoryTranslator repositoryTranslator;
	}
}
