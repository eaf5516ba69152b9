/*
 * Server versions in the V39 model, with fixed values 0 to 3.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal enum UcmaServerVersion
    {
        Ocs2007R2 = 0,
        Lync2010 = 1,
        Lync2013 = 2,
        SkypeForBusiness2015 = 3,
    }
}
