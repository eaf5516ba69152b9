/*
 * Turns a per-label URI template into two tools for filter labels: a generator that returns the
 * lowest-index URI not used by any loaded filter, and a validator that checks whether a URI fits
 * the template with a decimal index.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal abstract class AbstractFiltersPreferencesLabel : AbstractItemisedPreferencesLabel<IFilterPreferenceItem>
	{
		private const string UriRegexIndexMatcher = @"\d+";
		private const string UriRegexTemplate = "^{0}$";

		private readonly Regex uriRegex;
		private readonly string uriTemplate;

		protected AbstractFiltersPreferencesLabel(string domain, string name, string uriTemplate, IPreferenceItemFactory<IFilterPreferenceItem> preferenceItemFactory) : base(domain, name, preferenceItemFactory)
		{
			this.uriTemplate = uriTemplate;
			this.uriRegex = new Regex(string.Format(UriRegexTemplate, string.Format(uriTemplate, UriRegexIndexMatcher)), RegexOptions.Compiled);
		}

		/// <summary>
		/// Counts up from 0, so gaps are reused: with User/0 and User/1 loaded it returns User/2,
		/// and with only User/1 loaded it returns User/0. The check compares case-insensitively
		/// against Items.
		/// </summary>
		public string GenerateNewFilterUri()
		{
			string newUri;
			int index = 0;
			do
			{
				newUri = string.Format(uriTemplate, index);
				index++;
				// Continue generating a new URI until the URI does not exist in the label's collection.
			} while (Items.Any(f => newUri.Equals(f.Uri, StringComparison.OrdinalIgnoreCase)));
			return newUri;
		}

		public bool IsValidFilterUri(string uri)
		{
			// The pattern is anchored, so User/12 matches but User/12a and User/ do not. Unlike
			// the generator's check, this match is case-sensitive.
			return uriRegex.IsMatch(uri);
		}
	}
}
