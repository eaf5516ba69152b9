using System;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors.Dock.V191;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.Dock
 {
    /// <summary>
    /// Provides an <see cref="IConnector"/> that loads and saves dock structure custom preferences data.
    /// </summary>
    public sealed class DockStructureCustomPreferencesConnector
         : AbstractDecoratorConnector
     {
        /// <summary>
        /// The <see cref="StateMachineFactory{TState}"/> used to create <see cref="StateMachine{TState}"/> instances that work with <see cref="DockStructureCustomPreferencesConnector"/> instances.
        /// </summary>
        private static readonly StateMachineFactory<DockStructureCustomPreferencesConnectorState>
            StateMachineFactory;

        /// <summary>
        /// The <see cref="StateMachine{TState}"/> used by this instance.
        /// </summary>
        private readonly StateMachine<DockStructureCustomPreferencesConnectorState>
            stateMachine;

        /// <summary>
        /// The <see cref="IReadableCustomPreferencesEnvironment"/> to use when loading custom preferences.
        /// </summary>
        private readonly IReadableCustomPreferencesEnvironment
            readableCustomPreferencesEnvironment;

        /// <summary>
        /// The <see cref="IWritableCustomPreferencesEnvironment"/> to use when saving custom preferences.
        /// </summary>
        private readonly IWritableCustomPreferencesEnvironment
            writableCustomPreferencesEnvironment;

        /// <summary>
        /// The <see cref="IReader{TEnvironment,TData}"/> the reads user preferences.
        /// </summary>
        private readonly IReader<IReadableCustomPreferencesEnvironment, V191DockStructure>
            dockStructureReader;

        /// <summary>
        /// The <see cref="IWriter{TEnvironment,TData}"/> the writes user preferences.
        /// </summary>
        private readonly IWriter<IWritableCustomPreferencesEnvironment, V191DockStructure>
            dockStructureWriter;

        /// <summary>
        /// The <see cref="IDockStructureConverter{TWriteableDockStructure}"/> that converts to and from the <see cref="IDockStructure"/> and the dock structure format used for custom preferences.
        /// </summary>
        private readonly IDockStructureConverter<V191DockStructure>
            dockStructureConverter;

        /// <summary>
        /// Static initialize a <see cref="DockStructureCustomPreferencesConnector"/> instance.
        /// </summary>
        static DockStructureCustomPreferencesConnector()
        {
            // The state machine starts in Idle. The transition table is static, so every connector
            // instance shares the same rules.
            StateMachineFactory
                = new StateMachineFactory<DockStructureCustomPreferencesConnectorState>(
                    DockStructureCustomPreferencesConnectorState.Idle);
            // From Idle the connector may log on, log off or be disposed.
            StateMachineFactory
                .When(DockStructureCustomPreferencesConnectorState.Idle)
                .CanTransition(
                    DockStructureCustomPreferencesConnectorState.LoggedOn)
                .CanTransition(
                    DockStructureCustomPreferencesConnectorState.LoggedOff)
                .CanTransition(
                    DockStructureCustomPreferencesConnectorState.Disposed);
            // From LoggedOn the connector may only log off or be disposed. Because no transition
            // leads back to LoggedOn, a connector that has logged off cannot log on again.
            StateMachineFactory
                .When(DockStructureCustomPreferencesConnectorState.LoggedOn)
                .CanTransition(
                    DockStructureCustomPreferencesConnectorState.LoggedOff)
                .CanTransition(
                    DockStructureCustomPreferencesConnectorState.Disposed);
            // LoggedOff may only move to Disposed.
            StateMachineFactory
                .When(DockStructureCustomPreferencesConnectorState.LoggedOff)
                .CanTransition(
                    DockStructureCustomPreferencesConnectorState.Disposed);
        }

        /// <summary>
        /// Creates a new <see cref="DockStructureCustomPreferencesConnector"/> instance.
        /// </summary>
        /// <param name="connector">The <see cref="IShimmableConnector"/> to decorate with new dock structure custom preferences functionality.</param>
        /// <param name="dockStructureReaderWriterFactory">The <see cref="IDockStructureReaderWriterFactory{TWriteableDockStructure}"/> to use to create the dock structure related types required by this instance.</param>
        /// <param name="readableCustomPreferencesEnvironment">The <see cref="IReadableCustomPreferencesEnvironment"/> to use when loading custom preferences.</param>
        /// <param name="writableCustomPreferencesEnvironment">The <see cref="IWritableCustomPreferencesEnvironment"/> to use when saving custom preferences.</param>
        /// <exception cref="ArgumentException"><para><paramref name="connector"/> is <c>null</c>.</para>-or-<para><paramref name="dockStructureReaderWriterFactory"/> is <c>null</c>.</para><para><paramref name="readableCustomPreferencesEnvironment"/> is <c>null</c>.</para><para><paramref name="writableCustomPreferencesEnvironment"/> is <c>null</c>.</para></exception>
        public DockStructureCustomPreferencesConnector(
            IShimmableConnector connector,
            IDockStructureReaderWriterFactory<V191DockStructure>
                dockStructureReaderWriterFactory,
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
            IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment)
             : base(connector, "custom preferences dock structure connector")
        {
            // The decorated connector itself is checked by the base constructor.
            AssertionHelper.NotNull(
                dockStructureReaderWriterFactory,
                "dockStructureReaderWriterFactory");
            AssertionHelper.NotNull(
                readableCustomPreferencesEnvironment,
                "readableCustomPreferencesEnvironment");
            AssertionHelper.NotNull(
                writableCustomPreferencesEnvironment,
                "writableCustomPreferencesEnvironment");

            // Each instance gets its own state machine, which starts in Idle.
            stateMachine = StateMachineFactory.CreateStateMachine();

            // The reader, writer and converter all come from one factory, so they share the same
            // preferences key and dock format.
            dockStructureReader
                = dockStructureReaderWriterFactory.CreateReader();
            dockStructureWriter
                = dockStructureReaderWriterFactory.CreateWriter();
            dockStructureConverter
                = dockStructureReaderWriterFactory.CreateDockStructureConverter();

            this.readableCustomPreferencesEnvironment
                = readableCustomPreferencesEnvironment;
            this.writableCustomPreferencesEnvironment
                = writableCustomPreferencesEnvironment;
        }

        /// <inheritdoc />
        public override async Task<LogOnResult> LogOnAsync(
            ClaimsIdentity claimsIdentity,
            PresenceState? presenceState)
        {
            // The state changes only after the base log-on finishes. If the base call throws, the
            // state stays as it was, and loading and saving the dock stay blocked.
            LogOnResult logOnResult
                = await base.LogOnAsync(claimsIdentity, presenceState);
            // If this transition is not allowed from the current state, it fails after the base
            // connector has already logged on.
            stateMachine.Transition(
                DockStructureCustomPreferencesConnectorState.LoggedOn);
            return logOnResult;
        }

        /// <inheritdoc />
        public override async Task LogOffAsync()
        {
            // The base connector logs off first, and only then is this connector marked as
            // LoggedOff, so the state change follows a completed log-off.
            await base.LogOffAsync();

            stateMachine.Transition(
                DockStructureCustomPreferencesConnectorState.LoggedOff);
        }

        /// <inheritdoc />
        public override async Task<IDockStructure> LoadDockAsync(bool forceLatest)
        {
            // The disposed check runs before the log-on check, so a disposed connector reports
            // that it is disposed rather than that it is not logged on.
            AssertNotDisposed("load dock");
            AssertLoggedOn("load dock");

            // The readability check decides between "no saved dock" and a real error.
            ReadableStatus readableStatus
                = await dockStructureReader.IsReadableAsync(
                    readableCustomPreferencesEnvironment);
            // A missing, empty or unloadable preference is not treated as a failure: the caller
            // receives null and gets no exception.
            if (!readableStatus.IsReadable)
            {
                Logger.Verbose(
                    "Abandoning loading dock structure custom preferences as the reader reported readbility status of environment '{0}' as '{1}'.",
                    readableCustomPreferencesEnvironment,
                    readableStatus);
                return null;
            }

            // A failure after readability has been confirmed is reported as a
            // PreferencesLoadException with the Unknown reason.
            try
            {
                ReadResult<V191DockStructure> dockStructureReadResult
                    = await dockStructureReader.ReadAsync(
                        readableCustomPreferencesEnvironment);
                // The converter turns the stored format into the model dock structure, and that
                // model always has empty groups and filters.
                return dockStructureConverter.GetDockStructure(
                    dockStructureReadResult.Data);
            }
            catch (ArgumentException e)
            {
                // The reader throws ArgumentException when its own readability check fails, which
                // can happen if the stored value changes after the check above.
                throw new PreferencesLoadException(
                    "Could not load dock as the environment could not be read. See the inner exception for details.",
                    e,
                    PreferencesOperationFailureReason.Unknown);
            }
            catch (DataReadException<DockStructureReadFailureReason> e)
            {
                throw new PreferencesLoadException(
                    "Could not load dock as the environment could not be read. See the inner exception for details.",
                    e,
                    PreferencesOperationFailureReason.Unknown);
            }
        }

        /// <inheritdoc />
        public override async Task SaveDockAsync(IDockStructure dockStructure)
        {
            // Saving requires the same conditions as loading: the connector must not be disposed
            // and must be logged on.
            AssertNotDisposed("save dock");
            AssertLoggedOn("save dock");

            // Conversion runs inside the try block, so argument errors from it are also reported
            // as a PreferencesSaveException.
            try
            {
                // Only folders and contacts are carried over; the groups and filters of the model
                // dock are not stored.
                V191DockStructure writeableDockStructure
                    = dockStructureConverter.GetWriteableDockStructure(
                        dockStructure);

                await dockStructureWriter.WriteAsync(
                    writableCustomPreferencesEnvironment,
                    writeableDockStructure);
            }
            catch (ArgumentException e)
            {
                throw new PreferencesSaveException(
                    "Could not save dock as the environment could not be written to. See the inner exception for details.",
                    e,
                    PreferencesOperationFailureReason.Unknown);
            }
            catch (DataWriteException<DockStructureWriteFailureReason> e)
            {
                throw new PreferencesSaveException(
                    "Could not save dock as the environment could not be written to. See the inner exception for details.",
                    e,
                    PreferencesOperationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Asserts that this instance is logged on and throws an appropriate <see cref="PreferencesException"/> if it is not.
        /// </summary>
        /// <param name="operationDescription">A <see cref="string"/> describing the operation to include in the error message if an <see cref="PreferencesException"/> is thrown.</param>
        /// <exception cref="ArgumentException"><paramref name="operationDescription"/> is <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">This instance has been logged off.</exception>
        private void AssertLoggedOn(string operationDescription)
        {
            // Any state other than LoggedOn is rejected, so this covers Idle, LoggedOff and
            // Disposed alike.
            AssertionHelper.NotNull(operationDescription, "operationDescription");

            // The exception thrown is an InvalidOperationException rather than a
            // PreferencesException.
            if (stateMachine.State != DockStructureCustomPreferencesConnectorState.LoggedOn)
            {
                throw new InvalidOperationException(
                    $"Cannot {operationDescription} as this instance is not logged on.");
            }
        }
    }
}
