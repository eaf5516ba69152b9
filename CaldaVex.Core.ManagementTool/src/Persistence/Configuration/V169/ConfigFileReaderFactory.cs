/*
 * Creates staging configuration readers from a stream. It loads the whole XML document up front,
 * closes the stream, and wraps XML parse errors as DataReadException with reason BadFormat.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V167;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            // A null stream is rejected before any loading is attempted.
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                // The whole document is read into memory here, and the reader it is handed to
                // never touches the stream again.
                var document = XDocument.Load(fileStream);

                // The stream is disposed only after a successful load. If Load throws, control
                // leaves before this line.
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (XmlException xmlException)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. " +
                                                                            "See the inner exception for details.",
                    xmlException,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
