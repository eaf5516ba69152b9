/*
 * Builds the staging configuration reader from a stream. It parses the stream as XML, disposes the
 * stream after a successful load, and returns a V30 StagingConfigFileReader over the parsed
 * document, so settings are read only on first use. XML syntax errors become DataReadException
 * with reason BadFormat, and other exceptions pass through unwrapped.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V30;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                XDocument doc = XDocument.Load(fileStream);
                fileStream.Dispose();
                return new StagingConfigFileReader(doc);
            }
            catch (XmlException e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
