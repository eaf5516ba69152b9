/*
 * Loads a staging configuration stream as an XML document and wraps it in a
 * StagingConfigFileReader. XML parse errors become a DataReadException with reason BadFormat.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V26;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29
{
	internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
	{
		public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
		{
			AssertionHelper.NotNull(fileStream, "fileStream");

			try
			{
				var document = XDocument.Load(fileStream);
				// The stream is disposed only after a successful load. If parsing throws, the
				// stream stays open and the caller must dispose it.
				fileStream.Dispose();
				return new StagingConfigFileReader(document);
			}
			catch(XmlException ex)
			{
				throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}
	}
}
