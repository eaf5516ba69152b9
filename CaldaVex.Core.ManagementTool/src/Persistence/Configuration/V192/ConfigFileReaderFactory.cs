#region Using Directives

using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192
{
   /// <summary>
   ///    Default implementation of <see cref="IConfigFileReaderFactory" />.
   ///    Added in <see cref="CaldaVex.Core.ManagementTool.Persistence.Configuration.XmlConfigurationSchema.V192" />.
   /// </summary>
   internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
   {
      #region Public Instance Methods

      /// <summary>
      ///    Gets the <see cref="IStagingConfigFileReader" /> that reads the staging configuration file from
      ///    <paramref name="fileStream" />.
      /// </summary>
      /// <param name="fileStream">
      ///    The <see cref="Stream" /> to read staging configuration from.
      /// </param>
      /// <returns>
      ///    The reader that reads the staging configuration file in <paramref name="fileStream" />.
      /// </returns>
      public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
      {
         // Rejects a null stream before any parsing is attempted.
         AssertionHelper.NotNull(fileStream, "fileStream");

         try
         {
            // Reads and parses the whole stream into memory. After this the reader no longer
            // depends on the stream.
            var document = XDocument.Load(fileStream);

            // The stream is disposed only on success. If parsing throws, control skips this line
            // and the stream is left for the caller to close.
            fileStream.Dispose();
            // The reader receives only the parsed document, never the stream, so disposing the
            // stream first is safe.
            return new StagingConfigFileReader(document);
         }
         catch (XmlException e)
         {
            // Only XmlException is translated into BadFormat. Other failures, such as I/O errors
            // while reading the stream, propagate unchanged. The original exception is kept as the
            // inner exception for diagnosis.
            throw new DataReadException<ReadConfigurationFailureReason>(
               "Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
               e, ReadConfigurationFailureReason.BadFormat);
         }
      }

      #endregion
   }
}
