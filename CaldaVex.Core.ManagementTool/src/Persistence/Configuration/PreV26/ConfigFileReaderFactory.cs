using System.IO;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
    /// <summary>
    /// A factory for returning a reader for a specified file type.
    /// </summary>
    internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
    {
        #region Implementation of IConfigFileReaderFactory

        /// <summary>
        /// Returns an instance of an App.config file reader.
        /// </summary>
        /// <param name="fileStream"> A stream representing a valid App.config file.</param>
        /// <returns> The reader.</returns>
        public IAppConfigFileReader GetAppConfigFileReader(Stream fileStream)
        {
            // The whole document is loaded into memory first, so the stream can be disposed before
            // the reader is built.
            var document = XDocument.Load(fileStream);
            // The factory takes ownership of the stream and disposes it; callers must not use it
            // afterwards. If Load throws, the stream is left open.
            fileStream.Dispose();
            return new AppConfigFileReader(document);
        }

        /// <summary>
        /// Returns an instance of a Logging.config file reader.
        /// </summary>
        /// <param name="fileStream"> A stream representing a valid Logging.config file.</param>
        /// <returns> The reader.</returns>
        public ILoggingConfigFileReader GetLoggingConfigFileReader(Stream fileStream)
        {
            var document = XDocument.Load(fileStream);
            fileStream.Dispose();
            return new LoggingConfigFileReader(document);
        }

        /// <summary>
        /// Returns an instance of a WcfBehaviors.config file reader.
        /// </summary>
        /// <param name="fileStream"> A stream representing a valid WcfBehaviors.config file.</param>
        /// <returns> The reader.</returns>
        public IWcfBehaviorsConfigFileReader GetWcfBehaviorsConfigFileReader(Stream fileStream)
        {
            var document = XDocument.Load(fileStream);
            fileStream.Dispose();
            return new WcfBehaviorsConfigFileReader(document);
        }

        #endregion
    }
}
