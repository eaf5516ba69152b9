/*
 * Merges original and updated user metadata so that updated entries replace originals of the same
 * type. Phone numbers are merged per phone type rather than as whole entries. For example,
 * original [card A, phones {work 1, mobile 2}] and updated [card B, phones {work 3}] give [card B,
 * phones {work 3, mobile 2}].
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
	internal sealed class UserMetadataMerger : IUserMetadataMerger
	{
		public IEnumerable<IUserMetadata> MergeMetadata(IEnumerable<IUserMetadata> originalMetadata, IEnumerable<IUserMetadata> updatedMetadata)
		{
			AssertionHelper.NotNull(originalMetadata, "originalMetadata");
			AssertionHelper.NotNull(updatedMetadata, "updatedMetadata");
			List<IUserMetadata> originalList = originalMetadata.ToList<IUserMetadata>();
			// If either side is empty, the other enumerable is returned as passed in, not as the
			// list copy.
			if (!originalList.Any<IUserMetadata>())
			{
				return updatedMetadata;
			}
			List<IUserMetadata> updatedList = updatedMetadata.ToList<IUserMetadata>();
			if (!updatedList.Any<IUserMetadata>())
			{
				return originalMetadata;
			}
			IEnumerable<PhoneNumbersMetadata> originalPhoneNumbersMetadata = originalList.OfType<PhoneNumbersMetadata>();
			// A non-phone original survives only if no updated entry matches it by TypeEquals.
			// Except also drops duplicate entries.
			List<IUserMetadata> mergedMetadata = (from first in originalList.Except(originalPhoneNumbersMetadata)
			where !updatedList.Exists((IUserMetadata second) => second.TypeEquals(first))
			select first).ToList<IUserMetadata>();
			IEnumerable<PhoneNumbersMetadata> updatedPhoneNumbersMetadata = updatedList.OfType<PhoneNumbersMetadata>();
			// Except uses default equality and removes duplicates, so each updated non-phone entry
			// appears once.
			IEnumerable<IUserMetadata> otherUpdatedMetadata = updatedList.Except(updatedPhoneNumbersMetadata);
			mergedMetadata.AddRange(otherUpdatedMetadata);
			// Phone metadata is always appended after the other entries.
			IEnumerable<PhoneNumbersMetadata> mergedPhoneNumbersMetadata = UserMetadataMerger.MergePhoneNumbersMetadata(originalPhoneNumbersMetadata, updatedPhoneNumbersMetadata);
			mergedMetadata.AddRange(mergedPhoneNumbersMetadata);
			return mergedMetadata;
		}

		public override string ToString()
		{
			return "[User Metadata Merger]";
		}

		private static IEnumerable<PhoneNumbersMetadata> MergePhoneNumbersMetadata(IEnumerable<PhoneNumbersMetadata> originalPhoneNumbersMetadata, IEnumerable<PhoneNumbersMetadata> updatedPhoneNumbersMetadata)
		{
			AssertionHelper.NotNull(originalPhoneNumbersMetadata, "originalPhoneNumbersMetadata");
			AssertionHelper.NotNull(updatedPhoneNumbersMetadata, "updatedPhoneNumbersMetadata");
			// Here too, when one side has no phone metadata, the other side is returned unchanged.
			if (!originalPhoneNumbersMetadata.Any<PhoneNumbersMetadata>())
			{
				return updatedPhoneNumbersMetadata;
			}
			if (!updatedPhoneNumbersMetadata.Any<PhoneNumbersMetadata>())
			{
				return originalPhoneNumbersMetadata;
			}
			IEnumerable<PhoneNumber> originalPhoneNumbers = originalPhoneNumbersMetadata.SelectMany((PhoneNumbersMetadata metadata) => metadata.PhoneNumbers);
			IEnumerable<PhoneNumber> updatedPhoneNumbers = updatedPhoneNumbersMetadata.SelectMany((PhoneNumbersMetadata metadata) => metadata.PhoneNumbers);
			// An original number is kept only when no updated number has the same PhoneType, so
			// updates replace whole phone types.
			IEnumerable<PhoneNumber> retainedPhoneNumbers = from original in originalPhoneNumbers
			where updatedPhoneNumbers.All((PhoneNumber updated) => updated.PhoneType != original.PhoneType)
			select original;
			// All numbers are collapsed into a single PhoneNumbersMetadata, with updated numbers
			// ahead of retained ones.
			return EnumerableUtilities.ToEnumerable<PhoneNumbersMetadata>(new PhoneNumbersMetadata(updatedPhoneNumbers.Concat(retainedPhoneNumbers)));
		}
	}
}
