/*
 * Turns a raw stream into a staging config reader by loading it as an XML document and wrapping
 * that document in the StagingConfigFileReader from the V173 namespace. No settings are read until
 * that reader is first queried.
 */
using System.IO;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V173;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193
{
    /// <summary>
    /// 19.3 specific implementation of <see cref="IConfigFileReaderFactory"/>.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        #region IConfigFileReaderFactory Implementation

        public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
        {
            AssertionHelper.NotNull(fileStream, "fileStream");

            try
            {
                // Load reads the whole stream, and the stream is then disposed, so callers must
                // not use it after a successful call. Only XmlException is turned into BadFormat;
                // other exceptions, such as I/O errors, propagate unwrapped.
                var document = System.Xml.Linq.XDocument.Load(fileStream);
                fileStream.Dispose();

                return new StagingConfigFileReader(document);
            }
            catch (System.Xml.XmlException x)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", x, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion
    }
}
