using System;
using CaldaVex.Core.Host.Data.Configuration.Ucma;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The read-only UCMA adaptor configuration as the management tool edits it; it can be cloned.
	/// </summary>
	internal interface IReadOnlyUcmaAdaptorManagementConfiguration : IReadOnlyUcmaAdaptorConfiguration, ICloneable
	{
	}
}
