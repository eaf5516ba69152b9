/*
 * Writes v31 generic mobile notification preferences by converting the package into a
 * GenericNotificationPreferencesPackageDso, encoding it with the injected repository translator
 * and saving the string under a key chosen at construction. The global mode and each chat's custom
 * mode are translated value by value into their DSO enums, with a fallback for any value not
 * listed. Failures from the environment's save are rethrown as DataWriteException carrying a
 * WritePreferencesFailureReason.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V31;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
	/// <summary>
	/// A <see cref="IWriter{TEnvironment,TData}"/> that writes V31 generic mobile notification preferences
	/// to a <see cref="IWritableCustomPreferencesEnvironment"/>.
	/// </summary>
	internal sealed class V31GenericNotificationPreferencesWriter : IWriter<IWritableCustomPreferencesEnvironment, V31GenericNotificationPreferencesPackage>
	{
		/// <summary>
		/// Encodes the DSO into the string that gets saved.
		/// </summary>
		private readonly IRepositoryTranslator repositoryTranslator;
		/// <summary>
		/// The caller supplies this key rather than it being fixed, so separate instances can write
		/// the same package shape under different keys.
		/// </summary>
		private readonly string customPreferencesKey;

		/// <summary>
		/// Creates a new <see cref="V31GenericNotificationPreferencesWriter"/> for writing V31 mobile notification preferences.
		/// </summary>
		/// <param name="repositoryTranslator">Translates the V31 generic mobile notification preferences to storage format.</param>
		/// <param name="customPreferencesKey">Custom preferences key under which the generic mobile preferences will be written.</param>
		public V31GenericNotificationPreferencesWriter(IRepositoryTranslator repositoryTranslator, string customPreferencesKey)
		{
			// A null or empty key is refused at construction, so every save below uses a non-empty
			// key.
			AssertionHelper.NotNullOrEmpty(customPreferencesKey, nameof(customPreferencesKey));

			this.repositoryTranslator = repositoryTranslator;
			this.customPreferencesKey = customPreferencesKey;
		}

		/// <summary>
		/// Writes V31 mobile notification preferences to the specified <see cref="IWritableCustomPreferencesEnvironment"/>.
		/// </summary>
		/// <param name="environment">The environment to write.</param>
		/// <param name="data">The preferences to write.</param>
		/// <returns>The task to write.</returns>
		/// <exception cref="DataWriteException">Failed to write the specified preferences package to the environment.</exception>
		public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment, V31GenericNotificationPreferencesPackage data)
		{
			try
			{
				// Encoding runs before the save inside the same try, so if encoding throws,
				// nothing is written under the key.
				string encodedPreferences = EncodePreferences(data);
				await environment.SaveCustomPreferenceAsync(customPreferencesKey, encodedPreferences);
			}
			catch (ObjectDisposedException ex)
			{
				// Each caught exception is wrapped with the key in its message and kept as the
				// inner exception; exception types not listed here propagate unchanged.
				throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{customPreferencesKey}' as the environment has been disposed.", ex, WritePreferencesFailureReason.Unknown);
			}
			catch (InvalidOperationException ex)
			{
				throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{customPreferencesKey}' as the environment cannot be written to in its current state. See the inner exception for details.", ex, WritePreferencesFailureReason.Unknown);
			}
			catch (NotSupportedException ex)
			{
				throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{customPreferencesKey}' as the environment does not support saving preferences.", ex, WritePreferencesFailureReason.Unknown);
			}
			catch (PreferencesSaveException ex)
			{
				// The reason starts as Unknown and is replaced only for the listed cases: Conflict
				// stays Conflict, while InvalidData and InvalidArguments both become InvalidData.
				// For example, a save rejected as InvalidArguments surfaces as
				// WritePreferencesFailureReason.InvalidData.
				var failureReason = WritePreferencesFailureReason.Unknown;
				switch (ex.FailureReason)
				{
					case PreferencesOperationFailureReason.Conflict:
						failureReason = WritePreferencesFailureReason.Conflict;
						break;
					case PreferencesOperationFailureReason.InvalidData:
					case PreferencesOperationFailureReason.InvalidArguments:
						failureReason = WritePreferencesFailureReason.InvalidData;
						break;
				}
				throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{customPreferencesKey}' as the environment failed to save preferences. See the inner exception for details.", ex, failureReason);
			}
			catch (TimeoutException ex)
			{
				throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{customPreferencesKey}' as the operation timed out.", ex, WritePreferencesFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Maps each global mode to the DSO member with the same name.
		/// </summary>
		private static GenericGlobalNotificationModeDso ConvertGlobalNotificationMode(V31GenericGlobalNotificationMode mode)
		{
			switch (mode)
			{
				case V31GenericGlobalNotificationMode.Custom:
					return GenericGlobalNotificationModeDso.Custom;
				case V31GenericGlobalNotificationMode.All:
					return GenericGlobalNotificationModeDso.All;
				case V31GenericGlobalNotificationMode.LiveStream:
					return GenericGlobalNotificationModeDso.LiveStream;
				case V31GenericGlobalNotificationMode.Mentions:
					return GenericGlobalNotificationModeDso.Mentions;
				case V31GenericGlobalNotificationMode.LiveStreamAndMentions:
					return GenericGlobalNotificationModeDso.LiveStreamAndMentions;
				// Any value outside the five listed members, such as an undefined integer cast to
				// the enum, is stored as LiveStream.
				default:
					return GenericGlobalNotificationModeDso.LiveStream;
			}
		}
		/// <summary>
		/// Maps each custom mode to the DSO member with the same name.
		/// </summary>
		private static GenericCustomNotificationModeDso ConvertCustomNotificationMode(V31GenericCustomNotificationMode mode)
		{
			switch (mode)
			{
				case V31GenericCustomNotificationMode.Alert:
					return GenericCustomNotificationModeDso.Alert;
				case V31GenericCustomNotificationMode.All:
					return GenericCustomNotificationModeDso.All;
				case V31GenericCustomNotificationMode.None:
					return GenericCustomNotificationModeDso.None;
				case V31GenericCustomNotificationMode.Mentions:
					return GenericCustomNotificationModeDso.Mentions;
				case V31GenericCustomNotificationMode.AlertsAndMentions:
					return GenericCustomNotificationModeDso.AlertsAndMentions;
				// Values outside the five listed members are stored as None.
				default:
					return GenericCustomNotificationModeDso.None;
			}
		}

		/// <summary>
		/// Copies the chat Id unchanged and converts only its custom notification mode.
		/// </summary>
		private static GenericChatSpecificNotificationPreferenceDso ConvertChatPreference(V31GenericChatSpecificNotificationPreference chatPreference) => new GenericChatSpecificNotificationPreferenceDso
		{
			Id = chatPreference.Id,
			CustomNotificationMode = ConvertCustomNotificationMode(chatPreference.CustomNotificationMode),
		};

		/// <summary>
		/// Select is deferred, so ConvertChatPreference runs for each chat only when
		/// ChatPreferences is enumerated, not when the DSO is built.
		/// </summary>
		private string EncodePreferences(V31GenericNotificationPreferencesPackage package) => repositoryTranslator.Encode(new GenericNotificationPreferencesPackageDso
		{
			GlobalNotificationMode = ConvertGlobalNotificationMode(package.GlobalNotificationMode),
			ChatPreferences = package.ChatPreferences.Select(ConvertChatPreference),
		});
	}
}
