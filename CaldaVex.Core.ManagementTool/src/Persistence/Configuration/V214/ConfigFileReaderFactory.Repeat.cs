/*
 * Parses a staging configuration stream as XML and hands the loaded document to a
 * StagingConfigFileReader, which reads settings from it on demand. A null stream is rejected
 * first, and malformed XML becomes a DataReadException tagged BadFormat that wraps the
 * XmlException.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214
{
    internal sealed class ConfigFileReaderFactory: IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                var document = XDocument.Load(fileStream);
                // The stream is disposed only after a successful load, because the reader works
                // from the in-memory XDocument.
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (XmlException e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
