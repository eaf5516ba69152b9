/*
 * Loads a staging configuration stream fully into an XML document and hands that document to a new
 * StagingConfigFileReader, turning XML parse errors into a DataReadException with reason
 * BadFormat.
 */
using System.IO;
using System.Xml;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177
{
    /// <summary>
    /// Provides a class to get instances of staging file parsers.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        /// <inheritdoc />
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                XDocument configDocument = XDocument.Load(fileStream);

                // The stream is disposed only after the whole document is in memory, so the
                // returned reader works solely on the XDocument.
                fileStream.Dispose();

                return new StagingConfigFileReader(configDocument);
            }
            catch (XmlException e)
            {
                // Only XmlException is translated here, keeping the parser error as the inner
                // exception; any other exception from loading propagates unchanged.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat
                );
            }
        }
    }
}
