/*
 * Turns a stream into a staging config reader. The whole stream is parsed as XML, and the loaded
 * document is then wrapped in a StagingConfigFileReader.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173
{
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;

    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                var stagingFile = XDocument.Load(fileStream);
                // The stream is disposed only after a successful load. If Load throws, this method
                // does not reach the disposal.
                fileStream.Dispose();

                return new StagingConfigFileReader(stagingFile);
            }
            catch (XmlException e)
            {
                // Only XML parse errors become BadFormat here. Other exceptions pass through
                // unwrapped.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
