/*
 * Declares asynchronous lookups of a directory user's email address, photo bytes, display name
 * paired with email, and phone numbers, each keyed by a user ID string.
 */
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    internal interface IActiveDirectoryUserAttributeProvider
    {
        Task<string> GetEmailAddressAsync( string userId );
        Task<byte[]> GetUserPhotoAsync( string userId );
        Task<EmailAddressDisplayNamePair> GetDisplayNameAndEmailAddressAsync( string userId );
        Task<PhoneNumbers> GetPhoneNumbersAsync( string userId );
    }
}
