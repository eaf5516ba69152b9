// Stand-in for Active Directory's LDAP service: the BER encoding (X.690, definite lengths, one-byte tags) of the LDAP
// messages of RFC 4511 that the stand-in reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CaldaVex.Stubs.Ldap
{
    /// <summary>One BER element: its tag and either its contents or, when constructed, its child elements.</summary>
    internal sealed class BerElement
    {
        public BerElement(byte tag, byte[] contents)
        {
            Tag = tag;
            Contents = contents;
        }

        public byte Tag { get; }

        public byte[] Contents { get; }

        /// <summary>The tag number without its class and constructed bits.</summary>
        public int Number => Tag & 0x1f;

        public IReadOnlyList<BerElement> Children
        {
            get
            {
                var children = new List<BerElement>();
                using (var stream = new MemoryStream(Contents))
                {
                    BerElement child;
                    while ((child = Ber.Read(stream)) != null)
                    {
                        children.Add(child);
                    }
                }

                return children;
            }
        }

        public string AsString => Encoding.UTF8.GetString(Contents);

        public long AsInteger
        {
            get
            {
                long value = Contents.Length > 0 && (Contents[0] & 0x80) != 0 ? -1 : 0;
                foreach (byte b in Contents)
                {
                    value = (value << 8) | b;
                }

                return value;
            }
        }
    }

    /// <summary>Reads and writes BER elements.</summary>
    internal static class Ber
    {
        public const byte Integer = 0x02;
        public const byte OctetString = 0x04;
        public const byte Enumerated = 0x0a;
        public const byte Sequence = 0x30;
        public const byte Set = 0x31;

        /// <summary>Reads the next element, or returns null at the end of the stream.</summary>
        public static BerElement Read(Stream stream)
        {
            int tag = stream.ReadByte();
            if (tag < 0)
            {
                return null;
            }

            int length = ReadByteOrFail(stream);
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7f;
                length = 0;
                for (int i = 0; i < count; i++)
                {
                    length = (length << 8) | ReadByteOrFail(stream);
                }
            }

            var contents = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(contents, read, length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException("The LDAP message ended early.");
                }

                read += n;
            }

            return new BerElement((byte)tag, contents);
        }

        public static byte[] Element(byte tag, byte[] contents)
        {
            var output = new MemoryStream();
            output.WriteByte(tag);
            if (contents.Length < 0x80)
            {
                output.WriteByte((byte)contents.Length);
            }
            else
            {
                output.WriteByte(0x84);
                output.Write(new[] { (byte)(contents.Length >> 24), (byte)(contents.Length >> 16), (byte)(contents.Length >> 8), (byte)contents.Length }, 0, 4);
            }

            output.Write(contents, 0, contents.Length);
            return output.ToArray();
        }

        public static byte[] Constructed(byte tag, IEnumerable<byte[]> children)
        {
            var contents = new MemoryStream();
            foreach (byte[] child in children)
            {
                contents.Write(child, 0, child.Length);
            }

            return Element(tag, contents.ToArray());
        }

        public static byte[] Constructed(byte tag, params byte[][] children) => Constructed(tag, (IEnumerable<byte[]>)children);

        public static byte[] String(string value) => Element(OctetString, Encoding.UTF8.GetBytes(value));

        public static byte[] Int(byte tag, long value)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)value);
                value >>= 8;
            }
            while (value != 0 && value != -1);

            if ((value == 0 && (bytes[0] & 0x80) != 0) || (value == -1 && (bytes[0] & 0x80) == 0))
            {
                bytes.Insert(0, (byte)value);
            }

            return Element(tag, bytes.ToArray());
        }

        private static int ReadByteOrFail(Stream stream)
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException("The LDAP message ended early.");
            }

            return b;
        }
    }
}
