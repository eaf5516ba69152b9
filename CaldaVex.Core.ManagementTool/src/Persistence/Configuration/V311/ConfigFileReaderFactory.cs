using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311
{
    /// <summary>
    /// Factory to create config file readers.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        /// <summary>
        /// Gets a staging config file reader.
        /// </summary>
        /// <param name="fileStream">File stream to use as content.</param>
        /// <returns>Staging config file reader.</returns>
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            // Fails fast on a null stream, before any parsing.
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                // The whole document is loaded into memory now, so the reader never touches the
                // stream again.
                var document = XDocument.Load(fileStream);

                // The stream is disposed only on success. If XDocument.Load throws, the stream
                // stays open and the caller still owns it.
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (XmlException ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
                    ex,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
