using System.DirectoryServices;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Caps the number of entries a search returns; entries past the cap are not returned.
    /// </summary>
    public sealed class SizeLimitActiveDirectorySearchLimitCriteria : IActiveDirectorySearchLimitCriteria
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SizeLimitActiveDirectorySearchLimitCriteria"/> class.
        /// </summary>
        /// <param name="sizeLimit">The largest number of entries returned.</param>
        public SizeLimitActiveDirectorySearchLimitCriteria(int sizeLimit)
        {
            AssertionHelper.InRange(1, int.MaxValue, sizeLimit, nameof(sizeLimit));

            SizeLimit = sizeLimit;
        }

        /// <summary>
        /// Gets the largest number of entries returned.
        /// </summary>
        public int SizeLimit { get; }

        /// <inheritdoc />
        public void ApplyTo(DirectorySearcher directorySearcher)
        {
            AssertionHelper.NotNull(directorySearcher, nameof(directorySearcher));

            directorySearcher.SizeLimit = SizeLimit;
        }

        public override string ToString()
        {
            return string.Format("[Size Limit Search Limit: Size Limit='{0}']", SizeLimit);
        }
    }
}
