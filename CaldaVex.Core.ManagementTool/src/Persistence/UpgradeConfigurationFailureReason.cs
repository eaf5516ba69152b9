/*
 * Lists upgrade failure causes; Unknown comes second here, so the default value is
 * UnrecognizedValue.
 */
namespace CaldaVex.Core.ManagementTool.Persistence
{
	internal enum UpgradeConfigurationFailureReason
	{
		UnrecognizedValue,
		Unknown
	}
}
