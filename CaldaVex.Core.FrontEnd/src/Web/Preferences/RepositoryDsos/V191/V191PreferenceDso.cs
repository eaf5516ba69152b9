/*
 * Preference enums for this version, matching V187 member for member: contacts and conversation
 * ordering, marking-as-read, message display and message layout, each a data contract.
 */
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V191
{
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/1/repository")]
    public enum V191ContactsOrderingModeDso
    {
        [EnumMember]
        Alphabetical,
        [EnumMember]
        Presence
    }

    /// <summary>
    /// MostRecentMessage, at 0, is the default; Alphabetical is 1 here, unlike the contacts
    /// ordering enum where it is 0.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/1/repository")]
    public enum V191ConversationsOrderingModeDso
    {
        [EnumMember]
        MostRecentMessage,
        [EnumMember]
        Alphabetical
    }

    /// <summary>
    /// Automatic, at 0, is the default and Manual is 1.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/1/repository")]
    public enum V191MarkingAsReadModeTypeDso
    {
        [EnumMember]
        Automatic,
        [EnumMember]
        Manual
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/1/repository")]
    public enum V191MessageDisplayModeDso
    {
        [EnumMember]
        Expanded,
        [EnumMember]
        Collapsed,
        [EnumMember]
        ProfilePictures
    }

    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v19/1/repository")]
    public enum V191MessageLayoutTypeDso
    {
        [EnumMember]
        ParagraphLayout,
        [EnumMember]
        TableLayout
    }

}
