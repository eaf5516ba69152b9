/*
 * Declares a factory that pairs an Active Directory searcher with a search filter template to make
 * an IEnabledUsersProvider.
 */
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IUcmaEnabledUsersProviderFactory
  {
	  IEnabledUsersProvider CreateEnabledUsersProvider(IActiveDirectorySearcher activeDirectorySearcher, string searchFilterTemplate);
  }
}
