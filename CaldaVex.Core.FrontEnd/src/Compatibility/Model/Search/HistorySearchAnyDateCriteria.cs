/*
 * Selects a history search with no date restriction at all.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public class HistorySearchAnyDateCriteria : HistorySearchDateCriteria;
