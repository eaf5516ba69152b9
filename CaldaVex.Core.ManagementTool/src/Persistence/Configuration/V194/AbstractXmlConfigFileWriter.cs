/*
 * Base for writers that edit an XDocument held in memory and serialize it on request. Subclasses
 * change Document through the protected property, and SaveTo writes the whole document to a
 * stream. fileDescription only labels the error raised when saving fails.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    using System;
    using System.IO;
    using System.Xml.Linq;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.ManagementTool.Model;

    internal abstract class AbstractXmlConfigFileWriter
    {
        private readonly string fileDescription;

        protected AbstractXmlConfigFileWriter(XDocument document, string fileDescription)
        {
            Document = document;
            this.fileDescription = fileDescription;
        }

        protected XDocument Document { get; }

        /// <summary>
        /// The stream is written to but not closed or disposed here, so the caller keeps ownership
        /// of it.
        /// </summary>
        public void SaveTo(Stream fileStream)
        {
            try
            {
                Document.Save(fileStream);
            }
            catch(Exception ex)
            {
                // Any exception raised while saving is wrapped with reason
                // InvalidConfigurationDestination, and the original is kept as the inner
                // exception.
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    $"Unable to save configuration file '{fileDescription}'. See the inner exception for details.",
                    ex,
                    WriteConfigurationFailureReason.InvalidConfigurationDestination);
            }
        }
    }
}
