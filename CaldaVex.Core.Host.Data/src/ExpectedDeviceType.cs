/*
 * Lists the device types that a module policy can expect.
 */
namespace CaldaVex.Core.Host.Data
{
	public enum ExpectedDeviceType
	{
		Desktop,
		Mobile,
	}
}
