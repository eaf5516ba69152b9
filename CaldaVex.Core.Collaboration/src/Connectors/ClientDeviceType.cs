namespace CaldaVex.Core.Collaboration.Connectors
{
	/// <summary>
	/// Describes a client device type.
	/// </summary>
	public enum ClientDeviceType
	{
		/// <summary>
		/// Local device.
		/// </summary>
		Local,
		/// <summary>
		/// Mobile device.
		/// </summary>
		Mobile,
		/// <summary>
		/// Web client.
		/// </summary>
		Web,
	}
}
