/*
 * Push connection kinds in the V39 model, with fixed values.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum BlackBerryPushConnectionType
    {
        Bes = 0,
        Bis = 1
    }
}
