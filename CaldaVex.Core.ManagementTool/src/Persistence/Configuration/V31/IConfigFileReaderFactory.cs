/*
 * A factory contract that opens a staging config reader over a stream the caller supplies.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31
{
    internal interface IConfigFileReaderFactory
    {
        IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream);
    }
}
