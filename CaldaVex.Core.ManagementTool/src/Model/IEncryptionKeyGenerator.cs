/*
 * Produces a new encryption key for the Foundation API as a string.
 */
namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IEncryptionKeyGenerator
	{
		string GenerateFoundationApiEncryptionKey();
	}
}
