namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.FrontEnd.UserServices.Model;

    /// <summary>
    /// Saves a preferences package to the custom preferences environment, buffered by a timer: the
    /// package is converted to its stored form and written by a versioned writer. A failed write
    /// is logged; the next change schedules a new save.
    /// </summary>
    /// <typeparam name="TPreferencesPackage">The type of the package the model uses.</typeparam>
    /// <typeparam name="TWriteablePreferencesPackage">The type of the stored package.</typeparam>
    internal sealed class PreferencesPackageSaver<TPreferencesPackage, TWriteablePreferencesPackage> : AbstractBufferedPreferencesSaver<TPreferencesPackage>
        where TPreferencesPackage : class
    {
        private readonly IWriter<IWritableCustomPreferencesEnvironment, TWriteablePreferencesPackage> writer;
        private readonly IWritableCustomPreferencesEnvironment environment;
        private readonly IPreferencesPackageConverter<TPreferencesPackage, TWriteablePreferencesPackage> converter;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesPackageSaver{TPreferencesPackage, TWriteablePreferencesPackage}"/> class.
        /// </summary>
        /// <param name="scheduledTaskTimer">The timer that runs the buffered save.</param>
        /// <param name="writer">The writer of the stored package.</param>
        /// <param name="environment">The environment the package is written to.</param>
        /// <param name="converter">Converts the package the model uses to the stored package.</param>
        /// <param name="asyncOperationBuffer">The buffer the saves run in.</param>
        /// <param name="preferencesDescription">Describes the preferences, for logging.</param>
        public PreferencesPackageSaver(
            IScheduledTaskTimer scheduledTaskTimer,
            IWriter<IWritableCustomPreferencesEnvironment, TWriteablePreferencesPackage> writer,
            IWritableCustomPreferencesEnvironment environment,
            IPreferencesPackageConverter<TPreferencesPackage, TWriteablePreferencesPackage> converter,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            string preferencesDescription)
            : base(scheduledTaskTimer, asyncOperationBuffer, preferencesDescription)
        {
            AssertionHelper.NotNull(writer, nameof(writer));
            AssertionHelper.NotNull(environment, nameof(environment));
            AssertionHelper.NotNull(converter, nameof(converter));

            this.writer = writer;
            this.environment = environment;
            this.converter = converter;
        }

        /// <inheritdoc />
        protected override string SaveOperationDescription => "writing with writer '" + this.writer + "'";

        /// <inheritdoc />
        protected override async Task DoSavePreferences(TPreferencesPackage preferences)
        {
            try
            {
                await this.writer.WriteAsync(this.environment, this.converter.GetWriteablePreferences(preferences)).ConfigureAwait(false);
            }
            catch (DataWriteException<WritePreferencesFailureReason> writeException)
            {
                Logger.Error("Could not save {0} preferences '{1}' with writer '{2}'. See the exception for details.", writeException, PreferencesDescription, preferences, this.writer);
            }
        }
    }
}
