using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171
{
    /// <summary>
    /// Builds staging config readers from streams; XML syntax errors become BadFormat read exceptions.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        /// <summary>
        /// Takes ownership of the stream: it is disposed after a successful load. If the load
        /// fails, the stream is not disposed here.
        /// </summary>
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                var document = XDocument.Load(fileStream);
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (XmlException xmlException)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", xmlException, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
