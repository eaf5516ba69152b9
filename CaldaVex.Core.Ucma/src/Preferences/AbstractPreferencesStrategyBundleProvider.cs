/*
 * Builds a bundle of preference load/save strategies once the local endpoint is ready, and
 * publishes it. The constructor checks every argument and subscribes to two events on the local
 * endpoint resolver: DependencyAvailable and EndpointEstablished. The
 * waitForLocalEndpointEstablishment flag decides which of the two handlers builds the bundle; the
 * other handler only logs. Building calls the subclass's CreatePreferencesStrategyBundle, stores
 * the result in Dependency, completes Promise and raises DependencyAvailable. Dispose detaches
 * both handlers and removes this provider's entry from the local preferences repository.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Preferences.Contacts;
using CaldaVex.Core.Ucma.Preferences.Database;
using CaldaVex.Core.Ucma.Preferences.Filters;
using CaldaVex.Core.Ucma.Preferences.Groups;
using CaldaVex.Core.Ucma.Preferences.Invitations;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Preferences
{
	/// <summary>
	/// Builds the preferences strategy bundle once the local endpoint is available, or once it is
	/// established when so configured, and publishes it through Dependency, Promise and
	/// DependencyAvailable.
	/// </summary>
	internal abstract class AbstractPreferencesStrategyBundleProvider : IPreferencesStrategyBundleProvider, IDependencyResolver<IPreferencesStrategyBundle>, IDisposable
	{
		/// <summary>
		/// These disabled strategies are static, so every provider instance and subclass shares the
		/// same objects for a bundle to use.
		/// </summary>
		protected static IDockStructureLoadSaveStrategy GroupChatDisabledDockStructureLoadSaveStrategy { get; } = new GroupChatDisabledDockStructureLoadSaveStrategy();

		protected static IContactPreferencesLoadSaveStrategy DisabledContactPreferencesLoadSaveStrategy { get; } = new DisabledContactPreferencesLoadSaveStrategy();

		protected static IGroupPreferencesLoadSaveStrategy DisabledGroupPreferencesLoadSaveStrategy { get; } = new DisabledGroupPreferencesLoadSaveStrategy();

		protected static IFilterPreferencesLoadSaveStrategy DisabledFilterPreferencesLoadSaveStrategy { get; } = new DisabledFilterPreferencesLoadSaveStrategy();

		protected static IInvitationPreferencesLoadSaveStrategy DisabledInvitationPreferencesLoadSaveStrategy { get; } = new DisabledInvitationPreferencesLoadSaveStrategy();

		protected static ICustomPreferencesLoadSaveStrategy DisabledCustomPreferencesStrategy { get; } = new DisabledCustomPreferencesStrategy();

		/// <summary>
		/// When true, EndpointEstablished triggers the build; when false, the resolver's
		/// DependencyAvailable does.
		/// </summary>
		private readonly bool waitForLocalEndpointEstablishment;

		/// <summary>
		/// The bool result only marks completion; Promise exposes it as a plain Task.
		/// </summary>
		private readonly TaskCompletionSource<bool> dependencyTaskCompletionSource;

		protected SupportedModalities SupportedModalities { get; }

		protected SupportedPreferences SupportedPreferences { get; }

		protected ISimpleAsyncOperationBuffer AsyncOperationBuffer { get; }

		protected IOrderingIdProvider MessageOrderingIdProvider { get; }

		protected IFilterPreferenceConverter FilterPreferenceConverter { get; }

		protected IEndpointResolver<IWrappedLocalEndpoint> LocalEndpointResolver { get; }

		protected IGroupChatEndpointResolver<IWrappedGroupChatEndpoint> GroupChatEndpointResolver { get; }

		protected ILocalPreferencesRepository LocalPreferencesRepository { get; }

		protected string LocalRepositoryEndpointId { get; }

		protected IRemotePreferencesRepository RemotePreferencesRepository { get; }

		protected ISequenceIdManager SequenceIdManager { get; }

		public event EventHandler<EventArgs> DependencyAvailable;

		/// <summary>
		/// Dependency stays null until the first publish and is replaced on each later publish.
		/// </summary>
		public IPreferencesStrategyBundle Dependency { get; private set; }

		public Task Promise
		{
			get
			{
				return this.dependencyTaskCompletionSource.Task;
			}
		}

		protected AbstractPreferencesStrategyBundleProvider(ISequenceIdManager sequenceIdManager, ILocalPreferencesRepository localPreferencesRepository, IRemotePreferencesRepository remotePreferencesRepository, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, ISimpleAsyncOperationBuffer asyncOperationBuffer, IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver, IGroupChatEndpointResolver<IWrappedGroupChatEndpoint> groupChatEndpointResolver, IUniqueIdProvider uniqueIdProvider, IOrderingIdProvider messageOrderingIdProvider, IFilterPreferenceConverter filterPreferenceConverter, bool waitForLocalEndpointEstablishment)
		{
			// All argument checks run before any assignment or subscription, so a failing check
			// leaves no handler attached to the resolver.
			AssertionHelper.NotNull(sequenceIdManager, "sequenceIdManager");
			AssertionHelper.NotNull(localPreferencesRepository, "localPreferencesRepository");
			AssertionHelper.NotNull(remotePreferencesRepository, "remotePreferencesRepository");
			AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
			AssertionHelper.NotNull(localEndpointResolver, "localEndpointResolver");
			AssertionHelper.NotNull(groupChatEndpointResolver, "groupChatEndpointResolver");
			AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
			AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
			AssertionHelper.NotNull(filterPreferenceConverter, "filterPreferenceConverter");
			// The modalities are validated first because the preference check that follows is made
			// against them.
			CollaborationAssertionHelper.ValidModalities(supportedModalities);
			UcmaAssertionHelper.ValidPreferencesForModalities(supportedModalities, supportedPreferences);
			this.SupportedModalities = supportedModalities;
			this.SupportedPreferences = supportedPreferences;
			this.AsyncOperationBuffer = asyncOperationBuffer;
			this.SequenceIdManager = sequenceIdManager;
			this.LocalPreferencesRepository = localPreferencesRepository;
			this.RemotePreferencesRepository = remotePreferencesRepository;
			this.LocalEndpointResolver = localEndpointResolver;
			this.GroupChatEndpointResolver = groupChatEndpointResolver;
			this.FilterPreferenceConverter = filterPreferenceConverter;
			// Both events are always subscribed, whatever the flag; each handler reads the flag to
			// decide whether to act.
			this.LocalEndpointResolver.DependencyAvailable += new EventHandler<EventArgs>(this.OnLocalEndpointAvailable);
			this.LocalEndpointResolver.EndpointEstablished += new EventHandler<EventArgs>(this.OnLocalEndpointEstablished);
			// Each provider gets its own ID in the local repository, and that entry is removed on
			// dispose.
			this.LocalRepositoryEndpointId = uniqueIdProvider.GetNewUniqueId();
			this.waitForLocalEndpointEstablishment = waitForLocalEndpointEstablishment;
			// Promise completes only when the bundle is first published; it never faults or
			// cancels.
			this.dependencyTaskCompletionSource = new TaskCompletionSource<bool>();
			this.MessageOrderingIdProvider = messageOrderingIdProvider;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Called with false, this does nothing; all cleanup happens on the disposing path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			// A new delegate removes the earlier one because delegates compare equal by target and
			// method.
			this.LocalEndpointResolver.DependencyAvailable -= new EventHandler<EventArgs>(this.OnLocalEndpointAvailable);
			this.LocalEndpointResolver.EndpointEstablished -= new EventHandler<EventArgs>(this.OnLocalEndpointEstablished);
			// The removal task is not awaited, so Dispose returns before removal completes and any
			// failure goes unobserved.
			this.LocalPreferencesRepository.RemoveAsync(this.LocalRepositoryEndpointId);
		}

		private void OnLocalEndpointAvailable(object sender, EventArgs eventArgs)
		{
			// For example, with the flag false a DependencyAvailable event builds and publishes
			// here, while a later EndpointEstablished event only logs.
			if (!this.waitForLocalEndpointEstablishment)
			{
				Logger.Verbose("Handling availability of local endpoint by creating and publishing preferences strategy bundle for preferences.");
				// If the event fires again, the bundle is rebuilt and replaced; TrySetResult keeps
				// the Promise completed only once.
				this.CreateAndPublishBundle();
				return;
			}
			Logger.Verbose("Skipping creating of preferences strategy bundle due to endpoint availability as the endpoint is required to be established.");
		}

		private void OnLocalEndpointEstablished(object sender, EventArgs eventArgs)
		{
			// With the flag true, this is the only path that builds, so nothing is published until
			// the endpoint is established.
			if (this.waitForLocalEndpointEstablishment)
			{
				Logger.Verbose("Handling establishment of local endpoint by creating and publishing preferences strategy bundle for preferences.");
				this.CreateAndPublishBundle();
				return;
			}
			Logger.Verbose("Skipping creating of preferences strategy bundle due to endpoint establishment as the bundle has already been made available.");
		}

		/// <summary>
		/// The bundle is built and published on whatever thread raised the resolver event, so
		/// subscribers run on that thread too.
		/// </summary>
		private void CreateAndPublishBundle()
		{
			// Dependency is set before the Promise completes and the event is raised, so waiting
			// callers and subscribers can read it.
			IPreferencesStrategyBundle preferencesStrategyBundle = this.CreatePreferencesStrategyBundle();
			this.Dependency = preferencesStrategyBundle;
			this.dependencyTaskCompletionSource.TrySetResult(true);
			// Unlike the Promise, this event is raised again on every rebuild, with the provider
			// as sender.
			EventUtilities.SafeRaise(this, ref this.DependencyAvailable, EventArgs.Empty);
		}

		/// <summary>
		/// Subclasses build the bundle from the protected properties and shared disabled
		/// strategies; it may be called more than once, with each result replacing Dependency.
		/// </summary>
		protected abstract IPreferencesStrategyBundle CreatePreferencesStrategyBundle();
	}
}
