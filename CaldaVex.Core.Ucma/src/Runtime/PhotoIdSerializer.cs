/*
 * Converts photo IDs of three kinds, tagged uri, ad and ex, to a '::'-separated string of tag,
 * per-kind format version and payload, and parses that string back. Serialize chooses the layout
 * from the runtime type. Deserialize splits once and requires at least three parts. It then
 * dispatches on the tag, and each branch checks its exact component count before its own version.
 * The uri and ad kinds carry one payload field; ex carries three.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Runtime
{
	internal sealed class PhotoIdSerializer : IPhotoIdSerializer
	{
		#region Constant Fields

		/// <summary>
		/// ad and ex share the same version string, but each branch compares against its own
		/// constant, so either can change on its own.
		/// </summary>
		private const string UriSerializationVersion = "v185";
		private const string ActiveDirectorySerializationVersion = "v186";
		private const string ExchangeSerializationVersion = "v186";

		private const string UriPhotoIdType = "uri";
		private const string ActiveDirectoryPhotoIdType = "ad";
		private const string ExchangePhotoIdType = "ex";

		private const int UriComponentCount = 3;
		private const int ActiveDirectoryComponentCount = 3;
		/// <summary>
		/// Counts include the type and version fields, so the three ex payload fields give 5.
		/// </summary>
		private const int ExchangeComponentCount = 5;

		private const int TypeComponentIndex = 0;
		private const int VersionComponentIndex = 1;
		private const int PhotoIdTokenComponentIndex = 2;

		/// <summary>
		/// Positions of the ex payload fields, in the order Serialize writes them.
		/// </summary>
		private const int ExchangeEmailAddressComponentIndex = 2;
		private const int ExchangeBaseUrlComponentIndex = 3;
		private const int ExchangeHashComponentIndex = 4;

		private const string ComponentSeparator = "::";

		#endregion

		#region IPhotoIdSerializer Implementation

		/// <inheritdoc />
		public string Serialize(Core.Collaboration.Model.Users.IPhotoId photoId)
		{
			AssertionHelper.NotNull(photoId, nameof(photoId));

			UserPhotos.UriPhotoId uriPhotoId = photoId as UserPhotos.UriPhotoId;
			if (uriPhotoId != null)
			{
				// The tag is written as a literal that matches UriPhotoIdType, so the two must
				// change together; the ad and ex lines below follow the same pattern.
				return $"uri::{UriSerializationVersion}::{uriPhotoId.PhotoUri}";
			}

			UserPhotos.ActiveDirectoryPhotoId activeDirectoryPhotoId = photoId as UserPhotos.ActiveDirectoryPhotoId;
			if (activeDirectoryPhotoId != null)
			{
				return $"ad::{ActiveDirectorySerializationVersion}::{activeDirectoryPhotoId.UserId}";
			}

			UserPhotos.ExchangePhotoId exchangePhotoId = photoId as UserPhotos.ExchangePhotoId;
			if (exchangePhotoId != null)
			{
				return $"ex::{ExchangeSerializationVersion}::{exchangePhotoId.EmailAddress}{ComponentSeparator}{exchangePhotoId.ExchangeBaseUrl}{ComponentSeparator}{exchangePhotoId.Hash}";
			}

			// The message names the full runtime type so the unhandled kind can be identified.
			throw new Common.Data.SerializationException($"Unable to serialize photo ID of unknown type '{photoId.GetType().FullName}'.");
		}

		/// <inheritdoc />
		public Core.Collaboration.Model.Users.IPhotoId Deserialize(string serializedPhotoId)
		{
			AssertionHelper.NotNullOrEmpty(serializedPhotoId, nameof(serializedPhotoId));

			// Empty entries are removed, so an empty payload field lowers the count and fails the
			// exact check in its branch.
			string[] serializedComponents = serializedPhotoId.Split(new[]{ComponentSeparator}, StringSplitOptions.RemoveEmptyEntries);
			// Guarantees the tag and version indices exist; each branch then enforces its own
			// exact count.
			if (serializedComponents.Length < 3)
			{
				throw new Common.Data.SerializationException($"Cannot deserialize photo ID '{serializedPhotoId}' as it has an incorrect format.");
			}

			string serializedPhotoIdType = serializedComponents[TypeComponentIndex];
			if (string.Equals(serializedPhotoIdType, UriPhotoIdType, StringComparison.Ordinal))
			{
				// Count is checked before version here, unlike the file ID format, so a malformed
				// uri string reports a format error even if its version is also wrong.
				if (serializedComponents.Length != UriComponentCount)
				{
					throw new Common.Data.SerializationException($"Cannot deserialize photo ID '{serializedPhotoId}' as it has an incorrect format.");
				}

				string serializationVersion = serializedComponents[VersionComponentIndex];
				if (!string.Equals(serializationVersion, UriSerializationVersion, StringComparison.Ordinal))
				{
					throw new Common.Data.SerializationException($"Cannot deserialize the URI photo ID as the version '{serializationVersion}' does not match the expected version '{UriSerializationVersion}'.");
				}

				// The token is passed straight to the constructor; nothing here parses it as a
				// URI.
				var uriPhotoToken = serializedComponents[PhotoIdTokenComponentIndex];
				return new UserPhotos.UriPhotoId(uriPhotoToken);
			}

			if (string.Equals(serializedPhotoIdType, ActiveDirectoryPhotoIdType, StringComparison.Ordinal))
			{
				if (serializedComponents.Length != ActiveDirectoryComponentCount)
				{
					throw new Common.Data.SerializationException($"Cannot deserialize photo ID '{serializedPhotoId}' as it has an incorrect format.");
				}

				string serializationVersion = serializedComponents[VersionComponentIndex];
				if (!string.Equals(serializationVersion, ActiveDirectorySerializationVersion, StringComparison.Ordinal))
				{
					throw new Common.Data.SerializationException($"Cannot deserialize the active directory photo ID as the version '{serializationVersion}' does not match the expected version '{ActiveDirectorySerializationVersion}'.");
				}

				var activeDirectoryPhotoIdToken = serializedComponents[PhotoIdTokenComponentIndex];
				return new UserPhotos.ActiveDirectoryPhotoId(activeDirectoryPhotoIdToken);
			}

			if (string.Equals(serializedPhotoIdType, ExchangePhotoIdType, StringComparison.Ordinal))
			{
				if (serializedComponents.Length != ExchangeComponentCount)
				{
					throw new Common.Data.SerializationException($"Cannot deserialize photo ID '{serializedPhotoId}' as it has an incorrect format.");
				}

				string serializationVersion = serializedComponents[VersionComponentIndex];
				if (!string.Equals(serializationVersion, ExchangeSerializationVersion, StringComparison.Ordinal))
				{
					throw new Common.Data.SerializationException($"Cannot deserialize the exchange photo ID as the version '{serializationVersion}' does not match the expected version '{ExchangeSerializationVersion}'.");
				}

				// Read in the same order Serialize wrote them, then passed to the constructor in
				// that order.
				string emailAddress = serializedComponents[ExchangeEmailAddressComponentIndex];
				string exchangeBaseUrl = serializedComponents[ExchangeBaseUrlComponentIndex];
				string hash = serializedComponents[ExchangeHashComponentIndex];
				return new UserPhotos.ExchangePhotoId(emailAddress, exchangeBaseUrl, hash);
			}

			// The tag matched none of uri, ad or ex; the comparison is ordinal and case-sensitive.
			throw new Common.Data.SerializationException($"Cannot deserialize photo ID as the type '{serializedPhotoIdType}' was not recognised.");
		}

		#endregion
	}
}
