using System;
using System.IO;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    /// <summary>
    /// Subclasses supply the document to save; this base only adds error wrapping around the write.
    /// </summary>
    internal abstract class AbstractXmlConfigFileWriter
    {
        /// <summary>
        /// Used only to name the file in the error message.
        /// </summary>
        private readonly string fileDescription;

        protected AbstractXmlConfigFileWriter(XDocument document, string fileDescription)
        {
            Document = document;
            this.fileDescription = fileDescription;
        }

        protected XDocument Document { get; }

        /// <summary>
        /// Saves the configuration file to the given output <see cref="Stream"/>.
        /// Exceptions thrown from the stream, if any, will be re-thrown as <see cref="DataWriteException{WriteConfigurationFailureReason}"/>.
        /// </summary>
        /// <param name="fileStream">the output configuration file stream to save the XML data in</param>
        /// <exception cref="DataWriteException{WriteConfigurationFailureReason}">in case there were issues writing the configuration file to the given <paramref name="fileStream"/></exception>
        /// <seealso cref="XDocument.Save(Stream)"/>
        public void SaveTo(Stream fileStream)
        {
            try
            {
                // The stream is not closed here; the caller keeps ownership of it.
                Document.Save(fileStream);
            }
            catch (Exception exception)
            {
                // Every exception from Save becomes this one type with reason
                // InvalidConfigurationDestination, whatever the cause, so callers need handle only
                // one type; the original stays as the inner exception.
                throw new DataWriteException<WriteConfigurationFailureReason>("Unable to save configuration file '" + fileDescription + "'. See the inner exception for details.", exception, WriteConfigurationFailureReason.InvalidConfigurationDestination);
            }
        }
    }
}
