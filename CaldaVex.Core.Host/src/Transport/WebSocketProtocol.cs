using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace CaldaVex.Core.Host.Transport
{
    /// <summary>
    /// The server side of the WebSocket protocol (RFC 6455): the opening handshake and the framing.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="false"/>
    internal static class WebSocketProtocol
    {
        /// <summary>
        /// The frame types (opcodes) of RFC 6455.
        /// </summary>
        public enum Opcode
        {
            Continuation = 0x0,
            Text = 0x1,
            Binary = 0x2,
            Close = 0x8,
            Ping = 0x9,
            Pong = 0xA
        }

        /// <summary>
        /// The status code of a close frame sent when a connection is disposed of (normal closure).
        /// </summary>
        public const ushort NormalClosure = 1000;

        /// <summary>
        /// The longest message (all frames of it) a client may send.
        /// </summary>
        public const int MaximumMessageLength = 16 * 1024 * 1024;

        /// <summary>
        /// The longest opening handshake a client may send.
        /// </summary>
        private const int MaximumHandshakeLength = 16 * 1024;

        /// <summary>
        /// The value RFC 6455 appends to the client's key to compute the accept value.
        /// </summary>
        private const string AcceptKeySuffix = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        /// <summary>
        /// A frame as read from a client, unmasked.
        /// </summary>
        public sealed class Frame
        {
            public Frame(bool isFinal, Opcode opcode, byte[] payload)
            {
                IsFinal = isFinal;
                Opcode = opcode;
                Payload = payload;
            }

            public bool IsFinal { get; }

            public Opcode Opcode { get; }

            public byte[] Payload { get; }
        }

        /// <summary>
        /// Reads a client's opening handshake and answers it: "101 Switching Protocols" to a WebSocket upgrade request;
        /// anything else goes to the plain request handler, or is answered "400 Bad Request" without one.
        /// </summary>
        /// <param name="stream">The connection's stream.</param>
        /// <param name="plainRequestHandler">Answers a request that is no WebSocket upgrade (its request line and
        /// headers; the stream is past them), or <see langword="null"/>.</param>
        /// <returns><see langword="true"/> when the connection now speaks the WebSocket protocol.</returns>
        public static async Task<bool> AcceptHandshakeAsync(Stream stream,
            Func<string, IDictionary<string, string>, Task> plainRequestHandler = null)
        {
            string request = await ReadHandshakeAsync(stream);
            if (request == null)
            {
                return false;
            }

            string[] lines = request.Split(new[] { "\r\n" }, StringSplitOptions.None);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            if (!lines[0].StartsWith("GET ", StringComparison.Ordinal) ||
                !headers.TryGetValue("Upgrade", out string upgrade) ||
                upgrade.IndexOf("websocket", StringComparison.OrdinalIgnoreCase) < 0 ||
                !headers.TryGetValue("Sec-WebSocket-Key", out string key) || key.Length == 0)
            {
                if (plainRequestHandler != null)
                {
                    await plainRequestHandler(lines[0], headers);
                    return false;
                }
                await WriteAsciiAsync(stream,
                    "HTTP/1.1 400 Bad Request\r\nConnection: close\r\nContent-Length: 0\r\n\r\n");
                return false;
            }

            string accept;
            using (SHA1 sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + AcceptKeySuffix)));
            }
            await WriteAsciiAsync(stream,
                "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n" +
                "Sec-WebSocket-Accept: " + accept + "\r\n\r\n");
            return true;
        }

        /// <summary>
        /// Reads one frame.
        /// </summary>
        /// <param name="stream">The connection's stream.</param>
        /// <returns>The frame, or <see langword="null"/> when the stream ended.</returns>
        /// <exception cref="InvalidDataException">The frame is longer than <see cref="MaximumMessageLength"/>.</exception>
        public static async Task<Frame> ReadFrameAsync(Stream stream)
        {
            byte[] header = await ReadExactlyAsync(stream, 2);
            if (header == null)
            {
                return null;
            }

            bool isMasked = (header[1] & 0x80) != 0;
            long length = header[1] & 0x7F;
            if (length >= 126)
            {
                byte[] extended = await ReadExactlyAsync(stream, length == 126 ? 2 : 8);
                if (extended == null)
                {
                    return null;
                }
                length = 0;
                foreach (byte b in extended)
                {
                    length = (length << 8) | b;
                }
            }
            if (length < 0 || length > MaximumMessageLength)
            {
                throw new InvalidDataException("A frame of " + length + " bytes is longer than the protocol allows.");
            }

            byte[] mask = isMasked ? await ReadExactlyAsync(stream, 4) : new byte[4];
            byte[] payload = mask == null ? null : await ReadExactlyAsync(stream, (int)length);
            if (payload == null)
            {
                return null;
            }
            for (int i = 0; i < payload.Length; i++)
            {
                payload[i] ^= mask[i % 4];
            }
            return new Frame((header[0] & 0x80) != 0, (Opcode)(header[0] & 0x0F), payload);
        }

        /// <summary>
        /// Writes one final, unmasked frame (servers do not mask).
        /// </summary>
        /// <param name="stream">The connection's stream.</param>
        /// <param name="opcode">The type of the frame.</param>
        /// <param name="payload">The payload.</param>
        public static async Task WriteFrameAsync(Stream stream, Opcode opcode, byte[] payload)
        {
            byte[] frame = BuildFrame(opcode, payload);
            await stream.WriteAsync(frame, 0, frame.Length);
            await stream.FlushAsync();
        }

        /// <summary>
        /// Builds one final, unmasked frame.
        /// </summary>
        /// <param name="opcode">The type of the frame.</param>
        /// <param name="payload">The payload.</param>
        /// <returns>The bytes of the frame.</returns>
        public static byte[] BuildFrame(Opcode opcode, byte[] payload)
        {
            int headerLength = payload.Length < 126 ? 2 : payload.Length <= UInt16.MaxValue ? 4 : 10;
            var frame = new byte[headerLength + payload.Length];
            frame[0] = (byte)(0x80 | (int)opcode);
            if (headerLength == 2)
            {
                frame[1] = (byte)payload.Length;
            }
            else
            {
                frame[1] = (byte)(headerLength == 4 ? 126 : 127);
                for (int i = headerLength - 1, length = payload.Length; i >= 2; i--, length >>= 8)
                {
                    frame[i] = (byte)(length & 0xFF);
                }
            }
            Buffer.BlockCopy(payload, 0, frame, headerLength, payload.Length);
            return frame;
        }

        /// <summary>
        /// Builds the payload of a close frame: the status code, big-endian.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <returns>The payload.</returns>
        public static byte[] ClosePayload(ushort statusCode)
        {
            return new[] { (byte)(statusCode >> 8), (byte)(statusCode & 0xFF) };
        }

        /// <summary>
        /// Reads the handshake up to its empty line, a byte at a time so that no frame is read with it.
        /// </summary>
        /// <returns>The handshake's text, or <see langword="null"/> when the stream ended or the handshake is too long.
        /// </returns>
        private static async Task<string> ReadHandshakeAsync(Stream stream)
        {
            var bytes = new List<byte>();
            var buffer = new byte[1];
            while (bytes.Count < MaximumHandshakeLength)
            {
                if (await stream.ReadAsync(buffer, 0, 1) == 0)
                {
                    return null;
                }
                bytes.Add(buffer[0]);
                int n = bytes.Count;
                if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
                {
                    return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads exactly the given number of bytes.
        /// </summary>
        /// <returns>The bytes, or <see langword="null"/> when the stream ended first.</returns>
        private static async Task<byte[]> ReadExactlyAsync(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read = await stream.ReadAsync(buffer, offset, count - offset);
                if (read == 0)
                {
                    return null;
                }
                offset += read;
            }
            return buffer;
        }

        /// <summary>
        /// Writes an HTTP answer.
        /// </summary>
        private static async Task WriteAsciiAsync(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            await stream.WriteAsync(bytes, 0, bytes.Length);
            await stream.FlushAsync();
        }
    }
}
