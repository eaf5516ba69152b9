/*
 * Immutable chat room description with its add-in, topic and description. Only the name must be
 * non-null; the add-in, topic and description may each be null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatRoom
    {
        #region Constructors

        public WrappedChatRoom(string name, WrappedGroupChatAddIn addIn, string topic, string description)
        {
            AssertionHelper.NotNull(name, "name");

            this.Name = name;
            this.AddIn = addIn;
            this.Description = description;
            this.Topic = topic;
        }

        #endregion

        #region Properties

        public WrappedGroupChatAddIn AddIn { get; }

        public string Description { get; }

        public string Name { get; }

        public string Topic { get; }

        #endregion
    }
}
