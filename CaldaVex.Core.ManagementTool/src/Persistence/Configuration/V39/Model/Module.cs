/*
 * Modules named in the V39 model, with fixed values 0 to 3.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum Module
    {
        MobileChat = 0,
        PrivateApi = 1,
        SharePointApi = 2,
        FoundationApi = 3,
    }
}
