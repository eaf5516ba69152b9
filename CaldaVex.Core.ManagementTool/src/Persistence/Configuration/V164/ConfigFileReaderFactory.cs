using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V163;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164
{
    /// <summary>
    /// Opens a staging file as XML and hands it to the V163 reader.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        /// <summary>
        /// Gets the staging configuration file reader.
        /// </summary>
        /// <param name="fileStream">Stream of the staging file to read.</param>
        /// <returns>The staging file reader for the configuration file provided.</returns>
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            // Check for null before the try block, so a null stream fails here and not as a read
            // error.
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                // The whole file is parsed before any setting is read, so malformed XML fails here
                // and not later in the reader.
                XDocument document = XDocument.Load(fileStream);
                // The stream is closed only after a successful load; if the XML fails to parse,
                // the caller still owns the stream and must close it.
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch (XmlException exception)
            {
                // Only XML parse errors are turned into BadFormat here; I/O errors reach the
                // caller as they are.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
