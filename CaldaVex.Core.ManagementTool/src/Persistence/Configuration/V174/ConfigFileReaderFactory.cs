/*
 * Turns a stream into a staging config reader by loading it as an XML document, disposing the
 * stream, and wrapping the document in the V162 StagingConfigFileReader. Only malformed XML is
 * reported here, as a BadFormat DataReadException. Missing elements or attributes surface later,
 * when the reader is first queried.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V162;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                var document = XDocument.Load(fileStream);
                // The stream is disposed after a successful load because the reader only works on
                // the in-memory document.
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch (XmlException exception)
            {
                // Only XmlException is converted. Other exceptions from loading, such as I/O
                // errors, propagate unchanged.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
