/*
 * Parses a staging config stream into an XDocument and wraps it in a StagingConfigFileReader. A
 * null stream is rejected up front, and the stream is disposed after a successful load, so the
 * caller must not reuse it.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.ManagementTool.Model;

    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, nameof(fileStream));
            try
            {
                XDocument document = XDocument.Load(fileStream);
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch (XmlException ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", 
                    ex, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
