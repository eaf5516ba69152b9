/*
 * Keeps a flat string-to-string settings map in a formicaryxml document. Load parses the data,
 * with an empty string standing for an empty document, then clears the map and adds a pair for
 * every member element anywhere in the document that has a non-empty name and a non-empty value.
 * Save rebuilds the document from the empty template, writes the entry count on the object
 * element, and adds one member per entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class CustomDictionaryPreferencesLabel : IPreferencesLabel
	{
		public const string CustomDictionarySettingsLabel = "curtain.CustomSettings";

		private const string CountAttribute = "count";
		private const string DocumentElement = "formicaryxml";
		private const string EmptyXml = "<formicaryxml ver=\"1\">\n  <object>\n  </object>\n</formicaryxml>";
		private const string MemberElement = "member";
		private const string NameAttribute = "name";
		private const string RootElement = "object";
		private const string ValueAttribute = "value";

		public CustomDictionaryPreferencesLabel()
		{
			Settings = new Dictionary<string, string>();
		}

		public Dictionary<string, string> Settings { get; }

		public void Load(string data)
		{
			AssertionHelper.NotNull(data, nameof(data));
			// An empty input yields a document with no members, so Settings ends up empty.
			if (data.Length == 0)
			{
				data = EmptyXml;
			}
			try
			{
				XDocument xml = XDocument.Parse(data);
				// Parse runs before Clear, so malformed XML leaves the existing settings
				// untouched.
				Settings.Clear();
				foreach (var pair in xml
					.Descendants(MemberElement)
					.Where(n =>
						(n.Attribute(NameAttribute) != null) &&
						(!string.IsNullOrEmpty(n.Attribute(NameAttribute).Value)) &&
						(n.Attribute(ValueAttribute) != null) &&
						(!string.IsNullOrEmpty(n.Attribute(ValueAttribute).Value)))
					.Select(n => new { Name = n.Attribute(NameAttribute).Value, Value = n.Attribute(ValueAttribute).Value }))
				{
					// A repeated name makes Dictionary.Add throw ArgumentException, which becomes
					// a SerializationException with the earlier pairs already added.
					Settings.Add(pair.Name, pair.Value);
				}
			}
			catch (System.ArgumentException ex)
			{
				throw new SerializationException("Failed to deserialize preferences data into custom dictionary preferences label. See the inner exception for details.", ex);
			}
			catch (System.InvalidOperationException ex)
			{
				throw new SerializationException("Failed to deserialize preferences data into custom dictionary preferences label. See the inner exception for details.", ex);
			}
			catch (System.Xml.XmlException ex)
			{
				throw new SerializationException("Failed to deserialize preferences data into custom dictionary preferences label. See the inner exception for details.", ex);
			}
		}

		public string Save()
		{
			// Start a new document from the base template.
			XDocument document = XDocument.Parse(EmptyXml);

			// Find the root element and add a count of the items to it, saving it below.
			XElement root = document.Element(DocumentElement).Element(RootElement);
			// Count is only written; Load never reads it.
			root.SetAttributeValue(CountAttribute, Settings.Count);

			// Then populate the member elements for the settings.
			foreach (var pair in Settings)
			{
				XElement member = new XElement(MemberElement);
				member.SetAttributeValue(NameAttribute, pair.Key);
				member.SetAttributeValue(ValueAttribute, pair.Value);
				root.Add(member);
			}

			// Done.
			return document.ToString();
		}
	}
}
