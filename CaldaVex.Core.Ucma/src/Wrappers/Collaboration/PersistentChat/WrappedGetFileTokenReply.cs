/*
 * Reply pairing a file token string with a file store URI. Both are stored as passed, without
 * checks.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedGetFileTokenReply
    {
        #region Constructors

        public WrappedGetFileTokenReply(string token, Uri fileStoreUri)
        {
            this.Token = token;
            this.FileStoreUri = fileStoreUri;
        }

        #endregion

        #region Properties

        public string Token { get; }

        public Uri FileStoreUri { get; }

        #endregion
    }
}
