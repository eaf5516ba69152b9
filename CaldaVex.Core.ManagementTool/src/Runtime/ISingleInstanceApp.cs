/*
 * Single callback, OnApplicationRequested, that takes no arguments and returns nothing.
 */
namespace CaldaVex.Core.ManagementTool.Runtime
{
    internal interface ISingleInstanceApp
    {
        void OnApplicationRequested();
    }
}
