namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Provides unique IDs.
    /// </summary>
    public interface IUniqueIdProvider
    {
        /// <summary>
        /// Gets a new unique ID.
        /// </summary>
        /// <returns>The ID.</returns>
        string GetNewUniqueId();
    }
}
