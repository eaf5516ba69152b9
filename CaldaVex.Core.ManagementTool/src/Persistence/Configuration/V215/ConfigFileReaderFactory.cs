/*
 * Turns a staging configuration stream into a reader. The whole stream is parsed into an XML
 * document, the stream is disposed, and a reader from the V27 namespace is built over the parsed
 * document, so files handled by this V215 factory are read with the V27 reader.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V27;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        #region IConfigFileReaderFactory Methods

        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                var document = XDocument.Load(fileStream);
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (XmlException e)
            {
                // Parse failures surface as BadFormat, with the XmlException kept as the inner
                // exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion
    }
}
