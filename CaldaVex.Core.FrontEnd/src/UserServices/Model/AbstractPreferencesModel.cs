using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Implements an <see cref="IPreferencesModel" /> using the specified preferences package loader and saver.
    /// </summary>
    /// <typeparam name="TPreferencesPackage">
    /// The type of the preferences package.
    /// </typeparam>
    internal abstract class AbstractPreferencesModel<TPreferencesPackage> : IPreferencesModel
    {
        /// <summary>
        /// One factory is shared by every instance of a given closed generic type; its transitions
        /// are set once in the static constructor.
        /// </summary>
        private static readonly StateMachineFactory<PreferencesModelState> StateMachineFactory = new StateMachineFactory<PreferencesModelState>(PreferencesModelState.Initial);

        private readonly StateMachine<PreferencesModelState> stateMachine;
        private readonly IPreferencesPackageLoader<TPreferencesPackage> preferencesPackageLoader;
        private readonly IPreferencesSaver<TPreferencesPackage> preferencesPackageSaver;
        private readonly string description;

        /// <summary>
        /// Initializes the instance from the preferences package.
        /// </summary>
        /// <param name="preferencesPackage">
        /// The <see cref="TPreferencesPackage" />.
        /// </param>
        protected abstract void InitializeFromPreferencesPackage(TPreferencesPackage preferencesPackage);

        /// <summary>
        /// Initializes the instance with default values.
        /// </summary>
        protected abstract void InitializeDefaults();

        /// <summary>
        /// Allowed transitions: Initial to Initializing, Initializing to Initialized, and any of
        /// these to Disposed. No path leads back, so a model initializes at most once.
        /// </summary>
        static AbstractPreferencesModel()
        {
            StateMachineFactory
                .When(PreferencesModelState.Initial)
                .CanTransition(PreferencesModelState.Initializing)
                .CanTransition(PreferencesModelState.Disposed);

            StateMachineFactory
                .When(PreferencesModelState.Initializing)
                .CanTransition(PreferencesModelState.Initialized)
                .CanTransition(PreferencesModelState.Disposed);

            StateMachineFactory
                .When(PreferencesModelState.Initialized)
                .CanTransition(PreferencesModelState.Disposed);
        }

        /// <summary>
        /// Creates an instantiation of an AbstractPreferencesModel.
        /// </summary>
        /// <param name="preferencesPackageLoader">
        /// The <see cref="IPreferencesPackageLoader<T>" />.
        /// </param>
        /// <param name="preferencesPackageSaver">
        /// The <see cref="IPreferencesSaver<T>" />.
        /// </param>
        /// <param name="description">
        /// A description of the preferences model.
        /// </param>
        protected AbstractPreferencesModel(
            IPreferencesPackageLoader<TPreferencesPackage> preferencesPackageLoader,
            IPreferencesSaver<TPreferencesPackage> preferencesPackageSaver,
            string description)
        {
            AssertionHelper.NotNull(preferencesPackageLoader, "preferencesPackageLoader");
            AssertionHelper.NotNull(preferencesPackageSaver, "preferencesPackageSaver");
            AssertionHelper.NotNull(description, "description");

            stateMachine = StateMachineFactory.CreateStateMachine();
            stateMachine.StateChanged += OnStateChanged;
            this.preferencesPackageLoader = preferencesPackageLoader;
            this.preferencesPackageSaver = preferencesPackageSaver;
            this.description = description;
        }

        /// <summary>
        /// Disposes the instance and any resources that it may be holding.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initializes the model from the preferences package loaded from the preferences file.
        /// </summary>
        public async Task InitializeAsync()
        {
            // Checked before the transition so a disposed model reports ObjectDisposedException
            // instead of the "already initialized" error.
            AssertNotDisposed("initialize " + description);

            // The transition fails when already Initializing or Initialized, so a second
            // concurrent call throws rather than loading twice.
            if (!stateMachine.Transition(PreferencesModelState.Initializing))
            {
                throw new InvalidOperationException("Cannot initialize " + description + " as it has already been initialized.");
            }

            var preferencesPackage = await preferencesPackageLoader.LoadPackageAsync();

            // If this was the first ever start of the application then there will be no package and the defaults should be used.
            if (preferencesPackage == null)
            {
                Logger.Verbose("Initializing {0} using default values as no preferences package was loaded.", description);
                // A missing package, as on first start, means defaults, not an error.
                InitializeDefaults();
            }
            else
            {
                Logger.Verbose("Handling completion of loading of preferences package for {0} by initializing preferences model.", description);
                InitializeFromPreferencesPackage(preferencesPackage);
            }

            // If Dispose ran during the load this transition is refused, so a disposed model stays
            // disposed.
            stateMachine.Transition(PreferencesModelState.Initialized);
        }

        /// <summary>
        /// Writes the pending preferences to the preferences package saver, guaranteeing no pending updates
        /// remain unwritten by the time the <see cref="AbstractPreferencesModel{TPreferencesPackage}" /> is disposed.
        /// </summary>
        /// <inheritdoc />
        public async Task SavePendingUpdatesAsync()
        {
            // Saving before initialization completes throws, since no package has been loaded yet.
            AssertInitialized("save pending updates on " + description);
            
            await preferencesPackageSaver.FlushAsync();
        }

        /// <summary>
        /// Disposes the instance and any resources that it may be holding.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A failed transition means the model is already disposed, which makes Dispose
            // idempotent.
            if (!stateMachine.Transition(PreferencesModelState.Disposed))
            {
                return;
            }

            stateMachine.StateChanged -= OnStateChanged;

            preferencesPackageSaver.Dispose();
        }

        /// <summary>
        /// Writes the specified preferences package to the <see cref="preferencesPackageSaver" />.
        /// </summary>
        /// <param name="preferencesPackage">
        /// The <see cref="TPreferencesPackage" />.
        /// </param>
        protected void SavePreferencesPackage(TPreferencesPackage preferencesPackage)
        {
            // Cast to object so the null check also compiles for unconstrained generic types.
            AssertionHelper.NotNull<object>(preferencesPackage, "preferencesPackage");

            preferencesPackageSaver.SchedulePreferencesSave(preferencesPackage);
        }

        /// <summary>
        /// Asserts that the object has not been disposed. If it has been disposed then an <see cref="ObjectDisposedException" />
        /// is thrown.
        /// </summary>
        /// <param name="operationDescription">
        /// The description of the operation that is being attempted.
        /// </param>
        protected void AssertNotDisposed(string operationDescription)
        {
            if (stateMachine.State == PreferencesModelState.Disposed)
            {
                throw new ObjectDisposedException(description, "Cannot " + operationDescription + " as this instance has been disposed.");
            }
        }

        /// <summary>
        /// Asserts that the object has been initialized. If it has not then an <see cref="InvalidOperationException" />
        /// is thrown.
        /// </summary>
        /// <param name="operationDescription">
        /// The description of the operation that is being attempted.
        /// </param>
        protected void AssertInitialized(string operationDescription)
        {
            AssertNotDisposed(operationDescription);

            if (stateMachine.State != PreferencesModelState.Initialized)
            {
                throw new InvalidOperationException("Cannot " + operationDescription + " as this instance is not initialized.");
            }
        }

        /// <summary>
        /// Handles the state changed event.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="stateChangedEventArgs">
        /// The <see cref="StateChangedEventArgs{TState}" />.
        /// </param>
        protected virtual void OnStateChanged(object sender, StateChangedEventArgs<PreferencesModelState> stateChangedEventArgs)
        {
        }
    }
}
