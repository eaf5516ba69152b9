/*
 * Turns a preference data string into a compressed string and back again.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database
{
    public interface IPreferencesCompressor
    {
        string Compress(string data);
        string Decompress(string compressedData);
    }
}
