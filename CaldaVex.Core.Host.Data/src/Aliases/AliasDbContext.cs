namespace CaldaVex.Core.Host.Data.Aliases
{
    using CaldaVex.Core.Host.Data.Database.EventSourcing;

    /// <summary>
    /// Represents a <see cref="BaseEventDbContext"/> for aliases.
    /// </summary>
    internal sealed class AliasDbContext : BaseEventDbContext
    {
        #region Fields

        /// <summary>
        /// The name of the database table that stores alias events.
        /// </summary>
        private const string AliasTableName = "GroupAliasEvents";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AliasDbContext" /> class.
        /// </summary>
        /// <param name="nameOrConnectionString">The name or connection string.</param>
        public AliasDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString, AliasTableName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AliasDbContext" /> class using the default connection string.
        /// </summary>
        public AliasDbContext()
            : base(AliasTableName)
        {
        }

        #endregion Constructors
    }
}
