namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Splits Windows user names into their parts.
    /// </summary>
    public interface IUserNameParser
    {
        /// <summary>
        /// Parses the given user name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <returns>A <see cref="ParsedUpn"/> or a <see cref="ParsedDomainNameAccountNamePair"/>.</returns>
        /// <exception cref="System.FormatException">Thrown when the user name is not a valid Windows user name.</exception>
        BaseParsedWindowsUserName ParseUserName(string userName);
    }
}
