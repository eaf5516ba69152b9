/*
 * Abstract channel URI item that adds no members of its own; its three constructors pass default
 * XML, a channel URI with default XML, or an existing root element straight to the base.
 */
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
	internal abstract class AbstractChannelUriPreferenceItem : AbstractUriPreferenceItem
	{
		protected AbstractChannelUriPreferenceItem(string defaultXml) : base(defaultXml)
		{}

		protected AbstractChannelUriPreferenceItem(string channelUri, string defaultXml) : base(channelUri, defaultXml)
		{ }

		protected AbstractChannelUriPreferenceItem(XElement root) : base(root)
		{ }
	}
}
