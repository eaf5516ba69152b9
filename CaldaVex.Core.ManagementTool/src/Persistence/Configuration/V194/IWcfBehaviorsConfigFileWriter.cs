/*
 * A writer contract that attaches certificate search criteria to a named WCF behavior in the
 * config.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal interface IWcfBehaviorsConfigFileWriter : IConfigFileWriter
    {
        void SetCertificateForBehavior(string behaviorName, Model.CertificateSearchCriteria certificateSearchCriteria);
    }
}
