/*
 * Serves as the abstract base for every history search date criterion.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

public abstract class HistorySearchDateCriteria;
