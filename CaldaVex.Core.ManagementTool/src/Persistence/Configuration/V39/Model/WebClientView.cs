/*
 * Web client view choices in the V39 model, fixed as 0 and 1.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum WebClientView
    {
        Classic = 0,
        Streams = 1
    }
}
