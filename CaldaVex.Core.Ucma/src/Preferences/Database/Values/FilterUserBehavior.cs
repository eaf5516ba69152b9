/*
 * How a filter chooses users; with no explicit values, AnyUser is 0 and SpecifiedUsers is 3.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Values
{
    internal enum FilterUserBehavior
    {
        AnyUser,
        AnyUserExceptMe,
        Me,
        SpecifiedUsers,
    }
}
