/*
 * Lists the causes a configuration read can fail with; Unknown is member 0 and so is the default
 * value.
 */
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	internal enum ReadConfigurationFailureReason
	{
		Unknown,
		BadFormat,
		MissingData,
		InvalidConfigurationSource
	}
}
