using CaldaVex.Core.Collaboration.Connectors.Search;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by objects that validate different history search option configurations.
	/// </summary>
	internal interface IHistorySearchOptionsValidator
	{
		/// <summary>
		/// Asserts that the parameters specified in the options argument are valid.
		/// </summary>
		/// <param name="initialCriteriaHistorySearchOptions">The options to validate.</param>
		void AssertValid(InitialCriteriaHistorySearchOptions initialCriteriaHistorySearchOptions);

		/// <summary>
		/// Asserts that the parameters specified in the options argument are valid.
		/// </summary>
		/// <param name="pagingCriteriaHistorySearchOptions">The options to validate.</param>
		void AssertValid(PagingCriteriaHistorySearchOptions pagingCriteriaHistorySearchOptions);

		/// <summary>
		/// Asserts that the parameters specified in the options argument are valid.
		/// </summary>
		/// <param name="contextualHistorySearchOptions">The options to validate.</param>
		void AssertValid(ContextualHistorySearchOptions contextualHistorySearchOptions);

		/// <summary>
		/// Asserts that the parameters specified in the options argument are valid.
		/// </summary>
		/// <param name="pagingContiguousHistorySearchOptions">The options to validate.</param>
		void AssertValid(PagingContiguousHistorySearchOptions pagingContiguousHistorySearchOptions);
	}
}
