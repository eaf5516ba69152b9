/*
 * Fields shared by each presence category setting: instance id, version and publish time.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategorySetting
    {
        long InstanceId { get; }

        long Version { get; }

        DateTime PublishTime { get; }
    }
}
