namespace CaldaVex.Core.Ucma.Preferences
{
    /// <summary>
    /// Converts a property list to a string and back; Deserialize should accept what Serialize
    /// produced.
    /// </summary>
    internal interface IPropertyListSerializer
    {
        /// <summary>
        /// Serializes an <see cref="IPropertyList"/> object into
        /// a string.
        /// </summary>
        string Serialize(IPropertyList propertyList);

        /// <summary>
        /// Deserializes an <see cref="IPropertyList"/> object from
        /// a string.
        /// </summary>
        IPropertyList Deserialize(string data);
    }
}
