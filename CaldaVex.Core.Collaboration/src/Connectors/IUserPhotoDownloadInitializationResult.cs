using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for the result of a user photo download initialization.
    /// </summary>
    public interface IUserPhotoDownloadInitializationResult
    {
        /// <summary>
        ///     Gets the user photo metadata.
        /// </summary>
        [NotNull]
        IEnumerable<IUserPhotoMetadata> Metadata { get; }

        /// <summary>
        ///     Gets the readable stream with the user photo contents.
        /// </summary>
        [NotNull]
        Stream UserPhotoStream { get; }

        /// <summary>
        ///     Notifies that the download has completed.
        /// </summary>
        void NotifyOfCompletion();
    }
}
