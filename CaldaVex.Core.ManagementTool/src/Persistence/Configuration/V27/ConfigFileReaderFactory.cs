/*
 * Parses a staging config file stream into an XML document and passes that document to a staging
 * config file reader. If the content is not well-formed XML, the caller gets a DataReadException
 * with reason BadFormat instead of an XmlException.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                // XDocument.Load reads the whole stream up front, so the stream can be released
                // before the reader is built.
                var document = XDocument.Load(fileStream);

                // Close stream so that file isn't locked after reading
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (XmlException e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
