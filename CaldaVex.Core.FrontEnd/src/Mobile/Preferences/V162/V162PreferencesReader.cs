/*
 * Reads V16.2 mobile preferences stored as a string under a fixed key in a custom preferences
 * environment. It decodes that string through the repository translator into a
 * PreferencesPackageDso, then maps the DSO into a V162PreferencesPackage of contact, group and
 * desktop-group entries. IsReadableAsync probes the environment and turns an empty value or a
 * known load exception into a rejection status instead of throwing. ReadAsync calls the probe
 * first and throws ArgumentException on rejection, then loads the value again and decodes it,
 * rethrowing load and decode failures as DataReadException with a ReadPreferencesFailureReason.
 * The only instance state is the translator; the key and operation description are shared statics.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V162;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V162
{
	/// <summary>
	/// Defines an implementation of a V16.2 preferences reader.
	/// </summary>
	internal sealed class V162PreferencesReader
			: IReader<IReadableCustomPreferencesEnvironment, V162PreferencesPackage> {
		/// <summary>
		/// Initializes a new instance of the V162PreferencesReader class.
		/// </summary>
		/// <param name="repositoryTranslator">The object used to convert the preferences DSO into JSON strings.</param>
		public V162PreferencesReader(IRepositoryTranslator repositoryTranslator) {
			// The translator is checked here because DecodeV162Preferences uses it on every read,
			// so a missing one fails at construction rather than at the first read.
			AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
			this.repositoryTranslator = repositoryTranslator;
		}

		public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment) {
			AssertionHelper.NotNull(environment, nameof(environment));
			try {
				string preferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey);
				if (string.IsNullOrEmpty(preferencesString)) {
					string preferencesStringType = (preferencesString == null) ? @"<none>" : @"<empty>";
					string rejectionReason = $@"The value for the preferences with the expected key '{PreferenceKey}' is '{preferencesStringType}'.";
					return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
				}
			}
			catch (ObjectDisposedException) {
				// Each known load exception becomes a rejection status with its own reason instead
				// of propagating; exception types not listed in these catch blocks are not handled
				// here and escape to the caller.
				string rejectionReason = $@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
			}
			catch (InvalidOperationException) {
				string rejectionReason = $@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
			}
			catch (NotSupportedException) {
				string rejectionReason = $@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
			}
			catch (PreferencesLoadException exception) {
				// The environment's failure code is copied into the reason text, so the caller can
				// see which load failure occurred without an exception object.
				string rejectionReason = $@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{exception.FailureReason}'.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
			}
			catch (TimeoutException) {
				string rejectionReason = $@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
			}
			// Reaching this point means a non-empty value was loaded, so the status carries only
			// the operation description and reports the environment as readable.
			return new ReadableStatus(ReadOperationDescription);
		}

		public async Task<ReadResult<V162PreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment) {
			AssertionHelper.NotNull(environment, nameof(environment));

			// Probing first turns an unreadable environment into an ArgumentException that lists
			// the rejected operations, so the catch blocks below only handle failures of the
			// second load.
			ReadableStatus readableStatus = await IsReadableAsync(environment);
			if (!readableStatus.IsReadable) {
				throw new ArgumentException($@"This reader cannot read the environment due to '{string.Join(@",", readableStatus.RejectedOperations)}'.");
			}

			try {
				// IsReadableAsync ensures preferencesString isn't empty.
				string preferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey);
				// The freshly loaded string is decoded here; translation and serialization
				// failures arrive already wrapped as DataReadException from DecodeV162Preferences.
				V162PreferencesPackage preferences = DecodeV162Preferences(preferencesString);
				return new ReadResult<V162PreferencesPackage>(preferences, ReadOperationDescription);
			}
			catch (ObjectDisposedException exception) {
				// Unlike IsReadableAsync, which returns a rejection status, a load failure during
				// the actual read is rethrown as DataReadException with the original exception
				// kept as the inner exception.
				throw new DataReadException<ReadPreferencesFailureReason>(
					$@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.",
					exception, ReadPreferencesFailureReason.Unknown);
			}
			catch (InvalidOperationException exception) {
				throw new DataReadException<ReadPreferencesFailureReason>(
					$@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.",
					exception, ReadPreferencesFailureReason.Unknown);
			}
			catch (NotSupportedException exception) {
				throw new DataReadException<ReadPreferencesFailureReason>(
					$@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.",
					exception,
					ReadPreferencesFailureReason.Unknown);
			}
			catch (PreferencesLoadException exception) {
				ReadPreferencesFailureReason reason = (exception.FailureReason ==
				                                       PreferencesOperationFailureReason.LocalRepositoryFailure)
						? ReadPreferencesFailureReason.Unknown
						: ReadPreferencesFailureReason.Unknown;
				throw new DataReadException<ReadPreferencesFailureReason>(
					$@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.",
					exception, reason);
			}
			catch (TimeoutException exception) {
				throw new DataReadException<ReadPreferencesFailureReason>(
					$@"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.",
					exception,
					ReadPreferencesFailureReason.Unknown);
			}
		}

		// Converts a repository dso into a unified model of chat preferences.
		private static V162PreferencesPackage GetPreferencesPackage(PreferencesPackageDso repositoryDso) {
			AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));
			// Each of the three DSO collections is projected item by item through its matching
			// decode helper; Select is deferred, so those helpers and their null checks run only
			// when the resulting sequences are enumerated.
			return new V162PreferencesPackage(repositoryDso.ContactsPreferences.Select(DecodeContactPreferencesDso),
			                                  repositoryDso.GroupsPreferences.Select(DecodeGroupPreferencesDso),
			                                  repositoryDso.DesktopGroups.Select(DecodeDesktopGroupDso));
		}

		// Decode a desktop group DSO - v16.2.
		private static V162DesktopGroup DecodeDesktopGroupDso(DesktopGroupDso desktopGroupDso) {
			AssertionHelper.NotNull(desktopGroupDso, nameof(desktopGroupDso));
			// Only the id and name of a desktop group are carried over; the DSO has no other
			// fields read here.
			return new V162DesktopGroup(desktopGroupDso.GroupId, desktopGroupDso.GroupName);
		}

		// Decode a chat preferences DSO - v16.2.
		private static V162ContactPreference DecodeContactPreferencesDso(ContactPreferencesDso chatPreferencesDso) {
			AssertionHelper.NotNull(chatPreferencesDso, nameof(chatPreferencesDso));
			// A contact keeps just its id and name, matching the two fields the writer puts into
			// ContactPreferencesDso.
			return new V162ContactPreference(chatPreferencesDso.Id, chatPreferencesDso.Name);
		}

		// Decodes a chat preferences DSO - v16.2.
		private static V162GroupPreference DecodeGroupPreferencesDso(GroupPreferencesDso chatPreferencesDso) {
			AssertionHelper.NotNull(chatPreferencesDso, nameof(chatPreferencesDso));
			// LastReadId is passed through as stored, in the same serialized message-id form that
			// the upgrader produces and the writer saves.
			return new V162GroupPreference(chatPreferencesDso.Id, chatPreferencesDso.Name,
			                               chatPreferencesDso.IsFavorite, chatPreferencesDso.LastReadId);
		}

		// Converts a preferences string into a model of the preferences.
		private V162PreferencesPackage DecodeV162Preferences(string preferencesString) {
			// A null string is rejected before the translator sees it; ReadAsync only gets here
			// after the probe has seen a non-empty value.
			AssertionHelper.NotNull(preferencesString, nameof(preferencesString));
			try {
				PreferencesPackageDso dso = repositoryTranslator.Decode<PreferencesPackageDso>(preferencesString);
				return GetPreferencesPackage(dso);
			}
			catch (SerializationException exception) {
				const string message = @"Could not deserialize V162 preferences as they appear to be from an alpha version. See";
				// An inner InvalidCastException selects the message that blames alpha-version
				// data, and any other serialization failure gets the generic message; both cases
				// report InvalidData.
				string desc = (exception.InnerException is InvalidCastException)
						? $@"{message} the inner exception for details."
						: $@"Could not deserialize V162 mobile preferences. See the inner exception for details.";
				throw new DataReadException<ReadPreferencesFailureReason>(
					desc,
					exception,
					ReadPreferencesFailureReason.InvalidData);
			}
			catch (RepositoryTranslationException exception) {
				// Translator failures other than serialization are reported with reason Unknown
				// rather than InvalidData.
				throw new DataReadException<ReadPreferencesFailureReason>(
					"Could not deserialize V162 mobile preferences as the repository data could not be translated. See the inner exception for details.",
					exception,
					ReadPreferencesFailureReason.Unknown);
			}
		}

		/// <summary>
		/// This key must equal the writer's PreferenceKey, otherwise preferences saved by the
		/// writer are never found by this reader.
		/// </summary>
		private const string PreferenceKey = @"mobile162";
		private const string OperationName = @"Read Mobile Dock Preferences v16.2";

		/// <summary>
		/// A single static description is shared by every rejection, readable status and read
		/// result this class creates.
		/// </summary>
		private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
		private readonly IRepositoryTranslator repositoryTranslator;
	}
}
