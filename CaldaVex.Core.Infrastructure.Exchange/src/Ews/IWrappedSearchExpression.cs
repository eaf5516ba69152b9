namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// A search expression of a restriction.
    /// </summary>
    internal interface IWrappedSearchExpression
    {

    }
}
