/*
 * Declares one string-to-string rewrite of a base path.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Web
{
  public interface IBasePathNormalizer
  {
	  string Normalize(string path);
  }
}
