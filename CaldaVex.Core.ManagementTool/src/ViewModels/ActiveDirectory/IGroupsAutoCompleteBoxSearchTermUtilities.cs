/*
 * Derives a search term from the input box text and decides whether earlier results can still
 * serve the next term.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
    internal interface IGroupsAutoCompleteBoxSearchTermUtilities
    {
        string GetSearchTerm(string inputBoxValue);
        bool AreResultsFromPreviousSearchTermStillRelevant(string previousSearchTerm, string nextSearchTerm);
    }
}
