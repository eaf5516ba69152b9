using System;
using System.IO;
using System.Net.Mime;
using System.Reflection;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides Quoted-Printable encoding helper methods.
    /// <para/>
    /// <remarks>
    /// Lync takes advantage of the '<c>System.Net.Mime.QuotedPrintableStream</c>' typed
    /// BCL class to perform Quoted-Printable encoding and decoding.
    /// This has been the recommended approach from Lync from it's initial inception in 2009.
    /// The implementation of 'quoted-printable' encoding implemented in the Open Source Lync SDK
    /// lacks support for per-line soft-breaks, and does not produce the same results. This is a problem when dealing with binary files.
    /// For example, using the Open Source Lync SDK implementation will send a corrupted JPEG/BMP/GIF to the remote endpoint,
    /// and the message will not be interpreted as the image file type from the source byte headers.
    /// <para/>
    /// By using the '<c>System.Net.Mime.QuotedPrintableStream</c>' class, the Lync SDK can easily provide atomic consistency during the encoding and decoding process.
    /// In addition, the implementations handle the encoding and decoding of linefeed characters properly, by replacing the relevant characters in the output stream.
    /// </remarks>
    /// </summary>
    public sealed class QuotedPrintableHelper : IQuotedPrintableHelper
    {
        /// <summary>
        /// Guards the one-time reflection lookup; the property reads the field without the lock
        /// first as a fast path.
        /// </summary>
        private static readonly object SyncObject = new object();

        /// <summary>
        /// Set only by LoadTypeInfo, and only after the constructor field is set. Decode reads it
        /// directly, so it must be used only after QuotedPrintableStreamConstructor has been
        /// evaluated.
        /// </summary>
        private static MethodInfo decodeBytesMethod;

        private static ConstructorInfo quotedPrintableConstructor;

        private static ConstructorInfo QuotedPrintableStreamConstructor
        {
            get
            {
                // Unlocked read: once set, the field never changes, so a non-null value can be
                // returned without taking the lock.
                if (quotedPrintableConstructor != null)
                {
                    return quotedPrintableConstructor;
                }

                // ReSharper disable once InconsistentlySynchronizedField
                lock (SyncObject)
                {
                    // Checked again inside the lock so that concurrent first callers load the type
                    // info only once.
                    if (quotedPrintableConstructor == null)
                    {
                        // If the internal type or its members are not found, the fields stay null
                        // and the invocations below throw NullReferenceException, which the catch
                        // blocks do not handle.
                        LoadTypeInfo();
                    }
                }

                return quotedPrintableConstructor;
            }
        }

        /// <summary>
        /// Encodes the buffer using the 'quoted-printable' Content-Transfer-Encoding type.
        /// The QuotedPrintableStream implementation takes into account per-line wraps.
        /// The caller should ensure that all bytes in <paramref name="buffer"/> are written to the stream.
        /// </summary>
        /// <param name="buffer">Buffer.</param>
        /// <param name="stream">Target stream.</param>
        public void Encode(byte[] buffer, Stream stream)
        {
            AssertionHelper.NotNull(buffer, nameof(buffer));
            AssertionHelper.NotNull(stream, nameof(stream));

            try
            {
                // The false argument is passed to the internal two-argument constructor of
                // QuotedPrintableStream.
                Stream quotedPrintableStream = (Stream)QuotedPrintableStreamConstructor.Invoke(new object[] { stream, false });
                quotedPrintableStream.Write(buffer, 0, buffer.Length);
                // Flush pushes any buffered encoded bytes to the target stream. The
                // quoted-printable stream is not disposed, so the caller's stream stays open.
                quotedPrintableStream.Flush();
            }
            catch (ArgumentNullException ex)
            {
                // Each catch maps a reflection or stream failure to InvalidOperationException, the
                // single failure type callers such as the parser wrap.
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to write the content into the stream. See inner exception for details.", ex);
            }
            catch (RankException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
            }
            catch (InvalidCastException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
            }
            catch (ArgumentException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to copy the content into the stream. See inner exception for details.", ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to use reflection on a class due to invalid access permission. See inner exception for details.", ex);
            }
            catch (TargetInvocationException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to invoke a method through reflection. See inner exception for details.", ex);
            }
            catch (TargetException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it was attempted to invoke an invalid target. See inner exception for details.", ex);
            }
            catch (TargetParameterCountException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to invoke as the number of parameters do not match the excepted. See inner exception for details.", ex);
            }
            catch (MethodAccessException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to access a method through reflection. See inner exception for details.", ex);
            }
            catch (MemberAccessException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as it failed to access a member through reflection. See inner exception for details.", ex);
            }
            catch (IOException ex)
            {
                throw new InvalidOperationException("Failed to encode the file transfer data as an I/O error occurred when flushing the stream. See inner exception for details.", ex);
            }
        }

        /// <summary>
        /// Decodes the buffer using the 'quoted-printable' Content-Transfer-Encoding type.
        /// The QuotedPrintableStream implementation takes into account per-line wraps.
        /// </summary>
        /// <param name="buffer">Buffer to decode.</param>
        /// <returns>Decoded data.</returns>
        public byte[] Decode(byte[] buffer)
        {
            AssertionHelper.NotNull(buffer, nameof(buffer));

            using (var outputStream = new MemoryStream())
            {
                try
                {
                    // The decoder is bound to outputStream, but the decoded bytes are taken from
                    // buffer below, not from this stream.
                    object quotedPrintableStream = QuotedPrintableStreamConstructor.Invoke(new object[] { outputStream, false });

                    // DecodeBytes is invoked with the whole buffer, and its integer result is used
                    // as the decoded length.
                    int length = (int)decodeBytesMethod.Invoke(quotedPrintableStream, new object[] { buffer, 0, buffer.Length });

                    var destination = new byte[length];
                    // Copies the first length bytes of buffer; this works only if DecodeBytes
                    // decodes in place within the array.
                    Array.Copy(buffer, destination, length);

                    return destination;
                }
                catch (RankException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
                }
                catch (ArrayTypeMismatchException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
                }
                catch (InvalidCastException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
                }
                catch (ArgumentException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to copy the content into the destination array. See inner exception for details.", ex);
                }
                catch (System.Security.SecurityException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to use reflection on a class due to invalid access permission. See inner exception for details.", ex);
                }
                catch (TargetInvocationException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to invoke a method through reflection. See inner exception for details.", ex);
                }
                catch (TargetException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it was attempted to invoke an invalid target. See inner exception for details.", ex);
                }
                catch (TargetParameterCountException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to invoke as the number of parameters do not match the excepted. See inner exception for details.", ex);
                }
                catch (MethodAccessException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to access a method through reflection. See inner exception for details.", ex);
                }
                catch (MemberAccessException ex)
                {
                    throw new InvalidOperationException("Failed to decode the file transfer data as it failed to access a member through reflection. See inner exception for details.", ex);
                }
            }
        }

        private static void LoadTypeInfo()
        {
            // The internal type is found through the assembly that holds the public ContentType
            // class, since it cannot be referenced directly.
            Type quotedPrintableType = typeof(ContentType).Assembly.GetType("System.Net.Mime.QuotedPrintableStream");
            // NonPublic and Instance flags are needed because the two-argument constructor is not
            // public.
            quotedPrintableConstructor = quotedPrintableType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Stream), typeof(bool) }, null);
            // Only public instance methods are searched here; a null result surfaces later, when
            // Decode invokes it.
            decodeBytesMethod = quotedPrintableType.GetMethod("DecodeBytes");
        }
    }
}
