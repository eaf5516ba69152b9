using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	/// <summary>
	/// Implementation of <see cref="AbstractMessageParser"/> that
	/// parses low level legacy formatted text into high level message parts.
	/// </summary>
	internal sealed class LegacyFcfToMessagePartParser
		: AbstractMessageParser
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="parsers">The <see cref="IMessagePartParser"/>s.</param>
		public LegacyFcfToMessagePartParser(IEnumerable<IMessagePartParser> parsers)
			: base(parsers)
		{
		}
	}
}
