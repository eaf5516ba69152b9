using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
    /// <summary>
    /// Default configuration provider that reads the default configuration once, using a default configuration reader.
    /// </summary>
    /// <typeparam name="TConfiguration">The data type of the configuration.</typeparam>
    /// <invariants>
    /// <invariant>defaultConfigurationReader != null</invariant>
    /// <invariant>fcfConfigurationEnvironment != null</invariant>
    /// </invariants>
    internal sealed class DefaultConfigurationProvider<TConfiguration> : IDefaultConfigurationProvider<TConfiguration> where TConfiguration : class
    {
        private readonly IReader<IConfigurationEnvironment, TConfiguration> defaultConfigurationReader;
        private readonly IConfigurationEnvironment fcfConfigurationEnvironment;

        /// <summary>
        /// Lazy ensures the read starts only once; later calls get the same Task, including a
        /// faulted one, so a failed read is not retried.
        /// </summary>
        private readonly Lazy<Task> lazyInitializeConfiguration;

        /// <summary>
        /// Initialises a new instance of the <see cref="DefaultConfigurationProvider{TConfiguration}"/> class.
        /// </summary>
        /// <param name="defaultConfigurationReader">The default configuration reader.</param>
        /// <param name="fcfConfigurationEnvironment">The configuration environment to read the default configuration from.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="defaultConfigurationReader"/> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="fcfConfigurationEnvironment"/> is <see langword="null" />.</exception>
        public DefaultConfigurationProvider(IReader<IConfigurationEnvironment, TConfiguration> defaultConfigurationReader, IConfigurationEnvironment fcfConfigurationEnvironment)
        {
            AssertionHelper.NotNull(defaultConfigurationReader, nameof(defaultConfigurationReader));
            AssertionHelper.NotNull(fcfConfigurationEnvironment, nameof(fcfConfigurationEnvironment));

            this.defaultConfigurationReader = defaultConfigurationReader;
            this.fcfConfigurationEnvironment = fcfConfigurationEnvironment;

            // The read is not started here but on the first call to
            // InitializeDefaultConfigurationAsync.
            lazyInitializeConfiguration = new Lazy<Task>(LazyInitializeDefaultConfigurationAsync);
        }

        #region Implementation of IDefaultConfigurationProvider<out TConfiguration>

        /// <summary>
        /// Gets the default configuration.
        /// </summary>
        public TConfiguration DefaultConfiguration { get; private set; }

        /// <summary>
        /// Initialises the default configuration.
        /// </summary>
        /// <exception cref="InitializationException">Thrown if the default configuration reader has declared it not readable.</exception>
        /// <exception cref="InitializationException">Thrown if the default configuration reader encounters an error while reading.</exception>
        public Task InitializeDefaultConfigurationAsync()
        {
            // Every caller shares this Task; awaiting it rethrows any InitializationException
            // raised during the read.
            return lazyInitializeConfiguration.Value;
        }

        /// <summary>
        /// Returns the value of a property if its defined, otherwise falls back to the default configuration.
        /// </summary>
        /// <typeparam name="TProperty">The data type of the property.</typeparam>
        /// <param name="configuration">The configuration object containing the property.</param>
        /// <param name="propertySelector"> A callback function to retrieve the property to default.</param>
        /// <param name="propertyDescription"> The name of the property.</param>
        /// <returns> The property value on <paramref name="configuration" /> if its non-<see langword="null" />, otherwise on <see cref="DefaultConfiguration" />.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="configuration" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="propertySelector" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="propertyDescription" /> is <see langword="null" />.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the property value on <paramref name="configuration" /> is <see langword="null" /> and the default configuration is not loaded.</exception>
        public TProperty GetPropertyOrDefault<TProperty>(TConfiguration configuration, Func<TConfiguration, TProperty> propertySelector, string propertyDescription)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(propertySelector, nameof(propertySelector));
            AssertionHelper.NotNull(propertyDescription, nameof(propertyDescription));

            // Only null counts as undefined, so an empty string or a zero from a nullable value is
            // returned as is, with no fallback.
            var configurationPropertyValue = propertySelector(configuration);
            if (configurationPropertyValue == null)
            {
                Logger.Verbose("Fetching default value for property '{0}' as its value is not defined.", propertyDescription);

                // DefaultConfiguration stays null until the initialisation Task has finished, so
                // callers must await it before relying on the fallback.
                if (DefaultConfiguration == null)
                {
                    throw new InvalidOperationException("Cannot get the default value for property '" + propertyDescription + "' as the default configuration has not been loaded.");
                }

                // The default can itself be null; it is returned without any error, and the log
                // line prints it as "<null>".
                configurationPropertyValue = propertySelector(DefaultConfiguration);

                Logger.Info("Defaulted property '{0}' to value '{1}' from default configuration as its value was not defined.",
                            propertyDescription, configurationPropertyValue == null ? "<null>" : configurationPropertyValue.ToString());
            }

            return configurationPropertyValue;
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            return string.Format("[Default Configuration Provider: Reader='{0}', Environment='{1}']", defaultConfigurationReader, fcfConfigurationEnvironment);
        }

        #endregion

        /// <summary>
        /// Readability is checked before reading so an unreadable environment fails with the
        /// reader's rejection reasons instead of a read error.
        /// </summary>
        private async Task LazyInitializeDefaultConfigurationAsync()
        {
            // Check that the default configuration is read-able in the fcfConfigurationEnvironment.
            var readableStatus = await defaultConfigurationReader.IsReadableAsync(fcfConfigurationEnvironment);
            if (!readableStatus.IsReadable)
            {
                // Only the first rejection that carries an exception becomes the inner exception;
                // if none carries one, the inner exception is null.
                var firstExceptionIfAny = readableStatus.RejectedOperations.OfType<ReadOperationRejectionWithError>().Select(readOperationRejectionWithError => readOperationRejectionWithError.Exception).FirstOrDefault();
                throw new InitializationException("Cannot initialize default configuration as the configuration reader has declared the environment un-readable by rejecting read opeations '" + string.Join(", ", readableStatus.RejectedOperations) + "'.", firstExceptionIfAny);
            }

            // Read the read-only default configuration values using the reader.
            Logger.Verbose("Initializing default configuration provider by loading default configuration using reader '{0}' as the reader has declared the environment readable with state '{1}'.", defaultConfigurationReader, readableStatus);
            try
            {
                var readConfiguration = await defaultConfigurationReader.ReadAsync(fcfConfigurationEnvironment);
                // Set only after a successful read; if the read throws, DefaultConfiguration keeps
                // its previous value.
                DefaultConfiguration = readConfiguration.Data;

                Logger.Info("Read default configuration using reader '{0}' as '{1}' by executing operations '{2}' and rejecting operations '{3}'.", defaultConfigurationReader, DefaultConfiguration, string.Join(",", readConfiguration.ExecutedOperations), readConfiguration.RejectedOperations.Any() ? string.Join(",", readConfiguration.RejectedOperations) : "<none>");
            }
            catch (DataReadException<ReadConfigurationFailureReason> dataReadException)
            {
                throw new InitializationException(string.Format("Failed to initialize the default configuration as the reader '{0}' determined that it could read with state '{1}' but encountered an error during reading. See the exception for details.", defaultConfigurationReader, readableStatus), dataReadException);
            }
        }
    }
}
