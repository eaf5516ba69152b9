/*
 * Base for parsed presence category values, holding instance ID, version and publish time. Only
 * the instance ID is validated; version and publish time are stored as given.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
	using System;

	internal abstract class PresenceCategorySetting : IPresenceCategorySetting
	{
		protected PresenceCategorySetting(long instanceId, long version, DateTime publishTime)
		{
			UcmaAssertionHelper.ValidInstanceId(instanceId, "instanceId");

			InstanceId = instanceId;
			Version = version;
			PublishTime = publishTime;
		}

		public long InstanceId { get; }

		public long Version { get; }

		public DateTime PublishTime { get; }
	}
}
