/*
 * Exposes read-only general settings plus a logging level and HTTP proxy options, and supports
 * cloning through ICloneable.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Members are in alphabetical order, so Error is 0 and Warning is 3.
	/// </summary>
	public enum LoggingLevel
	{
		Error,
		Info,
		Verbose,
		Warning
	}

	internal interface IReadOnlyGeneralManagementConfiguration : IReadOnlyGeneralConfiguration, ICloneable
	{
		LoggingLevel LoggingLevel { get; }

		bool IsHttpProxyEnabled { get; }

		bool UseSystemDefaultProxy { get; }

		string ProxyAddress { get; }

		IEnumerable<string> ProxyBypassList { get; }
	}
}
