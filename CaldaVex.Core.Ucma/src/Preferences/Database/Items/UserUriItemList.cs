/*
 * A list member typed for user URI items over an XElement root. The base class owns the list
 * handling, and this subclass supplies only GetUriItem, which wraps each item node in a
 * UserUriPreferenceItem built directly over that node.
 */
using System.Xml.Linq;

namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class UserUriItemList : AbstractUriItemListPreferenceMember<UserUriPreferenceItem>
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="root">The root</param>
        public UserUriItemList(XElement root)
            : base(root)
        {
        }

        // AbstractUriItemListPreferenceMember implementation ************
        protected override UserUriPreferenceItem GetUriItem(XElement itemNode)
        {
            return new UserUriPreferenceItem(itemNode);
        }
    }
}
