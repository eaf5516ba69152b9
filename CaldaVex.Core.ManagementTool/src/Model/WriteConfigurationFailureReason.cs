/*
 * Lists the causes a configuration write can fail with; Unknown is member 0 and so is the default
 * value.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal enum WriteConfigurationFailureReason
	{
		Unknown,
		BadFormat,
		MissingData,
		InvalidConfigurationDestination
	}
}
