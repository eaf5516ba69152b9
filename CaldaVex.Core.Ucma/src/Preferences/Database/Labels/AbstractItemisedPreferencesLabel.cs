/*
 * Base for labels that hold a list of typed preference items and round-trip them through one XML
 * document. Load parses the data, treating an empty string as the default template, and keeps only
 * item elements whose type is PV.{Name}PreferencesVO. It builds each one through the factory's
 * Init and drops results that are not T or not valid. Save starts again from the template, finds
 * the items member, appends each valid item's XML with its index and this label, and sets count to
 * the number written. Parse and query failures are rethrown as SerializationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Database.Labels
{
	internal abstract class AbstractItemisedPreferencesLabel<T> : IPreferencesLabel, IItemisedPreferencesLabel<T> where T : IAbstractPreferenceItem
	{
		private const string CountAttribute = "count";

		/// <summary>
		/// {0} is Domain and {1} is Name: P.Domain. with Folder gives type
		/// P.Domain.FolderPreferencesListManager, key Folders and items type
		/// PV.FolderPreferencesVO.
		/// </summary>
		private const string DefaultXmlTemplate = "<parlanoxml ver=\"1\">\n  <object asm=\"CL\" type=\"{0}{1}PreferencesListManager\">\n    <member name=\"_key_\" type=\"S.String\" value=\"{1}s\" />\n    <member name=\"items\" asm=\"CL\" type=\"PV.{1}PreferencesVO\" count=\"0\">\n    </member>\n  </object>\n</parlanoxml>";

		private const string ItemsValue = "items";

		private const string ItemElement = "item";
		private const string MemberElement = "member";
		private const string NameAttribute = "name";
		private const string TypeAttribute = "type";
		private const string TypeValueTemplate = "PV.{0}PreferencesVO";

		private readonly IPreferenceItemFactory<T> preferenceItemFactory;

		protected AbstractItemisedPreferencesLabel(string domain, string name, IPreferenceItemFactory<T> preferenceItemFactory)
		{
			AssertionHelper.NotNull(domain, nameof(domain));
			AssertionHelper.NotNull(name, nameof(name));
			AssertionHelper.NotNull(preferenceItemFactory, nameof(preferenceItemFactory));
			this.preferenceItemFactory = preferenceItemFactory;
			Domain = domain;
			Name = name;
			Items = new List<T>();
		}

		/// <summary>
		/// The list instance never changes; Load replaces its contents in place.
		/// </summary>
		public virtual List<T> Items { get; }

		protected string Domain { get; set; }

		protected string Name { get; set; }

		public void Load(string data)
		{
			AssertionHelper.NotNull(data, nameof(data));
			if (data.Length == 0)
			{
				data = string.Format(DefaultXmlTemplate, Domain, Name);
			}
			try
			{
				XDocument xml = XDocument.Parse(data);
				// Parse runs before Clear, so malformed XML leaves the current items in place.
				Items.Clear();
				Items.AddRange(xml
					.Descendants(ItemElement)
					.Where(itemNode =>
						(itemNode.Attribute(TypeAttribute) != null) &&
						string.Equals(itemNode.Attribute(TypeAttribute).Value, string.Format(TypeValueTemplate, Name), StringComparison.Ordinal))
					.Select(itemNode => preferenceItemFactory.CreateInstance().Init(itemNode))
					.OfType<T>()
					.Where(i => i.IsValid()));
			}
			catch (ArgumentException ex)
			{
				throw new SerializationException($"Failed to deserialize preferences data into itemized label '{Name}'. See the inner exception for details.", ex);
			}
			catch (InvalidOperationException ex)
			{
				throw new SerializationException($"Failed to deserialize preferences data into itemized label '{Name}'. See the inner exception for details.", ex);
			}
			catch (XmlException ex)
			{
				throw new SerializationException($"Failed to deserialize preferences data into itemized label '{Name}'. See the inner exception for details.", ex);
			}
		}

		public string Save()
		{
			// Save writes only what is in Items; nothing from previously loaded data is carried
			// over.
			XDocument document = XDocument.Parse(string.Format(DefaultXmlTemplate, Domain, Name));
			XElement? itemsNode = document
				.Descendants(MemberElement)
				.Where(memberNode =>
					(memberNode.Attribute(NameAttribute) != null) &&
					string.Equals(memberNode.Attribute(NameAttribute).Value, ItemsValue, StringComparison.Ordinal))
				.FirstOrDefault();
			// The template always contains the items member, so this holds for every template
			// built here.
			if (itemsNode != null)
			{
				// Filtering happens before numbering, so indexes run 0..n-1 over the written
				// items: with three items and an invalid middle one, the indexes are 0 and 1 and
				// count is 2.
				T[] validItems = Items.Where(i => i.IsValid()).ToArray();
				itemsNode.SetAttributeValue(CountAttribute, validItems.Length);
				for (int i = 0; i < validItems.Length; i++)
				{
					itemsNode.Add(validItems[i].GetXml(i, this));
				}
			}
			return document.ToString();
		}
	}
}
