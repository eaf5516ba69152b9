namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Describes an operation that a reader executes (or would execute) to read data; its string form names it.
    /// </summary>
    public interface IReadOperationDescription
    {
    }
}
