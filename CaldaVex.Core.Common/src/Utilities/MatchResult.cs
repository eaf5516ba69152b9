namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// A match found in a string: what it yields and where it stands.
    /// </summary>
    /// <typeparam name="T">The type of what the match yields.</typeparam>
    public sealed class MatchResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MatchResult{T}"/> class.
        /// </summary>
        /// <param name="match">What the match yields.</param>
        /// <param name="index">The index of the match in the string.</param>
        /// <param name="length">The length of the matched text.</param>
        public MatchResult(T match, int index, int length)
        {
            Runtime.AssertionHelper.InRange(0, int.MaxValue, index, nameof(index));
            Runtime.AssertionHelper.InRange(0, int.MaxValue, length, nameof(length));

            Match = match;
            Index = index;
            Length = length;
        }

        /// <summary>
        /// Gets what the match yields.
        /// </summary>
        public T Match { get; }

        /// <summary>
        /// Gets the index of the match in the string.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the length of the matched text.
        /// </summary>
        public int Length { get; }

        public override string ToString()
        {
            return "[Match Result: Match='" + Match + "', Index='" + Index + "', Length='" + Length + "']";
        }
    }
}
