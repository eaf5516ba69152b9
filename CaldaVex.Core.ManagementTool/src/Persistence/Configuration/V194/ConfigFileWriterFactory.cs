/*
 * Builds the writer for each kind of config file from a template stream. Every Get method parses
 * its stream into a fresh XDocument through LoadTemplateDocument and hands that document to the
 * matching writer. Because the stream is consumed and disposed, each call needs its own open
 * stream, and no two writers returned share a document.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    using System.IO;
    using System.Xml.Linq;

    internal sealed class ConfigFileWriterFactory : IConfigFileWriterFactory
    {
        public IStagingConfigFileWriter GetStagingConfigFileWriter(Stream fileStream)
        {
            XDocument document = LoadTemplateDocument(fileStream);
            return new StagingConfigFileWriter(document);
        }

        public IAppConfigFileWriter GetAppConfigFileWriter(Stream fileStream)
        {
            XDocument document = LoadTemplateDocument(fileStream);
            return new AppConfigFileWriter(document);
        }

        public ILoggingConfigFileWriter GetLoggingConfigFileWriter(Stream fileStream)
        {
            XDocument document = LoadTemplateDocument(fileStream);
            return new LoggingConfigFileWriter(document);
        }

        public IWcfBehaviorsConfigFileWriter GetWcfBehaviorsConfigFileWriter(Stream fileStream)
        {
            XDocument document = LoadTemplateDocument(fileStream);
            return new WcfBehaviorsConfigFileWriter(document);
        }

        public IWcfServicesConfigFileWriter GetWcfServicesConfigFileWriter(Stream fileStream)
        {
            XDocument document = LoadTemplateDocument(fileStream);
            return new WcfServicesConfigFileWriter(document);
        }

        public IWcfBindingsConfigFileWriter GetWcfBindingsConfigFileWriter(Stream fileStream)
        {
            XDocument document = LoadTemplateDocument(fileStream);
            return new WcfBindingsConfigFileWriter(document);
        }

        /// <summary>
        /// Disposes the stream only after a successful load. Unlike ConfigFileReaderFactory, an
        /// XmlException from a malformed template propagates unwrapped here, and the stream is then
        /// left open.
        /// </summary>
        private static XDocument LoadTemplateDocument(Stream fileStream)
        {
            XDocument document = XDocument.Load(fileStream);
            fileStream.Dispose();
            return document;
        }
    }
}
