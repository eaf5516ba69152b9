namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Defines a services category value holder with the client endpoint ID.
    /// </summary>
    internal sealed class ServicesCategoryValue : IPresenceCategoryValue
    {
        /// <summary>
        /// Gets or sets the preferred client endpoint ID from the services category.
        /// </summary>
        public string PreferredEndpointId { get; set; }

        #region Overrides
        /// <summary>
        /// See <see cref="M:System.Object.ToString" />.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // A null PreferredEndpointId shows as an empty value between the quotes.
            return "[Services Category Value: Preferred Endpoint ID='" + PreferredEndpointId + "']";
        }
        #endregion
    }
}
