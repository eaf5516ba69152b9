/*
 * Stored preference enums for this version: conversation ordering, marking-as-read, message
 * display and message layout, as data contracts whose members serialize by name.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V184
{
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/4/repository")]
    public enum V184ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/4/repository")]
    public enum V184MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    /// <summary>
    /// Where the V178 set has a whitespace mode, this set has this enum, with Expanded 0 and
    /// Collapsed 1 in the same places plus ProfilePictures 2.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/4/repository")]
    public enum V184MessageDisplayModeDso
    {
        [EnumMember]
        Expanded,
        [EnumMember]
        Collapsed,
        [EnumMember]
        ProfilePictures
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/4/repository")]
    public enum V184MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
