/*
 * Marks contiguous history search options that are used for a contextual search, and adds no
 * fields.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class ContextualHistorySearchOptions : ContiguousHistorySearchOptions;
