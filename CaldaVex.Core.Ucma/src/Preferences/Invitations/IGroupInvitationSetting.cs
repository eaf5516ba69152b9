/*
 * Invitation presence category setting holding first and last int ids and a pool string.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal interface IGroupInvitationSetting : IPresenceCategorySetting, IEquatable<IGroupInvitationSetting>
    {
        int FirstId { get; }

        int LastId { get; }

        string Pool { get; }
    }
}
