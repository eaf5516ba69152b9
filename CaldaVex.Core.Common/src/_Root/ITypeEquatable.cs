namespace CaldaVex.Core.Common
{
    /// <summary>
    /// Tells whether another value is of the same kind, whatever its contents.
    /// </summary>
    /// <typeparam name="T">The type of the values compared.</typeparam>
    public interface ITypeEquatable<in T>
    {
        /// <summary>
        /// Determines whether another value is of the same kind as this one.
        /// </summary>
        /// <param name="other">The other value.</param>
        /// <returns>True when both are of the same kind.</returns>
        bool TypeEquals(T other);
    }
}
