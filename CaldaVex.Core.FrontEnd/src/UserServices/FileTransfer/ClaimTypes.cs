/*
 * Claim type URIs that name a file id, a chat id and a user photo id in a claims identity.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    public static class ClaimTypes
    {

        public const string FileId = "http://schemas.caldavexsoft.com/identity/claims/fileid";
        public const string ChatId = "http://schemas.caldavexsoft.com/identity/claims/chatid";
        public const string UserPhotoId = "http://schemas.caldavexsoft.com/identity/claims/userphotoid";
    }
}
