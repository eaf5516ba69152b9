namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30
{
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using Common;
    using Common.Data;
    using Common.Runtime;

    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        /// <summary>
        /// This is the only place that builds a staging reader, and it always returns a V30
        /// reader. The stream is disposed after a successful load but left open if parsing fails.
        /// </summary>
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");
            try
            {
                XDocument document = XDocument.Load(fileStream);
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch (XmlException exception)
            {
                // Only XML parse errors are converted to BadFormat. Other stream errors, such as
                // I/O failures, propagate unchanged.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
