/*
 * Loads a stream fully as XML and wraps the document in the V171 staging reader, which checks the
 * document's structure only on first use.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V171;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                XDocument document = XDocument.Load(fileStream);
                // The stream is disposed only after a successful load. Only XmlException becomes
                // BadFormat; other exceptions propagate unchanged.
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (XmlException xmlException)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
                    xmlException,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
