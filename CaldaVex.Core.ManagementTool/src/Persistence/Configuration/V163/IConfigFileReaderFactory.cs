/*
 * Creates a staging config reader over a stream holding that file's contents.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163
{
	internal interface IConfigFileReaderFactory
	{
		IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream);
	}
}
