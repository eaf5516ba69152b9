/*
 * Creates invitation settings, either new from first and last read ids, a pool and an instance id
 * generator, or from an existing setting with a new last read id and pool.
 */
namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal interface IInvitationSettingFactory
    {
        IGroupInvitationSetting CreateInvitationSetting(int firstReadId, int lastReadId, string pool, IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator);

        IGroupInvitationSetting CreateInvitationSetting(IGroupInvitationSetting groupInvitationSetting, int lastReadId, string pool);
    }
}
