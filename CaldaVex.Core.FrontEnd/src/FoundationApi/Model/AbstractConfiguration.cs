namespace CaldaVex.Core.FrontEnd.FoundationApi.Model
{
    /// <summary>Represents the base class for all configurations.</summary>
    public abstract class AbstractConfiguration
    {
        /// <summary>Creates a new instance of the <see cref="AbstractConfiguration" /> class.</summary>
        /// <param name="id">The ID of the configuration.</param>
        protected AbstractConfiguration(string id)
        {
            // Id is the key in every lookup and cannot change after construction.
            Id = id;
        }

        /// <summary>The unique ID of the configuration.</summary>
        public string Id { get; }
    }
}
