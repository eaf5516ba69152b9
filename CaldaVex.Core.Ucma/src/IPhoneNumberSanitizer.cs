/*
 * Declares a single operation that sanitizes a phone number string.
 */
namespace CaldaVex.Core.Ucma
{
    public interface IPhoneNumberSanitizer
    {
        string SanitizePhoneNumber( string phoneNumber );
    }
}
