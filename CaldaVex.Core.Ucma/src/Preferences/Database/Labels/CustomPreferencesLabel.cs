/*
 * Holds one optional string, kept as the value of a single member element in a formicaryxml
 * document. Load takes the first member that either has no name or is named preferences and copies
 * its value, with an empty value becoming null. Save rebuilds the template and writes one member
 * named preferences, turning null into an empty value, so null and empty both load back as null.
 * Attribute values are escaped when the document is serialized, so Value can itself hold XML text.
 */
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal sealed class CustomPreferencesLabel : IPreferencesLabel, ICustomPreferencesLabel
	{
		private const string DocumentElement = "formicaryxml";
		private const string EmptyXml = "<formicaryxml ver=\"1\">\n  <object type=\"OcsBotBase.Models.Preferences.CustomPreferencesLabel\" count=\"1\">\n  </object>\n</formicaryxml>";
		private const string MemberElement = "member";
		private const string NameAttribute = "name";
		private const string NameValue = "preferences";
		private const string ObjectElement = "object";
		private const string ValueAttribute = "value";

		public string? Value { get; set; }

		public void Load(string data)
		{
			AssertionHelper.NotNull(data, nameof(data));
			if (data.Length == 0)
			{
				// The template has no member, so empty data leads to the early return below.
				data = EmptyXml;
			}
			try
			{
				XDocument xml = XDocument.Parse(data);
				XAttribute? valueAttribute = xml
					.Descendants(MemberElement)
					.Where(n =>
					{
						// Accept members without the name attribute as well as those named for preferences.
						XAttribute? nameAttribute = n.Attribute(NameAttribute);
						return (nameAttribute == null) || string.Equals(nameAttribute.Value, NameValue, System.StringComparison.Ordinal);
					})
					.FirstOrDefault()
					?.Attribute(ValueAttribute);
				// When there is no matching member or it has no value attribute, Value keeps
				// whatever it held before; Load does not reset it.
				if (valueAttribute == null)
				{
					return;
				}
				// For example, value="" loads as null, and value="abc" loads as "abc".
				Value = valueAttribute.Value.Length == 0 ? null : valueAttribute.Value;
			}
			catch (System.ArgumentException ex)
			{
				throw new SerializationException("Failed to deserialize preferences data into custom preferences label. See the inner exception for details.", ex);
			}
			catch (System.InvalidOperationException ex)
			{
				throw new SerializationException("Failed to deserialize preferences data into custom preferences label. See the inner exception for details.", ex);
			}
			catch (System.Xml.XmlException ex)
			{
				throw new SerializationException("Failed to deserialize preferences data into custom preferences label. See the inner exception for details.", ex);
			}
		}

		public string Save()
		{
			// Start a new document from the base template.
			XDocument document = XDocument.Parse(EmptyXml);

			// Find the root document element and then the custom preferences object element.
			XElement? documentElement = document.Element(DocumentElement);
			// The template always has both elements, so neither early return is reached with this
			// constant.
			if (documentElement == null)
			{
				return document.ToString();
			}
			XElement? objectElement = documentElement.Element(ObjectElement);
			if (objectElement == null)
			{
				return document.ToString();
			}

			// Create a member element with the value in it and add this to the object element, saving it below.
			XElement valueElement = new XElement(MemberElement);
			valueElement.SetAttributeValue(NameAttribute, NameValue);
			// Null is stored as an empty attribute, which Load maps back to null.
			valueElement.SetAttributeValue(ValueAttribute, Value ?? string.Empty);
			objectElement.Add(valueElement);

			// Done.
			return document.ToString();
		}
	}
}
