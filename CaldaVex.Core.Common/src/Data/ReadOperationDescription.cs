namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Describes a read operation by its name.
    /// </summary>
    public class ReadOperationDescription : IReadOperationDescription
    {
        private readonly string description;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOperationDescription"/> class.
        /// </summary>
        /// <param name="description">The name of the operation.</param>
        public ReadOperationDescription(string description)
        {
            Runtime.AssertionHelper.NotNullOrEmpty(description, nameof(description));

            this.description = description;
        }

        public override string ToString()
        {
            return description;
        }
    }
}
