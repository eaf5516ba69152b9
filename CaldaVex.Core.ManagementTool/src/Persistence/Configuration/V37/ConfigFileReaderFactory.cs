/*
 * Loads a stream as an XML document and wraps it in a staging file reader. XML parse failures are
 * reported as BadFormat.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37 {
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream) {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try {
                var document = XDocument.Load(fileStream);

                // The stream is disposed only after a successful load. When Load throws, the
                // stream is not disposed here.
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            } catch(XmlException exception) {
                // Only XmlException is translated here; other exceptions, such as I/O errors,
                // propagate unchanged.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details."
                    , exception
                    , ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
