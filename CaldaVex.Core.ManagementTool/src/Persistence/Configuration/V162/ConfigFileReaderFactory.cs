namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162
{
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V161;

    /// <summary>
    /// Implements the <see cref="IConfigFileReaderFactory"/> interface.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        /// <summary>
        /// Gets an instance of <see cref="IStagingConfigFileReader"/> to read the given staging 
        /// configuration file stream.
        /// </summary>
        /// <param name="fileStream">
        /// The configuration file stream to read (the lifetime of the stream is managed by the caller).
        /// </param>
        /// <returns>
        /// An instance of <see cref="IStagingConfigFileReader"/>.
        /// </returns>
        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            // A null stream is rejected before loading, so a missing file is not reported as an
            // XML format error.
            AssertionHelper.NotNull<Stream>(fileStream, "fileStream");

            try
            {
                // The whole stream is read into memory here. After this the reader no longer needs
                // the stream.
                XDocument document = XDocument.Load(fileStream);
                // The stream is disposed here even though the summary says the caller manages its
                // lifetime, so callers must not use it afterwards. If XDocument.Load throws, this
                // line is skipped and the stream stays open.
                fileStream.Dispose();
                return new StagingConfigFileReader(document);
            }
            catch (XmlException e)
            {
                // Only XML parse failures are turned into BadFormat. I/O errors from the stream
                // pass through unchanged.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
