namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Describes the upgrade of data read in an older format into a newer one, as an operation of a read.
    /// </summary>
    public sealed class UpgradeOperationDescription : ReadOperationDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeOperationDescription"/> class.
        /// </summary>
        /// <param name="description">The name of the upgrade.</param>
        public UpgradeOperationDescription(string description)
            : base(description)
        {
        }
    }
}
