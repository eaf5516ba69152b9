/*
 * Creates a reader for each of three older config file kinds, built over a stream holding that
 * file's contents.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
	internal interface IConfigFileReaderFactory
	{
		IAppConfigFileReader GetAppConfigFileReader(Stream fileStream);

		ILoggingConfigFileReader GetLoggingConfigFileReader(Stream fileStream);

		IWcfBehaviorsConfigFileReader GetWcfBehaviorsConfigFileReader(Stream fileStream);
	}
}
