/*
 * A writer contract that links a named WCF service to a behavior configuration name.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IWcfServicesConfigFileWriter : IConfigFileWriter
    {
        void SetBehaviorConfiguration(string serviceName, string behaviorConfiguration);
    }
}
