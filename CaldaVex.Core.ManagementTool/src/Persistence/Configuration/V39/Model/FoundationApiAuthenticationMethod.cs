/*
 * Authentication choices in the V39 model, numbered implicitly from Manual as 0.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum FoundationApiAuthenticationMethod
    {
        Manual,
        Ntlm,
        Windows,
    }
}
