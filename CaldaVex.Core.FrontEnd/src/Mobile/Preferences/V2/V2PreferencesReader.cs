/*
 * Reads version 2 mobile dock preferences stored under one custom preference key and turns them
 * into a V2PreferencesPackage. IsReadableAsync loads the raw string and reports a rejection when
 * it is null or empty, or when loading throws one of five known exception types. ReadAsync repeats
 * that check and throws ArgumentException on rejection, then loads the string a second time and
 * decodes it. Decoding goes through the injected repository translator into repository DSOs, which
 * the static mappers copy into the V2 DTOs. Load and decode failures reach callers as
 * DataReadException tagged with a ReadPreferencesFailureReason.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V2;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V2
{
	/// <summary>
	/// Provides a reader that reads V2.X version dock and contact preferences.
	/// </summary>
	internal sealed class V2PreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V2PreferencesPackage>
	{
		/// <summary>
		/// The rejection and failure messages below spell out 'mobile2' literally instead of using
		/// this constant, so changing the key also means editing those strings.
		/// </summary>
		private const string PreferenceKey = "mobile2";

		/// <summary>
		/// OperationName is used only to build ReadOperationDescription, so it falls under the same
		/// rule as that field.
		/// </summary>
		private const string OperationName = "Read Mobile Dock Preferences v2.0";

		/// <summary>
		/// The description of read operations performed by this object. This must not change between released versions.
		/// </summary>
		private static readonly IReadOperationDescription ReadOperationDescription =
			new ReadOperationDescription(OperationName);

		private readonly IRepositoryTranslator repositoryTranslator;

		/// <summary>
		/// Initializes a new <see cref="V2PreferencesReader" /> with the specified parameters.
		/// </summary>
		/// <param name="repositoryTranslator">The repository translator responsible for decoding the mobile dock preferences.</param>
		public V2PreferencesReader(IRepositoryTranslator repositoryTranslator)
		{
			AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

			this.repositoryTranslator = repositoryTranslator;
		}

		/// <inheritdoc />
		public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
		{
			AssertionHelper.NotNull(environment, nameof(environment));

			// Exceptions of types not caught below propagate to the caller instead of becoming a
			// rejection.
			try
			{
				var preferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey).ConfigureAwait(false);
				if (string.IsNullOrEmpty(preferencesString))
				{
					var nullEmptyDescription = preferencesString == null ? "<none>" : "<empty>";
					var reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{nullEmptyDescription}'.";
					return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
				}
			}
			catch (ObjectDisposedException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the environment has been disposed.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}
			catch (InvalidOperationException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the environment cannot load preferences in its current state.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}
			catch (NotSupportedException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the environment does not support loading preferences.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}
			catch (PreferencesLoadException loadException)
			{
				// Unlike ReadAsync, which reports every environment failure as Unknown, this
				// rejection text includes the environment's FailureReason code.
				var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{loadException.FailureReason}'.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}
			catch (TimeoutException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the operation to load preferences timed out.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}

			// Reaching here means a non-empty value was loaded; the string itself is discarded,
			// and ReadAsync loads it again.
			return new ReadableStatus(ReadOperationDescription);
		}

		/// <inheritdoc />
		public async Task<ReadResult<V2PreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
		{
			AssertionHelper.NotNull(environment, nameof(environment));

			// ReadAsync reruns the full readability check, so a successful read loads the
			// preference from the environment twice, once inside this call and once below.
			var readableState = await this.IsReadableAsync(environment).ConfigureAwait(false);
			if (!readableState.IsReadable)
			{
				// The rejected operations are joined with commas using each item's string form.
				throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(",", readableState.RejectedOperations)}'.");
			}

			try
			{
				var preferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey).ConfigureAwait(false);

				// The value is loaded again rather than reused, so it can differ from the one
				// checked above; if it is now null or empty, the result carries a null package
				// instead of failing.
				var package = string.IsNullOrEmpty(preferencesString) ? null : this.DecodeV2Preferences(preferencesString);

				return new ReadResult<V2PreferencesPackage>(package, ReadOperationDescription);
			}
			catch (ObjectDisposedException disposedException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the environment has been disposed.";
				throw new DataReadException<ReadPreferencesFailureReason>(reason, disposedException, ReadPreferencesFailureReason.Unknown);
			}
			catch (InvalidOperationException invalidOperationException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.";
				throw new DataReadException<ReadPreferencesFailureReason>(reason, invalidOperationException, ReadPreferencesFailureReason.Unknown);
			}
			catch (NotSupportedException notSupportedException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the environment does not support loading preferences.";
				throw new DataReadException<ReadPreferencesFailureReason>(reason, notSupportedException, ReadPreferencesFailureReason.Unknown);
			}
			catch (PreferencesLoadException loadException)
			{
				// The original code stays reachable through the inner exception, which is the
				// PreferencesLoadException itself.
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the environment encountered an error. See the inner exception for details.";
				// Every environment failure code becomes Unknown.
				var translatedFailureReason = ReadPreferencesFailureReason.Unknown;
				throw new DataReadException<ReadPreferencesFailureReason>(reason, loadException, translatedFailureReason);
			}
			catch (TimeoutException timeoutException)
			{
				const string reason = "The value for the preferences with the expected key 'mobile2' could not be loaded as the operation to load preferences timed out.";
				throw new DataReadException<ReadPreferencesFailureReason>(reason, timeoutException, ReadPreferencesFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Missing collections in the DSO become empty sequences, so the package's three properties
		/// are never null.
		/// </summary>
		private static V2PreferencesPackage GetPreferencesPackage(PreferencesPackageDso repositoryDso)
		{
			AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

			// Select is deferred, so GetChatPreference and its null assertion run only when a
			// consumer enumerates ContactsPreferences. Each enumeration builds fresh
			// V2ChatPreference objects, and a null element in the DSO list fails at that point,
			// not during decoding.
			var contactPreferences = repositoryDso.ContactsPreferences?.Select(GetChatPreference) ?? Enumerable.Empty<V2ChatPreference>();
			var groupsPreferences = repositoryDso.GroupsPreferences?.Select(GetChatPreference) ?? Enumerable.Empty<V2ChatPreference>();
			var desktopGroups = repositoryDso.DesktopGroups?.Select(GetDesktopGroup) ?? Enumerable.Empty<V2DesktopGroup>();

			return new V2PreferencesPackage(contactPreferences, groupsPreferences, desktopGroups);
		}

		private static V2ChatPreference GetChatPreference(ChatPreferencesDso repositoryDso)
		{
			AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

			// Name is still copied from ChatName although the DTO marks it obsolete; a missing
			// Preferences dictionary becomes an empty one, so callers can look up keys without a
			// null check.
			return new V2ChatPreference
			{
				Id = repositoryDso.ChatId,
				Name = repositoryDso.ChatName,
				LastReadId = repositoryDso.LastReadId,
				LastReadTime = repositoryDso.LastReadTime,
				Preferences = repositoryDso.Preferences ?? new System.Collections.Generic.Dictionary<string, string>()
			};
		}

		private static V2DesktopGroup GetDesktopGroup(DesktopGroupDso repositoryDso)
		{
			AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

			return new V2DesktopGroup(repositoryDso.GroupId, repositoryDso.GroupName);
		}

		private V2PreferencesPackage DecodeV2Preferences(string preferencesString)
		{
			// ReadAsync only calls this with a non-empty string, having checked IsNullOrEmpty
			// first.
			AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

			try
			{
				// A null DSO returned by the translator is stopped by the NotNull assertion in
				// GetPreferencesPackage.
				var repositoryDso = this.repositoryTranslator.Decode<PreferencesPackageDso>(preferencesString);

				return GetPreferencesPackage(repositoryDso);
			}
			catch (SerializationException deserializeException)
			{
				// Both branches report InvalidData; an InvalidCastException as the inner cause
				// only switches the message to the alpha-version wording.
				var description = deserializeException.InnerException is InvalidCastException
					? "Could not deserialize V2 preferences as they appear to be from an alpha version. See the inner exception for details."
					: "Could not deserialize V2 mobile preferences. See the inner exception for details.";

				throw new DataReadException<ReadPreferencesFailureReason>(description, deserializeException, ReadPreferencesFailureReason.InvalidData);
			}
			catch (RepositoryTranslationException translationException)
			{
				// A translation failure, unlike a deserialization failure, is reported as Unknown
				// rather than InvalidData.
				const string description = "Could not deserialize V2 mobile preferences as the repository data could not be translated. See the inner exception for details.";
				throw new DataReadException<ReadPreferencesFailureReason>(description, translationException, ReadPreferencesFailureReason.Unknown);
			}
		}
	}
}
