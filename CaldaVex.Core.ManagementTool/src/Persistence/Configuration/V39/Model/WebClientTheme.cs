/*
 * Web client theme choices in the V39 model, fixed as 0 and 1.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum WebClientTheme
    {
        Classic = 0,
        Lync = 1
    }
}
