using System;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
	/// <summary>
	///		This class contains well known regular expression patterns.
	/// </summary>
	public static class WellKnownRegexes
	{
		/// <summary>
		///		Gets the formatted URL pattern.
		/// </summary>
		/// <remarks>
		///		Groups: ("TheText", "TheURL", "TheClass")
		/// </remarks>
		public static String FormattedUrlPattern
		{
			get
			{
				// Lazy quantifiers stop each group at the first following " href=", " cls=" or
				// "]". For "[text=a href=b cls=c]" the groups are "a", "b" and "c".
				return @"(\[text=(?<TheText>.+?) href=(?<TheURL>.+?) cls=(?<TheClass>.+?)\])";
			}
		}
	}
}
