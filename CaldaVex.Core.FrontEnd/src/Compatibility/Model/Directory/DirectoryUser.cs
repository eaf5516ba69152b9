/*
 * Holds a directory user's fields and derives two names from them, where AutoDisplayName picks the
 * first non-empty of display name, full name, email and user id.
 */
using System.Linq;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Directory;

public class DirectoryUser
{
    /// <summary>
    /// First throws InvalidOperationException when all four are null or empty; with only UserId
    /// "u1" set, FullName is " " trimmed to "", so it is skipped and "u1" is returned.
    /// </summary>
    public string AutoDisplayName
    {
        get { return new[] { DisplayName, FullName, Email, UserId }.First(displayName => !string.IsNullOrEmpty(displayName)); }
    }

    public string Company { get; set; }

    public string DisplayName { get; set; }

    public string Email { get; set; }

    public string External { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string FullName
    {
        get { return (FirstName + " " + LastName).Trim(); }
    }

    public string UserId { get; set; }

    public string UserName { get; set; }
}
