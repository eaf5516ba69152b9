/*
 * Supplies the web client's component choices for the session-building hooks of
 * TaskQueuedUserServicesSessionFactory. The constructor hands every dependency straight to the
 * base class, and each override then builds or returns one component for a session. Favorites and
 * open conversations are each loaded and saved under a fixed preferences key through one reader,
 * writer and converter format. Client preferences are read through a chain of readers and
 * upgraders running from the v16.7 format to the v19.3 format, and are written only in the v19.3
 * format. Every saver built here runs on a buffered timer over a regular schedule of
 * PreferencesSaveInterval.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Preferences.V164;
using CaldaVex.Core.FrontEnd.UserServices.Preferences.V191;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using CaldaVex.Core.FrontEnd.Web.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.V167;
using CaldaVex.Core.FrontEnd.Web.Preferences.V173;
using CaldaVex.Core.FrontEnd.Web.Preferences.V175;
using CaldaVex.Core.FrontEnd.Web.Preferences.V176;
using CaldaVex.Core.FrontEnd.Web.Preferences.V178;
using CaldaVex.Core.FrontEnd.Web.Preferences.V184;
using CaldaVex.Core.FrontEnd.Web.Preferences.V186;
using CaldaVex.Core.FrontEnd.Web.Preferences.V187;
using CaldaVex.Core.FrontEnd.Web.Preferences.V191;
using CaldaVex.Core.FrontEnd.Web.Preferences.V192;
using CaldaVex.Core.FrontEnd.Web.Preferences.V193;
using IConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;

namespace CaldaVex.Core.FrontEnd.Web
{
	/// <summary>
	/// A factory for creating CaldaVex sessions configured for communicating with the CaldaVex web
	/// application.
	/// </summary>
	internal sealed class WebSessionFactory : TaskQueuedUserServicesSessionFactory
	{
		/// <summary>
		/// The preferences key used for favorites preferences from v16.4.
		/// </summary>
		private const string V164FavoritesPreferencesKey = "mld.v164.favorites";

		/// <summary>
		/// Preferences key for the open conversations package; the reader in
		/// GetOpenConversationsPreferencesPackageLoader and the writer in
		/// GetOpenConversationsPreferencesPackageSaver both take this constant, so changing it
		/// moves both the load and the save to a new key together.
		/// </summary>
		private const string V191OpenConversationsPreferencesKey = "mld.v191.openconversations";

		/// <summary>
		/// The interval to use for scheduling aggregated preferences saves.
		/// </summary>
		private static readonly TimeSpan PreferencesSaveInterval = TimeSpan.FromSeconds(30);
		
		/// <summary>
		/// Constructs a new instance of the <see cref="WebSessionFactory"/> class.
		/// </summary>
		/// <param name="legacyConnectorFactory">A connector factory providing access to legacy connector
		/// facilities.</param>
		/// <param name="repositoryTranslator">A service for translating between repository key entities and their protocol
		/// representations.</param>
		/// <param name="incomingEventCounter">The counter for tracking incoming events.</param>
		/// <param name="scheduledTaskQueuePolicy">A policy for prioritizing the execution of scheduled
		/// tasks.</param>
		/// <param name="timestampProvider">A service for creating timestamps.</param>
		/// <param name="fileDownloadTokenHandler">A service for handling file download tokens.</param>
		/// <param name="userPhotoDownloadTokenHandler">A service for handling user photo download tokens.</param>
		/// <param name="clientDeviceType">The client device type identifier.</param>
		/// <param name="applicationName">The application name.</param>
		/// <param name="supportedThumbnailImageFormatStrategy">A service responsible for formatting legacy
		/// thumbnail image formats when snippet generation is not available.</param>
		/// <param name="sessionClientRequestValidatorFactory">A factory used to create validators for server
		/// requests received from the client.</param>
		/// <param name="iceServerConfigurationProvider">A service for providing configuration for ICE servers used for
		/// real-time communications.</param>
		public WebSessionFactory(
			ILegacyConnectorFactory legacyConnectorFactory,
			IRepositoryTranslator repositoryTranslator,
			ICounter incomingEventCounter,
			IScheduledTaskQueuePolicy scheduledTaskQueuePolicy,
			ITimestampProvider timestampProvider,
			IFileDownloadTokenHandler fileDownloadTokenHandler,
			IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler,
			ClientDeviceType clientDeviceType,
			string applicationName,
			ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatStrategy,
			ISessionClientRequestValidatorFactory sessionClientRequestValidatorFactory,
			IIceServerConfigurationProvider iceServerConfigurationProvider)
			: base(
				legacyConnectorFactory,
				repositoryTranslator,
				incomingEventCounter,
				scheduledTaskQueuePolicy,
				timestampProvider,
				fileDownloadTokenHandler,
				userPhotoDownloadTokenHandler,
				clientDeviceType,
				applicationName,
				supportedThumbnailImageFormatStrategy,
				sessionClientRequestValidatorFactory,
				iceServerConfigurationProvider)
		{
		}

		/// <summary>
		/// Web sessions build message snippets with FullTextMessageSnippetGenerator over the
		/// supplied display-text formatter; GetMessageMetadataGenerationStrategy later receives a
		/// snippet generator to build message metadata from.
		/// </summary>
		protected override IMessageSnippetGenerator GetMessageSnippetGenerator(
			IMessageFormatter<IMessageContent, string> messageContentDisplayTextFormatter)
		{
			return new FullTextMessageSnippetGenerator(messageContentDisplayTextFormatter);
		}

		/// <summary>
		/// Returns a web notification preferences platform factory bound to the given translator; a
		/// null translator is rejected by the assertion before anything is built.
		/// </summary>
		protected override INotificationPreferencesPlatformFactory GetNotificationPreferencesPlatformFactory(
			IRepositoryTranslator repositoryTranslator)
		{
			AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");

			return new WebNotificationPreferencesPlatformFactory(repositoryTranslator);
		}

		/// <summary>
		/// Builds the web subscription policy from the supported modalities and chat type resolver
		/// only; the device identifier is required to be non-null but is not passed on, and the
		/// other two arguments are not checked here.
		/// </summary>
		protected override IDeviceSubscriptionPolicy GetDeviceSubscriptionPolicy(
			IDeviceIdentifier deviceIdentifier,
			SupportedModalities supportedModalities,
			IChatTypeResolver chatTypeResolver)
		{
			AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");

			return new WebDeviceSubscriptionPolicy(supportedModalities, chatTypeResolver);
		}

		/// <summary>
		/// Metadata is generated from message snippets; both arguments must be non-null, but only
		/// the snippet generator is handed to the returned strategy.
		/// </summary>
		protected override IMessageMetadataGenerationStrategy GetMessageMetadataGenerationStrategy(
			IMessageSnippetGenerator messageSnippetGenerator, ISessionModel sessionModel)
		{
			AssertionHelper.NotNull(messageSnippetGenerator, "messageSnippetGenerator");
			AssertionHelper.NotNull(sessionModel, "sessionModel");
			
			return new MessageSnippetMessageMetadataGenerationStrategy(messageSnippetGenerator);
		}

		/// <summary>
		/// All three models must be non-null; they are passed unchanged to a new
		/// WellKnownFiltersProvider, so the filters it offers are computed from these session,
		/// group and favorites models.
		/// </summary>
		protected override IWellKnownFiltersProvider GetWellKnownFiltersProvider(
			ISessionStateModel sessionStateModel,
			IGroupModelCollection groupsModel,
			IFavoritesModel favoritesModel)
		{
			AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
			AssertionHelper.NotNull(groupsModel, "groupsModel");
			AssertionHelper.NotNull(favoritesModel, "favoritesModel");
			
			return new WellKnownFiltersProvider(sessionStateModel, groupsModel, favoritesModel);
		}

		/// <summary>
		/// Favorites are read in the v16.4 package format and converted to
		/// FavoritesPreferencesPackage; the connector is only checked for null and does not take
		/// part in loading.
		/// </summary>
		protected override IPreferencesPackageLoader<FavoritesPreferencesPackage> GetFavoritesPreferencesPackageLoader(
			IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment, IShimmableConnector connector)
		{
			AssertionHelper.NotNull(readableCustomPreferencesEnvironment, "readableCustomPreferencesEnvironment");
			AssertionHelper.NotNull(connector, "connector");

			// The loader takes the v16.4 reader bound to V164FavoritesPreferencesKey, the readable
			// environment, a converter and the label "favorites"; the reader and the saver's
			// writer must use the same key and format so that a saved package can be read back.
			return new PreferencesPackageLoader<FavoritesPreferencesPackage, V164FavoritesPreferencesPackage>(
				new V164FavoritesPreferencesReader(V164FavoritesPreferencesKey, RepositoryTranslator),
				readableCustomPreferencesEnvironment,
				new V164FavoritesPreferencesPackageConverter(),
				"favorites");
		}

		/// <summary>
		/// Builds the favorites saver that writes the v16.4 format under the same key the loader
		/// reads.
		/// </summary>
		protected override IPreferencesSaver<FavoritesPreferencesPackage> GetFavoritesPreferencesPackageSaver(
			IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
			IScheduledTaskTimerFactory scheduledTaskTimerFactory)
		{
			AssertionHelper.NotNull(writableCustomPreferencesEnvironment, "writableCustomPreferencesEnvironment");
			AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");

			// The writer uses the inherited RepositoryTranslator, the same one given to the
			// matching reader, so keys written here translate the same way on load.
			V164FavoritesPreferencesWriter v164FavoritesPreferencesWriter =
				new V164FavoritesPreferencesWriter(V164FavoritesPreferencesKey, RepositoryTranslator);
			
			// The buffered timer wraps a scheduled timer on a RegularSchedulingPolicy of
			// PreferencesSaveInterval, so favorites saves follow a 30-second cadence; a new
			// converter and a new MaxLimitAsyncOperationBuffer are created for this saver alone.
			return new PreferencesPackageSaver<FavoritesPreferencesPackage, V164FavoritesPreferencesPackage>(
				scheduledTaskTimerFactory.CreateBufferedTaskTimer(
					scheduledTaskTimerFactory.CreateScheduledTaskTimer(
						new RegularSchedulingPolicy(PreferencesSaveInterval))),
				v164FavoritesPreferencesWriter,
				writableCustomPreferencesEnvironment,
				new V164FavoritesPreferencesPackageConverter(),
				new MaxLimitAsyncOperationBuffer(),
				"favorites");
		}

		/// <summary>
		/// Open conversations are read in the v19.1 package format and converted to
		/// OpenConversationsPreferencesPackage; as with favorites, the connector is asserted
		/// non-null but not used by the loader.
		/// </summary>
		protected override IPreferencesPackageLoader<OpenConversationsPreferencesPackage> GetOpenConversationsPreferencesPackageLoader(
			IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment, IShimmableConnector connector)
		{
			AssertionHelper.NotNull(readableCustomPreferencesEnvironment, "readableCustomPreferencesEnvironment");
			AssertionHelper.NotNull(connector, "connector");

			// The "open conversations" label is the same one the matching saver receives.
			return new PreferencesPackageLoader<OpenConversationsPreferencesPackage, V191OpenConversationsPreferencesPackage>(
				new V191OpenConversationsPreferencesReader(V191OpenConversationsPreferencesKey, RepositoryTranslator),
				readableCustomPreferencesEnvironment,
				new V191OpenConversationsPreferencesPackageConverter(),
				"open conversations");
		}

		/// <summary>
		/// Builds the open conversations saver that writes the v19.1 format under
		/// V191OpenConversationsPreferencesKey, matching what the loader reads.
		/// </summary>
		protected override IPreferencesSaver<OpenConversationsPreferencesPackage> GetOpenConversationsPreferencesPackageSaver(
			IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
			IScheduledTaskTimerFactory scheduledTaskTimerFactory)
		{
			// Both arguments must be non-null before any timer or writer is created.
			AssertionHelper.NotNull(writableCustomPreferencesEnvironment, "writableCustomPreferencesEnvironment");
			AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");

			// The writer takes the same key constant and inherited translator as the v19.1 reader
			// in the loader.
			V191OpenConversationsPreferencesWriter v191OpenConversationsPreferencesWriter =
				new V191OpenConversationsPreferencesWriter(V191OpenConversationsPreferencesKey, RepositoryTranslator);

			// Uses the same timer arrangement as the favorites saver: a buffered timer over a
			// scheduled timer with the 30-second regular policy, plus its own converter and
			// operation buffer.
			return new PreferencesPackageSaver<OpenConversationsPreferencesPackage, V191OpenConversationsPreferencesPackage>(
				scheduledTaskTimerFactory.CreateBufferedTaskTimer(
					scheduledTaskTimerFactory.CreateScheduledTaskTimer(
						new RegularSchedulingPolicy(PreferencesSaveInterval))),
				v191OpenConversationsPreferencesWriter,
				writableCustomPreferencesEnvironment,
				new V191OpenConversationsPreferencesPackageConverter(),
				new MaxLimitAsyncOperationBuffer(),
				"open conversations");
		}

		/// <summary>
		/// Both arguments are asserted non-null, but the returned DisabledDesktopContactsModel is
		/// built without them.
		/// </summary>
		protected override IDesktopContactsModel CreateDesktopContactsModel(
			IConnector connector, ISessionStateModel sessionStateModel)
		{
			AssertionHelper.NotNull(connector, "connector");
			AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");

			return new DisabledDesktopContactsModel();
		}
		
		/// <summary>
		/// Unlike the other overrides, this one checks none of its arguments, so null inputs are
		/// accepted; it returns a new DisabledDesktopGroupsModel whatever is passed.
		/// </summary>
		protected override IDesktopGroupsModel CreateDesktopGroupsModel(
			ISessionStateModel sessionStateModel,
			IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
			IScheduledTaskTimerFactory scheduledTaskTimerFactory,
			IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
			IShimmableConnector connector)
		{
			return new DisabledDesktopGroupsModel();
		}

		/// <summary>
		/// Builds the client preferences model from one loader and one saver; reading accepts
		/// stored packages in any of eleven formats from v16.7 to v19.3, while saving writes only
		/// the v19.3 format.
		/// </summary>
		protected override IClientPreferencesModel GetClientPreferencesModel(
			IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
			IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
			IScheduledTaskTimerFactory scheduledTaskTimerFactory)
		{
			AssertionHelper.NotNull(writableCustomPreferencesEnvironment, "writableCustomPreferencesEnvironment");
			AssertionHelper.NotNull(readableCustomPreferencesEnvironment, "readableCustomPreferencesEnvironment");
			AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");

			// The v16.7 reader is the only reader without an upgrader, because it sits at the
			// start of the chain built below.
			var v167WebClientPreferencesReader = new V167WebClientPreferencesReader(RepositoryTranslator);

			// For each later format there is a reader of that format and an upgrader; each pair is
			// joined to the chain by one GetUpgradableReader call.
			var v173WebClientPreferencesPackageUpgrader = new V173WebClientPreferencesPackageUpgrader();
			var v173WebClientPreferencesReader = new V173WebClientPreferencesReader(RepositoryTranslator);

			var v175WebClientPreferencesPackageUpgrader = new V175WebClientPreferencesPackageUpgrader();
			var v175WebClientPreferencesReader = new V175WebClientPreferencesReader(RepositoryTranslator);

			var v176WebClientPreferencesPackageUpgrader = new V176WebClientPreferencesPackageUpgrader();
			var v176WebClientPreferencesReader = new V176WebClientPreferencesReader(RepositoryTranslator);

			var v178WebClientPreferencesPackageUpgrader = new V178WebClientPreferencesPackageUpgrader();
			var v178WebClientPreferencesReader = new V178WebClientPreferencesReader(RepositoryTranslator);

			var v184WebClientPreferencesPackageUpgrader = new V184WebClientPreferencesPackageUpgrader();
			var v184WebClientPreferencesReader = new V184WebClientPreferencesReader(RepositoryTranslator);

			var v186WebClientPreferencesPackageUpgrader = new V186WebClientPreferencesPackageUpgrader();
			var v186WebClientPreferencesReader = new V186WebClientPreferencesReader(RepositoryTranslator);

			var v187WebClientPreferencesPackageUpgrader = new V187WebClientPreferencesPackageUpgrader();
			var v187WebClientPreferencesReader = new V187WebClientPreferencesReader(RepositoryTranslator);

			var v191WebClientPreferencesPackageUpgrader = new V191WebClientPreferencesPackageUpgrader();
			var v191WebClientPreferencesReader = new V191WebClientPreferencesReader(RepositoryTranslator);

			var v192WebClientPreferencesPackageUpgrader = new V192WebClientPreferencesPackageUpgrader();
			var v192WebClientPreferencesReader = new V192WebClientPreferencesReader(RepositoryTranslator);

			var v193WebClientPreferencesPackageUpgrader = new V193WebClientPreferencesPackageUpgrader();
			var v193WebClientPreferencesReader = new V193WebClientPreferencesReader(RepositoryTranslator);
			// Only the newest format has a writer, so any package read from an older format is
			// saved back in the v19.3 format.
			var v193WebClientPreferencesWriter = new V193WebClientPreferencesWriter(RepositoryTranslator);
			// One converter instance is shared by the loader and the saver, so packages are mapped
			// to and from the protocol WebClientPreferencesPackage the same way in both
			// directions.
			var webClientPreferencesPackageConverter = new V193WebClientPreferencesPackageConverter();

			// First link of the chain: the v16.7 reader, the v17.3 reader and the v17.3 upgrader,
			// labelled with the step they cover.
			var upgradableV167V173PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v16.7 -> v17.3 web client preferences",
					v167WebClientPreferencesReader,
					v173WebClientPreferencesReader,
					v173WebClientPreferencesPackageUpgrader);
			// Each step passes the previous step's result as its first argument, so this reader
			// holds the v16.7 to v17.3 step within it.
			var upgradableV173V175PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v17.3 -> v17.5 web client preferences",
					upgradableV167V173PreferencesReader,
					v175WebClientPreferencesReader,
					v175WebClientPreferencesPackageUpgrader);
			var upgradableV175V176PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v17.5 -> v17.6 web client preferences",
					upgradableV173V175PreferencesReader,
					v176WebClientPreferencesReader,
					v176WebClientPreferencesPackageUpgrader);
			var upgradableV176V178PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v17.6 -> v17.8 web client preferences",
					upgradableV175V176PreferencesReader,
					v178WebClientPreferencesReader,
					v178WebClientPreferencesPackageUpgrader);
			var upgradableV178V184PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v17.8 -> v18.4 web client preferences",
					upgradableV176V178PreferencesReader,
					v184WebClientPreferencesReader,
					v184WebClientPreferencesPackageUpgrader);
			var upgradableV184V186PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v18.4 -> v18.6 web client preferences",
					upgradableV178V184PreferencesReader,
					v186WebClientPreferencesReader,
					v186WebClientPreferencesPackageUpgrader);
			var upgradableV186V187PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v18.6 -> v18.7 web client preferences",
					upgradableV184V186PreferencesReader,
					v187WebClientPreferencesReader,
					v187WebClientPreferencesPackageUpgrader);
			var upgradableV187V191PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v18.7 -> v19.1 web client preferences",
					upgradableV186V187PreferencesReader,
					v191WebClientPreferencesReader,
					v191WebClientPreferencesPackageUpgrader);
			var upgradableV191V192PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v19.1 -> v19.2 web client preferences",
					upgradableV187V191PreferencesReader,
					v192WebClientPreferencesReader,
					v192WebClientPreferencesPackageUpgrader);
			// Last of ten steps; the result holds all eleven readers and ten upgraders. Adding a
			// format means adding one more step that wraps this one and pointing the loader,
			// writer and converter at the new format.
			var upgradableV192V193PreferencesReader =
				UpgradableReaderFactory.GetUpgradableReader(
					"v19.2 -> v19.3 web client preferences",
					upgradableV191V192PreferencesReader,
					v193WebClientPreferencesReader,
					v193WebClientPreferencesPackageUpgrader);
			
			// The loader reads through the end of the chain and converts the v19.3 package to the
			// protocol package, using the same label as the saver.
			var preferencesPackageLoader =
				new PreferencesPackageLoader<Protocol.Preferences.WebClientPreferencesPackage, V193WebClientPreferencesPackage>(
					upgradableV192V193PreferencesReader, 
					readableCustomPreferencesEnvironment,
					webClientPreferencesPackageConverter,
					"web client preferences");
			// The saver uses the same 30-second buffered timer arrangement as the favorites and
			// open conversations savers, with the v19.3 writer and the shared converter.
			var preferencesPackageSaver =
				new PreferencesPackageSaver<Protocol.Preferences.WebClientPreferencesPackage, V193WebClientPreferencesPackage>(
					scheduledTaskTimerFactory.CreateBufferedTaskTimer(
						scheduledTaskTimerFactory.CreateScheduledTaskTimer(
							new RegularSchedulingPolicy(PreferencesSaveInterval))),
					v193WebClientPreferencesWriter,
					writableCustomPreferencesEnvironment,
					webClientPreferencesPackageConverter,
					new MaxLimitAsyncOperationBuffer(),
					"web client preferences");

			// The model receives the loader and the saver as a pair, with the same package types
			// on both.
			return new WebClientPreferencesModel(preferencesPackageLoader, preferencesPackageSaver);
		}

		/// <summary>
		/// Web sessions add no preferences-aware layer: the given connector is returned unchanged
		/// after the connector and timer factory are checked for null, and the supported modalities
		/// are not used.
		/// </summary>
		protected override IShimmableConnector GetPreferencesAwareConnector(
			IShimmableConnector connector,
			IScheduledTaskTimerFactory scheduledTaskTimerFactory,
			SupportedModalities supportedModalities)
		{
			AssertionHelper.NotNull(connector, "connector");
			AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");

			return connector;
		}
	}
}
