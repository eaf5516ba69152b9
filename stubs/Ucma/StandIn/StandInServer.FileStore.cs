// Stand-in, in process, for the file store web service of the Skype for Business persistent chat pool (the
// MGCWebService that file tokens point at): served over HTTP on loopback at PersistentChatFileStoreUri, with the six
// SOAP operations the back end calls (SOAP 1.1 from its WCF client, SOAP 1.2 from its chunk client). It keeps the
// files posted to each room, in memory, for as long as the stand-in server lives; every call carries a file token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Rtc.Chat.Endpoint.Messaging.ChatServices;

namespace Microsoft.Rtc.StandIn
{
    public sealed partial class StandInServer
    {
        /// <summary>The file store's largest file, and the largest piece of a file one request carries, in KB.</summary>
        private const int MaxFileSizeInKB = 10240, MaxRequestContentInKB = 64;

        private static readonly XNamespace ServiceNamespace = "http://www.microsoft.com";
        private static readonly XNamespace Soap12Namespace = "http://www.w3.org/2003/05/soap-envelope";

        private readonly Dictionary<string, Tuple<Guid, GetFileTokenCommand.Types>> fileTokens = new Dictionary<string, Tuple<Guid, GetFileTokenCommand.Types>>(StringComparer.Ordinal);
        private readonly Dictionary<string, MemoryStream> storedFiles = new Dictionary<string, MemoryStream>(StringComparer.Ordinal);
        private HttpListener fileStoreListener;

        /// <summary>Stops serving the file store.</summary>
        private void StopFileStore()
        {
            lock (syncRoot)
            {
                fileStoreListener?.Close();
                fileStoreListener = null;
            }
        }

        /// <summary>Hands out a token for the room's files and serves the file store at its address.</summary>
        private GetFileTokenReply IssueFileToken(Guid room, GetFileTokenCommand.Types type)
        {
            string token = Guid.NewGuid().ToString("N");
            Uri storeUri = PersistentChatFileStoreUri;
            lock (syncRoot)
            {
                fileTokens[token] = Tuple.Create(room, type);
                string prefix = new Uri(storeUri, ".").AbsoluteUri;
                if (fileStoreListener == null || !fileStoreListener.Prefixes.Contains(prefix))
                {
                    fileStoreListener?.Close();
                    var listener = new HttpListener();
                    listener.Prefixes.Add(prefix);
                    listener.Start();
                    fileStoreListener = listener;
                    Task.Run(() => ServeFileStoreAsync(listener));
                }
            }
            return new GetFileTokenReply(token, storeUri);
        }

        private async Task ServeFileStoreAsync(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception exception) when (exception is HttpListenerException || exception is ObjectDisposedException || exception is InvalidOperationException)
                {
                    return;
                }
                _ = Task.Run(() => AnswerFileStoreRequest(context));
            }
        }

        /// <summary>Runs the operation the SOAP body names and answers in the request's SOAP version; a refusal is a SOAP fault.</summary>
        private void AnswerFileStoreRequest(HttpListenerContext context)
        {
            XNamespace soap = Soap12Namespace;
            XElement response;
            try
            {
                XElement envelope = XDocument.Load(context.Request.InputStream).Root;
                soap = envelope.Name.Namespace;
                XElement operation = envelope.Element(soap + "Body").Elements().First();
                string name = operation.Name.LocalName;
                response = new XElement(ServiceNamespace + (name + "Response"), new XElement(ServiceNamespace + (name + "Result"), RunFileStoreOperation(name, operation)));
                context.Response.StatusCode = 200;
            }
            catch (Exception exception)
            {
                response = soap == Soap12Namespace
                    ? new XElement(soap + "Fault", new XElement(soap + "Code", new XElement(soap + "Value", "soap:Sender")), new XElement(soap + "Reason", new XElement(soap + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), exception.Message)))
                    : new XElement(soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", exception.Message));
                context.Response.StatusCode = 500;
            }
            byte[] body = Encoding.UTF8.GetBytes(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap), new XElement(soap + "Body", response)).ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = (soap == Soap12Namespace ? "application/soap+xml" : "text/xml") + "; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private object RunFileStoreOperation(string name, XElement operation)
        {
            string Argument(string argument) => operation.Elements().FirstOrDefault(e => e.Name.LocalName == argument)?.Value ?? string.Empty;
            switch (name)
            {
                case "RequestUniqueFilenameWithExtension":
                    return Guid.NewGuid().ToString("N") + Path.GetExtension(Argument("pathName"));
                case "GetMaxFileSizeInKB":
                    return MaxFileSizeInKB;
                case "GetMaxRequestContentInKB":
                    return MaxRequestContentInKB;
                case "GetFileSize":
                    return FindStoredFile(Argument("token"), Argument("channelId"), Argument("repositoryFileName"), GetFileTokenCommand.Types.Read).Length;
                case "DownloadChunk":
                    return Convert.ToBase64String(ReadStoredFile(FindStoredFile(Argument("token"), Argument("channelId"), Argument("reposFileName"), GetFileTokenCommand.Types.Read), long.Parse(Argument("offset")), int.Parse(Argument("bufferSize"))));
                case "AppendChunk":
                    AppendStoredFile(Argument("token"), Argument("channelId"), Argument("uniqueFilename"), Convert.FromBase64String(Argument("fileChunk")), long.Parse(Argument("offset")));
                    return Argument("uniqueFilename");
                default:
                    throw new InvalidOperationException("The file store has no operation " + name + ".");
            }
        }

        /// <summary>Writes a piece at the end of a room's file (a new file at offset 0); an empty piece closes the upload.</summary>
        private void AppendStoredFile(string token, string channelId, string fileName, byte[] chunk, long offset)
        {
            string key = AuthorizeFileAccess(token, channelId, fileName, GetFileTokenCommand.Types.Write);
            lock (syncRoot)
            {
                if (!storedFiles.TryGetValue(key, out MemoryStream file) && offset == 0)
                {
                    storedFiles[key] = file = new MemoryStream();
                }
                if (file == null || file.Length != offset)
                {
                    throw new InvalidOperationException("A piece of " + fileName + " must start at the end of the file.");
                }
                file.Seek(0, SeekOrigin.End);
                file.Write(chunk, 0, chunk.Length);
            }
        }

        private MemoryStream FindStoredFile(string token, string channelId, string fileName, GetFileTokenCommand.Types type)
        {
            string key = AuthorizeFileAccess(token, channelId, fileName, type);
            lock (syncRoot)
            {
                return storedFiles.TryGetValue(key, out MemoryStream file) ? file : throw new InvalidOperationException("The room has no file " + fileName + ".");
            }
        }

        private byte[] ReadStoredFile(MemoryStream file, long offset, int count)
        {
            lock (syncRoot)
            {
                byte[] chunk = new byte[Math.Max(0, Math.Min(count, file.Length - offset))];
                Array.Copy(file.GetBuffer(), offset, chunk, 0, chunk.Length);
                return chunk;
            }
        }

        /// <summary>The key of the room's file when the token was issued for the room with the right to read (or write).</summary>
        private string AuthorizeFileAccess(string token, string channelId, string fileName, GetFileTokenCommand.Types type)
        {
            Guid room = Guid.Parse(channelId);
            lock (syncRoot)
            {
                if (!fileTokens.TryGetValue(token, out Tuple<Guid, GetFileTokenCommand.Types> grant) || grant.Item1 != room || (type == GetFileTokenCommand.Types.Write && grant.Item2 != type))
                {
                    throw new InvalidOperationException("The file token does not grant this access to the room's files.");
                }
            }
            return room.ToString("N") + "/" + fileName;
        }
    }
}
