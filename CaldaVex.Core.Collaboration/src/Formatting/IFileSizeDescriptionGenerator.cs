/*
 * Turns a byte count into a text description of the file size.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IFileSizeDescriptionGenerator
    {
        string GenerateFileSizeDescription(long fileSizeBytes);
    }
}
