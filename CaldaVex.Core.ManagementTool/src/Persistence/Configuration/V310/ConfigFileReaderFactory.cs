/*
 * Parses a staging configuration stream as XML and wraps the resulting document in the V39 staging
 * reader. XML syntax errors become a configuration read failure tagged BadFormat, while other
 * exceptions pass through unchanged.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V39;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");
            try
            {
                XDocument document = XDocument.Load(fileStream);
                // The stream is disposed only after a successful load; if parsing throws,
                // disposing it is left to the caller.
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch (XmlException ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
