namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using System.Threading.Tasks;

    using CaldaVex.Core.Common;

    /// <summary>
    /// Defines an active directory configuration resolver.
    /// </summary>
    public interface IActiveDirectoryConfigurationResolver
    {
        /// <summary>
        /// Resolves the given UCMA configuration to an <see cref="ActiveDirectoryConfiguration"/> asynchronously.
        /// </summary>
        /// <param name="ucmaConfiguration"> The UCMA configuration. </param>
        /// <returns> Returns an <see cref="ActiveDirectoryConfiguration"/>. </returns>
        Task<ActiveDirectoryConfiguration> ResolveConfigurationAsync(IReadOnlyUcmaAdaptorConfiguration ucmaConfiguration);
    }
}
