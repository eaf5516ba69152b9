namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{

    /// <summary>
    /// Contract of <see cref="WellKnownFilterType"/>, as its callers use it.
    /// </summary>
    internal interface IFilterType
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        WellKnownFilterIdentifier Identifier { get; }
    }
}
