namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Model;

    /// <summary>
    /// Loads a preferences package from the custom preferences environment with a versioned reader
    /// and converts it to the package the model uses. When nothing readable is stored, or reading
    /// fails, the result is <see langword="null" /> and the model keeps its defaults.
    /// </summary>
    /// <typeparam name="TPreferencesPackage">The type of the package the model uses.</typeparam>
    /// <typeparam name="TWriteablePreferencesPackage">The type of the stored package.</typeparam>
    internal sealed class PreferencesPackageLoader<TPreferencesPackage, TWriteablePreferencesPackage> : IPreferencesPackageLoader<TPreferencesPackage>
        where TPreferencesPackage : class
    {
        private readonly IReader<IReadableCustomPreferencesEnvironment, TWriteablePreferencesPackage> reader;
        private readonly IReadableCustomPreferencesEnvironment environment;
        private readonly IPreferencesPackageConverter<TPreferencesPackage, TWriteablePreferencesPackage> converter;
        private readonly string preferencesDescription;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesPackageLoader{TPreferencesPackage, TWriteablePreferencesPackage}"/> class.
        /// </summary>
        /// <param name="reader">The reader of the stored package.</param>
        /// <param name="environment">The environment the package is read from.</param>
        /// <param name="converter">Converts the stored package to the package the model uses.</param>
        /// <param name="preferencesDescription">Describes the preferences, for logging.</param>
        public PreferencesPackageLoader(
            IReader<IReadableCustomPreferencesEnvironment, TWriteablePreferencesPackage> reader,
            IReadableCustomPreferencesEnvironment environment,
            IPreferencesPackageConverter<TPreferencesPackage, TWriteablePreferencesPackage> converter,
            string preferencesDescription)
        {
            AssertionHelper.NotNull(reader, nameof(reader));
            AssertionHelper.NotNull(environment, nameof(environment));
            AssertionHelper.NotNull(converter, nameof(converter));
            AssertionHelper.NotNull(preferencesDescription, nameof(preferencesDescription));

            this.reader = reader;
            this.environment = environment;
            this.converter = converter;
            this.preferencesDescription = preferencesDescription;
        }

        /// <summary>
        /// Loads the package, or returns <see langword="null" /> if none could be read.
        /// </summary>
        /// <returns>The loaded package, or <see langword="null" />.</returns>
        public async Task<TPreferencesPackage> LoadPackageAsync()
        {
            var readableStatus = await this.reader.IsReadableAsync(this.environment).ConfigureAwait(false);
            if (!readableStatus.IsReadable)
            {
                Logger.Info("Loading of {0} preferences has been abandoned as the reader '{1}' reported readability state '{2}'.", this.preferencesDescription, this.reader, readableStatus);
                return null;
            }

            try
            {
                var readResult = await this.reader.ReadAsync(this.environment).ConfigureAwait(false);
                Logger.Verbose("Loaded {0} preferences with result '{1}' using reader '{2}'.", this.preferencesDescription, readResult, this.reader);

                return this.converter.GetPreferencesPackage(readResult.Data);
            }
            catch (DataReadException<ReadPreferencesFailureReason> readException)
            {
                Logger.Error("Could not read {0} preferences as the reader '{1}' determined that it could read with state '{2}' but encountered an error during reading. See the exception for details.", readException, this.preferencesDescription, this.reader, readableStatus);
                return null;
            }
        }
    }
}
