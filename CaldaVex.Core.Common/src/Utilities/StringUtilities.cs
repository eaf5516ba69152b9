using System.Security.Cryptography;
using System.Text;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public sealed class StringUtilities : IStringUtilities
    {
        /// <inheritdoc/>
        public string GenerateRandomString(int length, string allowedCharacters)
        {
            AssertionHelper.InRange(0, int.MaxValue, length, nameof(length));
            AssertionHelper.NotNullOrEmpty(allowedCharacters, nameof(allowedCharacters));

            var builder = new StringBuilder(length);
            var buffer = new byte[4];
            using (var random = RandomNumberGenerator.Create())
            {
                while (builder.Length < length)
                {
                    random.GetBytes(buffer);
                    uint value = (uint)(buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24));

                    // Values from the incomplete last block are dropped, so that every character is equally likely.
                    if (value >= uint.MaxValue - (uint.MaxValue % (uint)allowedCharacters.Length))
                    {
                        continue;
                    }

                    builder.Append(allowedCharacters[(int)(value % (uint)allowedCharacters.Length)]);
                }
            }

            return builder.ToString();
        }

        public override string ToString()
        {
            return "[String Utilities]";
        }
    }
}
