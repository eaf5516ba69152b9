using System;
using CaldaVex.Core.Host.Data.Configuration.Mobile;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The read-only mobile module configuration as the management tool edits it; it can be cloned.
	/// </summary>
	internal interface IReadOnlyMobileManagementConfiguration : IReadOnlyMobileModuleConfiguration, ICloneable
	{
	}
}
