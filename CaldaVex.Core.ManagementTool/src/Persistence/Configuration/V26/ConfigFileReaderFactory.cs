/*
 * Turns a configuration file stream into a staging reader by parsing it as XML; malformed XML is
 * reported as a BadFormat DataReadException.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26
{
	internal sealed class ConfigFileReaderFactory : IConfigFileReaderFactory
	{
		public IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream)
		{
			AssertionHelper.NotNull(fileStream, "fileStream");

			try
			{
				var document = XDocument.Load(fileStream);
				// The stream is disposed only after a successful load; when Load throws, disposal
				// is left to the caller.
				fileStream.Dispose();
				return new StagingConfigFileReader(document);
			}
			catch (XmlException exception)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Failed to read staging file as the file could not be parsed as an XML document. See the inner exception for details.",
					exception, ReadConfigurationFailureReason.BadFormat
				);
			}
		}
	}
}
