/*
 * Declares one async call that turns a UCMA adaptor configuration into an
 * ActiveDirectoryConfiguration.
 */
using System.Threading.Tasks;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
  public interface IActiveDirectoryConfigurationResolver
  {
	  Task<ActiveDirectoryConfiguration> ResolveConfigurationAsync(IReadOnlyUcmaAdaptorConfiguration ucmaConfiguration);
  }
}
