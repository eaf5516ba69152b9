/*
 * Parses the whole stream into an XDocument, disposes the caller's stream once loading succeeds,
 * and wraps the document in a new StagingConfigFileReader. Malformed XML becomes a
 * DataReadException with BadFormat; other exceptions pass through unchanged.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188
{
	internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
	{
		#region IConfigFileReaderFactory Members

		public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
		{
			AssertionHelper.NotNull(fileStream, "fileStream");

			try
			{
				XDocument document = XDocument.Load(fileStream);
				fileStream.Dispose();

				return new StagingConfigFileReader(document);
			}
			catch (XmlException ex)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
					ex, 
					ReadConfigurationFailureReason.BadFormat);
			}
		}

		#endregion
	}
}
