/*
 * Groups the sort field and direction with the start offset and limit of a directory page request.
 */
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Directory;

public class SortParameters
{
    public SortDirection Direction { get; set; }

    public int Limit { get; set; }

    public UserField SortField { get; set; }

    public int Start { get; set; }
}
