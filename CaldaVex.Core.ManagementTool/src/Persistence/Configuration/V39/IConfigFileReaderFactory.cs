/*
 * Creates a staging configuration reader over an already opened stream.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39
{
    internal interface IConfigFileReaderFactory
    {
        IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream);
    }
}
