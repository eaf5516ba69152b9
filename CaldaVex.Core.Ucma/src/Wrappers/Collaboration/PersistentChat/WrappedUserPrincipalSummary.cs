/*
 * Immutable summary of a user returned by a user search: URI, display name, email and a flag for
 * external users. Nothing is validated, so any field may be null.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    namespace Management
    {
        public sealed class WrappedUserPrincipalSummary
        {
            #region Constructors

            public WrappedUserPrincipalSummary(Uri uri, string displayName, string email, bool isExternal)
            {
                this.Uri = uri;
                this.DisplayName = displayName;
                this.Email = email;
                this.IsExternal = isExternal;
            }

            #endregion

            #region Properties

            public Uri Uri { get; }

            public string DisplayName { get; }

            public string Email { get; }

            public bool IsExternal { get; }

            #endregion
        }
    }
}
