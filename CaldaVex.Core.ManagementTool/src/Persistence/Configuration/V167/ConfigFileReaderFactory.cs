/*
 * Loads a staging config stream as an XML document and wraps it in a reader. The stream is closed
 * once loading succeeds, and malformed XML becomes a DataReadException tagged BadFormat that
 * carries the XmlException along.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull<Stream>(fileStream, "fileStream");

            try
            {
                var document = XDocument.Load(fileStream);
                // Disposal happens only after a successful load, which has already read the whole
                // stream. If parsing throws, this method does not dispose the stream.
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch(XmlException e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
