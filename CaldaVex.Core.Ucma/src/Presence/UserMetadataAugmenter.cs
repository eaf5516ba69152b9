/*
 * Enriches a user's metadata with extra entries from a resolver, and filters metadata through an
 * augmentability policy. AugmentUserMetadataAsync asks the resolver for the user's metadata. If
 * resolution throws UserMetadataResolutionException, or returns no entries, it hands back the
 * input unchanged. Otherwise it returns the merger's combination of both lists.
 * GetAugmentableMetadata is a separate filter that keeps only the entries the policy accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Presence
{
	internal sealed class UserMetadataAugmenter : IUserMetadataAugmenter
	{
		private readonly IUserMetadataMerger userMetadataMerger;
		private readonly IUserMetadataResolver userMetadataResolver;
		private readonly IUserMetadataAugmentabilityPolicy userMetadataAugmentabilityPolicy;

		public UserMetadataAugmenter(IUserMetadataMerger userMetadataMerger, IUserMetadataResolver userMetadataResolver, IUserMetadataAugmentabilityPolicy userMetadataAugmentabilityPolicy)
		{
			AssertionHelper.NotNull(userMetadataMerger, "userMetadataMerger");
			AssertionHelper.NotNull(userMetadataResolver, "userMetadataResolver");
			AssertionHelper.NotNull(userMetadataAugmentabilityPolicy, "userMetadataAugmentabilityPolicy");
			this.userMetadataMerger = userMetadataMerger;
			this.userMetadataResolver = userMetadataResolver;
			this.userMetadataAugmentabilityPolicy = userMetadataAugmentabilityPolicy;
		}

		public async Task<IEnumerable<IUserMetadata>> AugmentUserMetadataAsync(IEnumerable<IUserMetadata> userMetadata, string userId)
		{
			AssertionHelper.NotNull(userMetadata, "userMetadata");
			// The user id must be neither null nor empty, because it is the key passed to the
			// resolver.
			AssertionHelper.NotNullOrEmpty(userId, "userId");
			IEnumerable<IUserMetadata> additionalMetadata;
			try
			{
				// Only UserMetadataResolutionException is caught below; any other exception from
				// the resolver reaches the caller.
				additionalMetadata = await this.userMetadataResolver.GetUserMetadataAsync(userId);
			}
			catch (UserMetadataResolutionException userMetadataResolutionException)
			{
				// The log lists the original entries by enumerating them; the same original
				// enumerable is then returned.
				Logger.Error("Failed to resolve additional user metadata for user '{0}'. See the exception for details. The original user metadata '{1}' will be returned.", userMetadataResolutionException, new object[] { userId, string.Join(", ", userMetadata) });
				return userMetadata;
			}
			// An empty result means there is nothing to add, so the merger is skipped.
			if (!additionalMetadata.Any<IUserMetadata>())
			{
				Logger.Verbose("Handling retrieval of no additional user metadata for user '{0}' by returning original user metadata '{1}'.", new object[] { userId, string.Join(", ", userMetadata) });
				return userMetadata;
			}
			Logger.Verbose("Handling retrieval of additional user metadata '{0}' for user '{1}' by merging with original user metadata '{2}'.", new object[] { string.Join(", ", additionalMetadata), userId, string.Join(", ", userMetadata) });
			// Original entries come first and resolved entries second, so the resolved ones win
			// wherever the merger finds a type match.
			return this.userMetadataMerger.MergeMetadata(userMetadata, additionalMetadata);
		}

		public IEnumerable<IUserMetadata> GetAugmentableMetadata(IEnumerable<IUserMetadata> userMetadata)
		{
			AssertionHelper.NotNull(userMetadata, "userMetadata");
			// ToList evaluates the policy once, now, so later enumeration neither calls the policy
			// again nor reflects changes to the input.
			return userMetadata.Where<IUserMetadata>(new Func<IUserMetadata, bool>(this.userMetadataAugmentabilityPolicy.IsUserMetadataAugmentable)).ToList<IUserMetadata>();
		}

		public override string ToString()
		{
			return string.Format("[User Metadata Augmenter: Augmentability Policy='{0}', Metadata Resolver='{1}', Update Merger='{2}']", this.userMetadataAugmentabilityPolicy, this.userMetadataResolver, this.userMetadataMerger);
		}
	}
}
