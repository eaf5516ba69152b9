/*
 * The same five enums and members as the V186 set (contacts and conversation ordering,
 * marking-as-read, message display and message layout), declared under this version's contract
 * namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V187
{
    /// <summary>
    /// Presence is 1; a default value reads as Alphabetical.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/7/repository")]
    public enum V187ContactsOrderingModeDso
    {
        [EnumMember]
        Alphabetical,
        [EnumMember]
        Presence
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/7/repository")]
    public enum V187ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/7/repository")]
    public enum V187MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    /// <summary>
    /// Three modes, Expanded 0 and the default, Collapsed 1 and ProfilePictures 2, each written by
    /// its name.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/7/repository")]
    public enum V187MessageDisplayModeDso
    {
        [EnumMember]
        Expanded,
        [EnumMember]
        Collapsed,
        [EnumMember]
        ProfilePictures
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/7/repository")]
    public enum V187MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
