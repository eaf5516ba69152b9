/*
 * Stored notification flag enums for groups, private chats and global settings. Each member is one
 * bit, so options combine by OR into a single value, and each enum matches
 * WebCustomGroupNotificationOptions, WebCustomPrivateNotificationOptions or
 * WebGlobalNotificationOptions bit for bit.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V171
{
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/1/repository")]
    [Flags]
    public enum V171WebCustomGroupNotificationOptionsDso
    {
        [EnumMember]
        None        = 0,
        [EnumMember]
        AllMessages = 1 << 0,
        [EnumMember]
        Mentions    = 1 << 1,
        [EnumMember]
        Alerts      = 1 << 2,
    }

    /// <summary>
    /// With no Mentions member, Alerts is bit 1 (value 2) here but bit 2 (value 4) in the group
    /// enum, so the same name has different numbers in the two.
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/1/repository")]
    [Flags]
    public enum V171WebCustomPrivateNotificationOptionsDso
    {
        [EnumMember]
        None        = 0,
        [EnumMember]
        AllMessages = 1 << 0,
        [EnumMember]
        Alerts      = 1 << 1,
    }

    /// <summary>
    /// Setting all five flags gives 31 (1+2+4+8+16).
    /// </summary>
    [DataContract(Namespace = "http://schemas.chat-vendor.example/web/v17/1/repository")]
    [Flags]
    public enum V171WebGlobalNotificationOptionsDso
    {
        [EnumMember]
        None        = 0,
        [EnumMember]
        AllMessages = 1 << 0,
        [EnumMember]
        LiveStream  = 1 << 1,
        [EnumMember]
        Mentions    = 1 << 2,
        [EnumMember]
        Alerts      = 1 << 3,
        [EnumMember]
        Ims         = 1 << 4
    }
}
