using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Generates encryption keys
    // 
    // Implements: IEncryptionKeyGenerator
    internal sealed class EncryptionKeyGenerator : IEncryptionKeyGenerator
    {
        // Length required for encryption keys used by Foundation API
        private const int FoundationApiEncryptionKeyLength = 32;

        // Characters contained in encryption keys used by Foundation API
        private const string FoundationApiEncryptionKeyCharacters = "0123456789abcdef";


        // Utilities for strings
        private readonly IStringUtilities stringUtilities;


        // Initializes a new instance of the EncryptionKeyGenerator class
        // 
        // stringUtilities: Utilities for strings
        public EncryptionKeyGenerator(IStringUtilities stringUtilities)
        {
            // This constructor does not check for null, so a null argument fails only later, when
            // a key is generated.
            this.stringUtilities = stringUtilities;
        }


        // Generates a new encryption key for encryption used by the Foundation API
        // 
        // Returns: New encryption key for encryption used by the Foundation API
        public string GenerateFoundationApiEncryptionKey()
        {
            // Keys are 32 characters drawn from the lowercase hex digits, for example "3f9a…" with
            // 32 symbols in total.
            return stringUtilities.GenerateRandomString(FoundationApiEncryptionKeyLength, FoundationApiEncryptionKeyCharacters);
        }
    }
}
