namespace CaldaVex.Core.ManagementTool.ViewModels.Database
{
    /// <summary>
    ///     Defines a description of a database installation operation; the type of the description tells which operation it is.
    /// </summary>
    internal interface IDatabaseInstallationOperationDescription
    {
    }
}
