namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Builds a reader over one RTF document, so each message gets its own reader.
    /// </summary>
    public interface IRtfReaderFactory
    {
        IRtfReader CreateReader(string rtfDocument);
    }
}
