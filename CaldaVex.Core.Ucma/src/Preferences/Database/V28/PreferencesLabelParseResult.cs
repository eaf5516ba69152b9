namespace CaldaVex.Core.Ucma.Preferences.Database.V28;

using System.Xml.Linq;

using Common.Data;
using Common.Runtime;

/// <summary>
/// Represents the result of parsing a preferences label.
/// </summary>
internal sealed class PreferencesLabelParseResult
{
    /// <summary>
    /// Instantiates a new <see cref="PreferencesLabelParseResult" /> instance with the specified <paramref name="readOperationRejection" />.
    /// </summary>
    public PreferencesLabelParseResult(IReadOperationRejection readOperationRejection)
    {
        // Exactly one of the two properties is set; the other stays null.
        AssertionHelper.NotNull(readOperationRejection, nameof(readOperationRejection));

        this.ReadOperationRejection = readOperationRejection;
    }

    /// <summary>
    /// Instantiates a new <see cref="PreferencesLabelParseResult" /> instance with the specified <paramref name="documentElement" />.
    /// </summary>
    public PreferencesLabelParseResult(XElement documentElement)
    {
        // A successful parse sets only DocumentElement, so ReadOperationRejection stays null, and
        // callers can test that property for success.
        AssertionHelper.NotNull(documentElement, nameof(documentElement));

        this.DocumentElement = documentElement;
    }
        
    /// <summary>
    /// Gets a <see cref="IReadOperationRejection" /> instance describing why the parse
    /// operation was rejected, or <c>null</c> if the parse operation was successful,
    /// </summary>
    public IReadOperationRejection ReadOperationRejection { get; }

    /// <summary>
    /// Gets the <see cref="XElement" /> representing the document element of the parsed
    /// document, or <c>null</c> if the parse operation was not successful.
    /// </summary>
    public XElement DocumentElement { get; }
}
