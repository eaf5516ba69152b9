/*
 * Parses a staging configuration stream as XML and wraps the loaded document in a
 * StagingConfigFileReader. An XmlException from parsing becomes a DataReadException with the
 * BadFormat reason, and the original exception is kept as the inner exception.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161
{
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                var document = XDocument.Load(fileStream);
                // The stream is disposed only after XDocument.Load succeeds. If parsing throws,
                // the catch block leaves the stream undisposed.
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
