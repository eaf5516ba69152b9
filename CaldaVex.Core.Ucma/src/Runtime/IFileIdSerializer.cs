/*
 * Converts file ids to strings and back again.
 */
using CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.Ucma.Runtime
{
    internal interface IFileIdSerializer
    {
        string Serialize(IFileId fileId);
        IFileId Deserialize(string serializedFileId);
    }
}
