/*
 * Abstracts checking that a file exists and opening read or write streams by path.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	internal interface IConfigurationEnvironment
	{
		bool FileExists(string path);

		Stream OpenFileForReading(string path);

		Stream OpenFileForWriting(string path);
	}
}
