/*
 * Parses a staging configuration stream as XML and wraps the loaded document in the V31
 * StagingConfigFileReader; XML syntax errors become a DataReadException with reason BadFormat.
 */
using System.IO;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V31;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214
{
	internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
	{
		public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
		{
			AssertionHelper.NotNull<Stream>(fileStream, "fileStream");
			try
			{
				var document = System.Xml.Linq.XDocument.Load(fileStream);
				// XDocument.Load has already read the whole stream, so the reader keeps no stream
				// open.
				fileStream.Dispose();
				return new StagingConfigFileReader(document);
			}
			catch (System.Xml.XmlException ex)
			{
				throw new DataReadException<ReadConfigurationFailureReason>("Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}
	}
}
