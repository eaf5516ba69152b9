/*
 * Immutable add-in description with an id, a name and a URI kept as a raw string, which is never
 * parsed here. The name and URI string must be non-null; the id is not checked.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedGroupChatAddIn
    {
        #region Constructors

        public WrappedGroupChatAddIn(Guid addInId, string name, string uriString)
        {
            AssertionHelper.NotNull(name, "name");
            AssertionHelper.NotNull(uriString, "uriString");

            this.AddInId = addInId;
            this.Name = name;
            this.UriString = uriString;
        }

        #endregion

        #region Properties

        public Guid AddInId { get; }

        public string Name { get; }

        public string UriString { get; }

        #endregion
    }
}
