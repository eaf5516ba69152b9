/*
 * Adds a cloneable HTTPS certificate thumbprint to the Foundation API module configuration.
 */
using System;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal interface IReadOnlyFoundationApiManagementConfiguration : IReadOnlyFoundationApiModuleConfiguration, ICloneable
	{
		string HttpsCertificateThumbprint { get; }
	}
}
