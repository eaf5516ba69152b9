/*
 * Stored preference enums for this version: contacts ordering, conversation ordering,
 * marking-as-read, message display and message layout, each a data contract written by member
 * name; the last four match the V184 set.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V186
{
    /// <summary>
    /// Alphabetical is 0 here but 1 in the conversations ordering enum, so one name has two numbers
    /// in this set; Alphabetical is the default here.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/6/repository")]
    public enum V186ContactsOrderingModeDso
    {
        [EnumMember]
        Alphabetical,
        [EnumMember]
        Presence
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/6/repository")]
    public enum V186ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/6/repository")]
    public enum V186MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/6/repository")]
    public enum V186MessageDisplayModeDso
    {
        [EnumMember]
        Expanded,
        [EnumMember]
        Collapsed,
        [EnumMember]
        ProfilePictures
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v18/6/repository")]
    public enum V186MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }
}
