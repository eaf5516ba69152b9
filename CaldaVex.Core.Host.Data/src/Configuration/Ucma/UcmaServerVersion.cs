/*
 * Server versions in declaration order; Lync2013 is 0 and the default value.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public enum UcmaServerVersion
  {
		Lync2013,

		SkypeForBusiness2015,

		SkypeForBusiness2019,
  }
}
