namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     A structure to wrap the source item id.
    /// </summary>
    internal sealed class WrappedSourceId
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="WrappedSourceId" /> class.
        /// </summary>
        /// <param name="id">The id of the object.</param>
        /// <param name="changeKey">The change key of the object.</param>
        public WrappedSourceId(string id, string changeKey)
        {
            // Both values are required, so a wrapped id always carries a change key; an empty
            // string still passes these checks.
            AssertionHelper.NotNull(id, nameof(id));
            AssertionHelper.NotNull(changeKey, nameof(changeKey));

            // The properties are get-only and set once here, so the id and change key stay paired
            // for the object's lifetime.
            this.Id = id;
            this.ChangeKey = changeKey;
        }

        /// <summary>
        ///     Gets the object id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        ///     Gets the object change key.
        ///     Note: Microsoft Exchange Server 2010 and later versions use "ChangeKeys" to track whether objects have been modified
        ///     between calls to EWS.
        ///     When you use the GetItem operation to retrieve an object, the object returned in the response includes a ChangeKey
        ///     element. To confirm that the object has not been modified since your last call, specify the
        ///     value for that element in subsequent calls to the GetItem operation. You can also use "ChangeKeys" to perform
        ///     conditional updates or deletes of an item.
        /// </summary>
        public string ChangeKey { get; }
    }
}
