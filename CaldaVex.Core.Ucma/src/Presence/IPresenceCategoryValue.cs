namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// A value parsed from the data of one presence category.
    /// </summary>
    internal interface IPresenceCategoryValue
    {
    }
}
