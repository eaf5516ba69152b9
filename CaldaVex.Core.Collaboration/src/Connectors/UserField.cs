namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates user fields.
    /// </summary>
    public enum UserField
    {
        /// <summary>
        ///     The first name.
        /// </summary>
        FirstName,

        /// <summary>
        ///     The last name.
        /// </summary>
        LastName,

        /// <summary>
        ///     The name.
        /// </summary>
        Name,

        /// <summary>
        ///     The e-mail address.
        /// </summary>
        Email,

        /// <summary>
        ///     The company.
        /// </summary>
        Company,

        /// <summary>
        ///     The display name.
        /// </summary>
        DisplayName
    }
}
