/*
 * Turns preference text into a compact string and back. Compress encodes the text as UTF-8, gzips
 * the bytes and Base64-encodes the result, and Decompress undoes these steps in reverse order.
 * Invalid Base64 input is reported as ArgumentException, and any other decompression error
 * propagates unchanged.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database;

using System;
using System.Text;

using Common.Data;
using Common.Runtime;

public sealed class PreferencesCompressor :
    IPreferencesCompressor
{
    public string Compress(string data)
    {
        AssertionHelper.NotNull(data, "data");

        try
        {
            return Convert.ToBase64String(GzipCompressor.Compress(Encoding.UTF8.GetBytes(data)));
        }
        catch (EncoderFallbackException exception)
        {
            throw new ArgumentException("Could not encode given data to UTF8.", data, exception);
        }
    }

    public string Decompress(string compressedData)
    {
        AssertionHelper.NotNull(compressedData, "compressedData");

        try
        {
            return Encoding.UTF8.GetString(GzipCompressor.Decompress(Convert.FromBase64String(compressedData)));
        }
        catch (FormatException exception)
        {
            throw new ArgumentException("Wrongly formatted compressed data.", compressedData, exception);
        }
    }
}
