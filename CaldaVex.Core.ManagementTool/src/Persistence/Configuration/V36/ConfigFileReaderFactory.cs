/*
 * Loads a stream into an XDocument and wraps it in a StagingConfigFileReader. An XML parse failure
 * becomes a DataReadException with reason BadFormat, and other exceptions pass through unchanged.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36
{
    /// <summary>
    /// Builds the V36 staging reader from a stream.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                var document = XDocument.Load(fileStream);
                // XDocument.Load has read the whole stream by this point, so the stream is
                // disposed here. This is the only path that disposes it, so after an XmlException
                // the stream remains the caller's to close.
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
