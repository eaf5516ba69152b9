/*
 * Converts photo ids to strings and back again.
 */
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Runtime
{
    internal interface IPhotoIdSerializer
    {
        string Serialize(IPhotoId photoId);

        IPhotoId Deserialize(string serializedPhotoId);
    }
}
