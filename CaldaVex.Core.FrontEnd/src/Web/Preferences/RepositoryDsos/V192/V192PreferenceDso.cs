/*
 * Preference enums for this version, with the same members as the V191 set: contacts and
 * conversation ordering, marking-as-read, message display and message layout, each under its own
 * contract namespace.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V192
{
    /// <summary>
    /// Alphabetical, at 0, is the default and Presence is 1; the names, not the numbers, are what
    /// get serialized.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/2/repository")]
    public enum V192ContactsOrderingModeDso
    {
        [EnumMember]
        Alphabetical,
        [EnumMember]
        Presence
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/2/repository")]
    public enum V192ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/2/repository")]
    public enum V192MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    /// <summary>
    /// Expanded 0, Collapsed 1 and ProfilePictures 2, as in V191.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/2/repository")]
    public enum V192MessageDisplayModeDso
    {
        [EnumMember]
        Expanded,
        [EnumMember]
        Collapsed,
        [EnumMember]
        ProfilePictures
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/2/repository")]
    public enum V192MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
