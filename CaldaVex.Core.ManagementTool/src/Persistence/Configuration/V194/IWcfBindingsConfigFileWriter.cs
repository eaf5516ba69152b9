/*
 * A writer contract that sets a named WCF binding's security mode and client credential type, all
 * passed as strings.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IWcfBindingsConfigFileWriter : IConfigFileWriter
    {
        void SetBindingSecurity(string bindingType, string bindingName, string securityMode, string clientCredentialType);
    }
}
