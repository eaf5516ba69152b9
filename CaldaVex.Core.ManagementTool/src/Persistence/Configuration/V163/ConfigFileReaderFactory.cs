using System.IO;
using System.Xml;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163
{
    /// <summary>
    /// Factory to create instances of <see cref="IConfigFileReader"/> for reading configuration from various sources.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        #region Methods

        /// <summary>
        /// Gets an instance of an <see cref="IStagingConfigFileReader"/> which can be used to retrieve settings from the non-schema-specific portion of the config file.
        /// </summary>
        /// <param name="fileStream">The staging config file stream to read from.</param>
        /// <returns>The <see cref="IStagingConfigFileReader"/>.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown when the input stream couldn't be parsed.</exception>
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            // Fails early on a null stream, before anything is loaded.
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                // Loads the whole document into memory, so the reader returned below no longer
                // needs the stream.
                var xdoc = XDocument.Load(fileStream);
                // The stream is disposed here after a successful load, so callers must not use it
                // afterwards.
                fileStream.Dispose();

                return new StagingConfigFileReader(xdoc);
            }
            catch (XmlException ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion Methods
    }
}
