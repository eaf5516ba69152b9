/*
 * The base contract shared by the writer interfaces: SaveTo writes the edited configuration to the
 * given stream.
 */
using System.IO;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IConfigFileWriter
    {
        void SaveTo(Stream fileStream);
    }
}
