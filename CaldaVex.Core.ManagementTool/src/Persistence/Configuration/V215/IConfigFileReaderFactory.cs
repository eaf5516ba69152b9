/*
 * A factory contract that builds a staging config reader from an open stream.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    internal interface IConfigFileReaderFactory
    {
        IStagingConfigFileReader GetStagingConfigFileReader(Stream fileStream);
    }
}
