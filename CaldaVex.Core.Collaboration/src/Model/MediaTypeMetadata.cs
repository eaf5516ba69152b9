/*
 * Holds a user photo's media type string as read-only metadata, with a bracketed text form from
 * ToString.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model
{
    public sealed class MediaTypeMetadata : IUserPhotoMetadata
    {
        public MediaTypeMetadata(String mediaType)
        {
            // A null or empty media type is not accepted.
            AssertionHelper.NotNullOrEmpty(mediaType, "mediaType");

            MediaType = mediaType;
        }

        public String MediaType { get; }

        public override String ToString()
        {
            return "[Media Type Metadata: MediaType='" + MediaType + "']";
        }
    }
}
