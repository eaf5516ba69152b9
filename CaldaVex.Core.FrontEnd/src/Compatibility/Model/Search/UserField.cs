/*
 * Six user attributes addressable by name, with FirstName as the zero default.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search
{
    public enum UserField
    {
        FirstName,
        LastName,
        Name,
        Email,
        Company,
        DisplayName,
    }
}
