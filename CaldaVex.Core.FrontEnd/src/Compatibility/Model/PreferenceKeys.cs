/*
 * Supplies the string keys under which the dock and invitation preferences are stored.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model;

public static class PreferenceKeys
{
    public static string Dock { get; } = "dock";

    public static string Invitations { get; } = "invitations";
}
