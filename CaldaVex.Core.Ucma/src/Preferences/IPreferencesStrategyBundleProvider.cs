using System;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences
{
	/// <summary>
	/// Provides the preferences strategy bundle once the endpoints it needs are available;
	/// DependencyAvailable tells when it is.
	/// </summary>
	internal interface IPreferencesStrategyBundleProvider : IDependencyResolver<IPreferencesStrategyBundle>, IDisposable
	{
	}
}
