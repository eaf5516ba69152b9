using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration.AddIns;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Represents an <see cref="AddInsConfiguration"/> that supports <see cref="ICloneable"/>.
	/// </summary>
	internal sealed class CloneableAddInsConfiguration : AddInsConfiguration, IReadOnlyAddInsConfiguration, ICloneable
	{
		#region Methods

		/*---------------------------------------------------------------------*/

		#region ICloneable Implementation

		/// <summary>
		/// Creates a shallow copy clone of the current object.
		/// </summary>
		/// <returns>
		/// The cloned object.
		/// </returns>
		public object Clone()
		{
			// The rewrite rules dictionary is copied so that editing the clone's rules does not
			// change the original, though both share the same key and value strings. A null
			// dictionary stays null rather than becoming empty.
			return new CloneableAddInsConfiguration
			{
				AddInRewriteRules = AddInRewriteRules == null
					? null
					: new Dictionary<string, string>(AddInRewriteRules),
				AreAddInsEnabled = AreAddInsEnabled
			};
		}

		#endregion ICloneable Implementation

		/*---------------------------------------------------------------------*/

		#endregion Methods
	}
}
