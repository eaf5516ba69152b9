/*
 * Converts between integers and byte runs of decimal digits, with one digit per byte held in the
 * low four bits.
 */
using System;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal sealed class BcdConverter
    {
        public int FromBinaryCodedDecimal(byte[] binaryCodedDecimal, int offset, int length)
        {
            var value = 0;

            // Reads the most significant digit first, so bytes 0x31, 0x32 give 0*10+1 = 1, then
            // 1*10+2 = 12.
            for (var i = offset; i < offset + length; i++)
            {
                value *= 10;

                // Ensures the leftmost four bits are stripped off to prevent UriFormatException in Data MSRP Uri creation.
                value += binaryCodedDecimal[i] & 15;
            }

            return value;
        }

        public byte[] ToBinaryCodedDecimal(int value)
        {
            var numberOfDigits = value.ToString().Length;
            var valueBcdBytes = new byte[numberOfDigits];

            for (var factor = 0; factor < numberOfDigits; factor++)
            {
                // For 305 and factor 1, 305/10 = 30.5 truncates to 30, and 30 % 10 = 0.
                var workingValue = (int)(value / Math.Pow(10, factor)) % 10;
                // Setting the high nibble to 3 turns each digit into its ASCII code, so 305
                // becomes 0x33, 0x30, 0x35.
                var hex = 0x30 | (byte)workingValue;

                valueBcdBytes[numberOfDigits - factor - 1] = (byte)hex;
            }

            return valueBcdBytes;
        }
    }
}
