/*
 * Turns a staging file stream into a reader. It checks that the stream is not null, loads the
 * whole stream as XML, disposes the stream once loading succeeds, and passes the document to a
 * StagingConfigFileReader. XML parse errors become BadFormat read failures.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V187
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        /// <inheritdoc />
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                var document = XDocument.Load(fileStream);
                // On an XmlException this line is never reached and the stream is not disposed, so
                // in that case the stream stays with the caller.
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch (XmlException ex)
            {
                const string Message = "Failed to read staging file as the file could not be parsed as an XML document. " +
                                       "See the inner exception for details.";
                throw new DataReadException<ReadConfigurationFailureReason>(Message, ex, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
