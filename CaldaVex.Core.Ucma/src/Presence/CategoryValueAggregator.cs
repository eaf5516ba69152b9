using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Default thread-safe implementation of <see cref="ICategoryValueAggregator{TCategoryValue}"/>.
	/// </summary>
	/// <typeparam name="TCategoryValue">The type of the category value.</typeparam>
	internal sealed class CategoryValueAggregator<TCategoryValue> :
		ICategoryValueAggregator<TCategoryValue>
		where TCategoryValue : IPresenceCategoryValue
	{
		/// <summary>
		/// The presence category parser associated with this instance.
		/// </summary>
		private readonly IPresenceCategoryParser<TCategoryValue> presenceCategoryParser;

		/// <summary>
		/// The category value merger associated with this instance.
		/// </summary>
		private readonly ICategoryValueMerger<TCategoryValue> categoryValueMerger;

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryValueAggregator{TCategoryValue}" /> class.
		/// </summary>
		/// <param name="categoryValueMerger">The category value merger.</param>
		/// <param name="presenceCategoryParser">
		/// The presence category parser that is responsible for the conversion of received presence categories.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="categoryValueMerger"/> and/or <paramref name="presenceCategoryParser"/> is
		/// <see langword="null" />.
		/// </exception>
		public CategoryValueAggregator(
			ICategoryValueMerger<TCategoryValue> categoryValueMerger, IPresenceCategoryParser<TCategoryValue> presenceCategoryParser)
		{
			AssertionHelper.NotNull(categoryValueMerger, nameof(categoryValueMerger));
			AssertionHelper.NotNull(presenceCategoryParser, nameof(presenceCategoryParser));

			this.categoryValueMerger = categoryValueMerger;
			this.presenceCategoryParser = presenceCategoryParser;
		}

		/// <summary>
		/// Parses and merges the received presence categories.
		/// </summary>
		/// <param name="precenceCategories">The wrapped presence categories.</param>
		/// <returns>
		/// The merged values of the parsed presence categories.
		/// </returns>
		public IEnumerable<TCategoryValue> Read(IEnumerable<IWrappedPresenceCategoryWithMetadata> precenceCategories)
		{
			AssertionHelper.NotNull(precenceCategories, nameof(precenceCategories));

			var parsedCategoryInformation = new List<TCategoryValue>();

			// Categories are parsed in the given order, and that order is passed on to the merger.
			foreach (var category in precenceCategories)
			{
				// Categories this parser does not handle are skipped silently, so mixed input is
				// allowed.
				if (!presenceCategoryParser.CanParse(category))
					continue;

				Logger.Verbose("Parsing the presence category '{0}' using parser '{1}'.",
				               category.Name, presenceCategoryParser);

				var parsedCategory = presenceCategoryParser.Parse(category);
				// A parser may return null for a category it accepted; such values are dropped
				// before merging.
				if (parsedCategory == null)
				{
					Logger.Verbose("Ignoring category '{0}' as the parsed value is null.", category.Name);
					continue;
				}

				parsedCategoryInformation.Add(parsedCategory);
			}

			// Materialized so the returned values do not change if the merger returns a deferred
			// sequence.
			return categoryValueMerger.Merge(parsedCategoryInformation).ToList();
		}
	}
}
