/*
 * Connector exception for failures while resolving user metadata; UserMetadataAugmenter catches it
 * and returns the original metadata instead.
 */
using System;
using System.Runtime.Serialization;

namespace CaldaVex.Core.Ucma.Presence
{
	[Serializable]
	internal sealed class UserMetadataResolutionException : UcmaConnectorException
	{
		public UserMetadataResolutionException(string message, Exception innerException) : base(message, innerException)
		{
		}

		private UserMetadataResolutionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
