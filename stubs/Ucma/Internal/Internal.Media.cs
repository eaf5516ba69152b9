// Stand-in for the internal RTP/SDP/ICE media stack of Microsoft UCMA 5.0 (namespaces Microsoft.Rtc.Internal.Media,
// Microsoft.Rtc.Internal.Collaboration.Media and neighbours) that the UCMA 5.0 adapter's peer-to-peer file transfer and audio relay
// are written against. The RTP data channel's sender and receiver carry bytes in process: what a call's sender sends
// fills the buffers of the peer call's receiver (RtpConference pairs them). The rest carries values: no SDP, ICE or
// network transport is run.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.Rtc.Internal.Media
{
    public enum RtpEndpointLocation { None, Internal, External }
    public enum RtpTransportType { UDP, TCP, TLS }
    public enum RtpConnectionType
    {
        HostConnection = 1, PeerReflexiveConnection = 2, ReflexiveConnection = 4, RelayConnection = 8, TcpMediaRelayConnection = 16,
        TcpReflexiveConnection = 32, TlsMediaRelayConnection = 64, TurnConnection = 128, UdpMediaRelayConnection = 256,
        UdpReflexiveConnection = 512, VpnConnection = 1024
    }
    public enum RtpNetworkType { Unknown, Wired, Wireless }
    public enum RtpIceVersionType { V19, V19Rfc }
    [Flags]
    public enum RtpIceWarningFlags
    {
        None = 0, InvalidMediaRelayCandidateUrl = 1, NoMediaRelayAttempted = 2, NoMediaRelayPingResponseReceived = 4,
        NoMediaRelayResponseReceived = 8, ReceivedSOConnectionReset = 16
    }
    public enum RtpEndpointFederation { None, Federated }
    public enum RtpEndpointState { Idle, Connecting, Connected, Disconnected, Failed }
    public enum RtpStreamState { Stopped, Started }
    public enum RtpMediaType { FileTransfer }
    public enum RtpMediaBufferThresholdMode { Bytes, Buffers }
    public enum RtpSecurityStyle { Utf8Base64 }
    public enum MediaEncryptionPolicy { Disabled, SupportEncryption, RequireEncryption }
    public enum ScaleSrtpRole { None, Sender, Receiver }

    public class RtpSubModality
    {
        private RtpSubModality(string name) { Name = name; }
        public static RtpSubModality FileTransfer { get; } = new RtpSubModality("FileTransfer");
        public string Name { get; }
    }

    public class MediaCollection<T> : Collection<T>
    {
    }

    public class RtpStateChangedEventArgs<T> : EventArgs
    {
        public RtpStateChangedEventArgs(T previousState, T state) { PreviousState = previousState; State = state; }
        public T PreviousState { get; }
        public T State { get; }
    }

    public class RtpEndpointConnectivityEventArgs : EventArgs
    {
    }

    public class RtpPeerID
    {
    }

    /// <summary>A failure of the media stack.</summary>
    [Serializable]
    public class MediaException : Exception
    {
        public MediaException(string message) : base(message) { }
    }

    public class ByteConverter
    {
        private readonly bool bigEndian;

        public ByteConverter(bool bigEndian) { this.bigEndian = bigEndian; }

        public byte[] GetBytesForInt(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (bigEndian == BitConverter.IsLittleEndian) { Array.Reverse(bytes); }
            return bytes;
        }

        public short GetShortForBytes(byte[] bytes)
        {
            byte[] copy = (byte[])bytes.Clone();
            if (bigEndian == BitConverter.IsLittleEndian) { Array.Reverse(copy, 0, 2); }
            return BitConverter.ToInt16(copy, 0);
        }
    }

    public class RtpKeyGenerator
    {
        public string GenerateKey(RtpSecurityStyle style)
        {
            byte[] key = new byte[30];
            using (var random = System.Security.Cryptography.RandomNumberGenerator.Create()) { random.GetBytes(key); }
            return Convert.ToBase64String(key);
        }
    }

    public class SdpSrtpCryptoKey
    {
        public int Tag { get; set; }
        public string Value { get; set; }
        public long Lifetime { get; set; }
        public int? Mki { get; set; }
        public int MkiLength { get; set; }
        public ScaleSrtpRole ScaleSrtpRole { get; set; }
    }

    public class SsrcRange
    {
        public SsrcRange(uint start, uint end) { Start = start; End = end; }
        public uint Start { get; }
        public uint End { get; }
    }

    public class RtpCodecFormat
    {
        public bool Enabled { get; set; }
    }

    public class RtpCodec
    {
        public int CodecId { get; set; }
        public bool Enabled { get; set; }
        public int Order { get; set; }
        public int PayloadType { get; set; }
        public IEnumerable<RtpCodecFormat> CodecFormats { get; } = new List<RtpCodecFormat>();
    }

    public class RtpConfigurationContext
    {
        public uint PeerReceiveCapabilitySupportFlags { get; set; }
        public uint PeerSendCapabilitySupportFlags { get; set; }
        public MediaCollection<RtpCodec> SendCodecs { get; } = new MediaCollection<RtpCodec>();
        public MediaCollection<RtpCodec> ReceiveCodecs { get; } = new MediaCollection<RtpCodec>();
        public bool EnableFEC { get; set; }
        public int SendFECPayloadType { get; set; }

        // Media stays inert in the stand-in: no stream is sent, so the ranges are not kept.
        public void SetSendSSRCRange(uint start, uint end) { }

        public void SetReceiveSSRCRange(uint start, uint end) { }
    }

    public class RtpAudioConfigurationContext : RtpConfigurationContext
    {
        public bool EnableNarrowBandCNP { get; set; }
        public bool EnableReceiveAGC { get; set; }
        public bool EnableWideBandCNP { get; set; }
        public int SendDTMFPayloadType { get; set; }
        public int SendNarrowBandCNPPayloadType { get; set; }
        public int SendWideBandCNPPayloadType { get; set; }
    }

    public class RtpVideoConfigurationContext : RtpConfigurationContext
    {
        public uint PeerMaxBR { get; set; }
        public float PeerMaxFrameRate { get; set; }
        public uint PeerMaxFrameSizeinMacroblocks { get; set; }
        public uint PeerMaxMacroblockProcessingRate { get; set; }
        public uint PeerMinimumSendResolution { get; set; }
        public uint PeerProfileLevelId { get; set; }
        public bool PeerSupportsPortraitMode { get; set; }
    }

    /// <summary>A buffer of media data.</summary>
    public class RtpMediaBuffer : IDisposable
    {
        private readonly System.Runtime.InteropServices.GCHandle handle;
        private readonly byte[] data;

        public RtpMediaBuffer(int length)
        {
            data = new byte[length];
            handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
        }

        public int AllocatedLength => data.Length;
        public IntPtr Buffer => handle.AddrOfPinnedObject();
        public int UsedLength { get; set; }

        public void Dispose()
        {
            if (handle.IsAllocated) { handle.Free(); }
        }
    }

    /// <summary>The buffers a sender or receiver is done with, in order; its event is set while there is one, and once closed.</summary>
    internal sealed class CompletedBuffers
    {
        private readonly Queue<RtpMediaBuffer> buffers = new Queue<RtpMediaBuffer>();
        private bool closed;

        public ManualResetEvent Event { get; } = new ManualResetEvent(false);

        public void Enqueue(RtpMediaBuffer buffer)
        {
            lock (buffers)
            {
                buffers.Enqueue(buffer);
                Event.Set();
            }
        }

        public RtpMediaBuffer Dequeue()
        {
            lock (buffers)
            {
                RtpMediaBuffer buffer = buffers.Count > 0 ? buffers.Dequeue() : null;
                if (buffers.Count == 0 && !closed)
                {
                    Event.Reset();
                }
                return buffer;
            }
        }

        public void Close()
        {
            lock (buffers)
            {
                closed = true;
                Event.Set();
            }
        }
    }

    /// <summary>Sends the buffers queued to the receiver of the peer call's session; a buffer completes once it is handed over.</summary>
    public class RtpMediaSender
    {
        private readonly RtpConference conference;
        private readonly CompletedBuffers completed = new CompletedBuffers();

        public RtpMediaSender(RtpConference conference, RtpMediaType mediaType)
        {
            this.conference = conference;
        }

        public int BufferThreshold { get; set; }
        public RtpMediaBufferThresholdMode BufferThresholdMode { get; set; }
        public WaitHandle BufferCompletedEvent => completed.Event;
        public RtpMediaBuffer CurrentPendingBuffer => null;
        public int NumberOfPendingBuffers => 0;

        public void Activate() { }

        public void EnqueueBuffer(RtpMediaBuffer buffer)
        {
            byte[] data = new byte[buffer.UsedLength];
            Marshal.Copy(buffer.Buffer, data, 0, data.Length);
            conference.Send(data);
            completed.Enqueue(buffer);
        }

        public RtpMediaBuffer DequeueCompletedBuffer() => completed.Dequeue();
    }

    /// <summary>Fills the buffers it is given with the bytes the peer's sender sent, in order.</summary>
    public class RtpMediaReceiver
    {
        private readonly Queue<RtpMediaBuffer> pending = new Queue<RtpMediaBuffer>();
        private readonly Queue<byte[]> received = new Queue<byte[]>();
        private readonly CompletedBuffers completed = new CompletedBuffers();
        private int receivedOffset;
        private int receivedBytes;
        private bool activated;
        private bool closed;
        private bool drained;

        public RtpMediaReceiver(RtpConference conference, RtpMediaType mediaType)
        {
            conference.Receiver = this;
        }

        public int BufferThreshold { get; set; }
        public RtpMediaBufferThresholdMode BufferThresholdMode { get; set; }
        public WaitHandle BufferCompletedEvent => completed.Event;
        public WaitHandle BufferThresholdEvent { get; } = new ManualResetEvent(false);

        /// <summary>Active from activation until the reader, once the channel closed, comes back for more after the last byte.</summary>
        public bool IsActive
        {
            get { lock (pending) { return activated && !drained; } }
        }

        public int NumberOfPendingBytes
        {
            get { lock (pending) { return receivedBytes; } }
        }

        public void Activate()
        {
            lock (pending) { activated = true; }
        }

        public void EnqueueBuffer(RtpMediaBuffer buffer)
        {
            lock (pending)
            {
                pending.Enqueue(buffer);
                Fill();
            }
        }

        public RtpMediaBuffer DequeueCompletedBuffer()
        {
            lock (pending)
            {
                RtpMediaBuffer buffer = completed.Dequeue();
                drained |= buffer == null && closed && receivedBytes == 0;
                return buffer;
            }
        }

        internal void Receive(byte[] data)
        {
            lock (pending)
            {
                received.Enqueue(data);
                receivedBytes += data.Length;
                Fill();
            }
        }

        /// <summary>The channel closed: what was received is still handed out, and a waiting reader wakes up.</summary>
        internal void Close()
        {
            lock (pending)
            {
                closed = true;
                completed.Close();
            }
        }

        private void Fill()
        {
            while (pending.Count > 0 && receivedBytes > 0)
            {
                RtpMediaBuffer buffer = pending.Dequeue();
                int used = 0;
                while (used < buffer.AllocatedLength && receivedBytes > 0)
                {
                    byte[] head = received.Peek();
                    int count = Math.Min(buffer.AllocatedLength - used, head.Length - receivedOffset);
                    Marshal.Copy(head, receivedOffset, buffer.Buffer + used, count);
                    used += count;
                    receivedOffset += count;
                    receivedBytes -= count;
                    if (receivedOffset == head.Length)
                    {
                        received.Dequeue();
                        receivedOffset = 0;
                    }
                }
                buffer.UsedLength = used;
                completed.Enqueue(buffer);
            }
        }
    }

    public class RtpStream
    {
        public RtpMediaReceiver MediaReceiver { get; set; }
        public RtpMediaSender MediaSender { get; set; }
        public RtpStreamState State { get; private set; } = RtpStreamState.Stopped;

        public void Start() => State = RtpStreamState.Started;

        public void Stop() => State = RtpStreamState.Stopped;
    }

    /// <summary>The media session of one call: what its senders send reaches the receiver of the peer call's session.</summary>
    public class RtpConference
    {
        private readonly Microsoft.Rtc.Collaboration.Call call;

        internal RtpConference(Microsoft.Rtc.Collaboration.Call call)
        {
            this.call = call;
            if (call != null)
            {
                call.MediaConference = this;
            }
        }

        internal RtpMediaReceiver Receiver { get; set; }

        internal void Send(byte[] data) => call?.Peer?.MediaConference?.Receiver?.Receive(data);
    }

    public class RtpEndpointInfo
    {
        public RtpEndpointInfo(IPAddress address, int rtpPort, int rtcpPort)
        {
            Address = address;
            RtpPort = rtpPort;
            RtcpPort = rtcpPort;
        }

        public IPAddress Address { get; }
        public int RtpPort { get; }
        public int RtcpPort { get; }
        public string CandidateId { get; set; }
        public RtpConnectionType ConnectionType { get; set; } = RtpConnectionType.HostConnection;
        public string Foundation { get; set; }
        public RtpNetworkType NetworkType { get; set; }
        public string Password { get; set; }
        public IPAddress RelatedAddress { get; set; }
        public int RelatedRtcpPort { get; set; }
        public int RelatedRtpPort { get; set; }
        public long RtcpPriority { get; set; }
        public long RtpPriority { get; set; }
        public RtpTransportType TransportType { get; set; }
    }

    public class LocalIceStatistics
    {
        public RtpConnectionType ConnectionTypesAvailable { get; internal set; }
    }

    public class EndpointStatistics
    {
        public RtpIceWarningFlags IceWarningFlags { get; internal set; } = RtpIceWarningFlags.NoMediaRelayAttempted;
        public LocalIceStatistics LocalIceStatistics { get; internal set; }
    }

    /// <summary>The local transport end of a channel: loopback only in the stand-in.</summary>
    public class RtpEndpoint : IDisposable
    {
        public event EventHandler<RtpStateChangedEventArgs<RtpEndpointState>> StateChanged;
        public event EventHandler<RtpEndpointConnectivityEventArgs> EndpointConnectivityStatus;

        public object ConnectivityServers { get; set; }
        public RtpEndpointInfo DefaultLocalEndpointInfo { get; } = new RtpEndpointInfo(IPAddress.Loopback, 0, 0);
        public EndpointStatistics EndpointStatistics { get; } = new EndpointStatistics();
        public RtpIceVersionType IceVersionType { get; set; } = RtpIceVersionType.V19Rfc;
        public List<RtpEndpointInfo> LocalEndpointInfo { get; } = new List<RtpEndpointInfo>();
        public RtpEndpointInfo PreferredRemoteEndpointInfo { get; set; }
        public RtpEndpointState State { get; private set; } = RtpEndpointState.Idle;

        public void Dispose() => State = RtpEndpointState.Disconnected;
    }

    public class RtpChannel : IDisposable
    {
        public RtpEndpoint Endpoint { get; set; }
        public RtpStream ReceiveStream { get; } = new RtpStream();
        public RtpStream SendStream { get; } = new RtpStream();

        public virtual void Dispose()
        {
            ReceiveStream.Stop();
            SendStream.Stop();
            ReceiveStream.MediaReceiver?.Close();
        }
    }

    public class DtmfControl
    {
        public bool ReceiveActive { get; set; }
    }

    public class RtpAudioChannel : RtpChannel
    {
        public DtmfControl DtmfControl { get; } = new DtmfControl();
    }

    public class RtpDataChannel : RtpChannel
    {
        public RtpDataChannel(RtpConference conference, object subModality)
        {
            Conference = conference;
        }

        public RtpConference Conference { get; }
    }
}

namespace Microsoft.Rtc.Internal.Collaboration.Media
{
    using Microsoft.Rtc.Internal.Media;

    public enum CandidateType { Host, ServerReflexive, Relayed, MediaRelay }
    public enum CandidateNetworkType { Unknown, Wired, Wireless }
    [Flags]
    public enum CodecAllowedStreamDirections { None = 0, Send = 1, Receive = 2 }
    public enum CodecId { H264Std }
    public enum MediaChannelStatus { None, Available, NotAvailable, Rejected }
    public enum MediaFlowStatus { NoFlow, Send, Receive, SendReceive }
    [Flags]
    public enum MediaModifications { None = 0, MediaStream = 1, All = 0xFF }
    public enum MediaTransportType { Udp, TcpActive, Tls }
    public enum OfferAnswerStatus { PendingAnswer, AnswerGenerated, AnswerBack, AnswerAccepted, AnswerProvisional, AnswerRejected }
    [Flags]
    public enum RtpCapabilities { None = 0 }
    public enum TcpConnectionStatus { Active, Passive }
    public enum SdpDiagnosticsCode { None }

    public class MediaCryptoKeySet
    {
    }

    [Serializable]
    public class OfferAnswerException : Exception
    {
        public OfferAnswerException(string message) : base(message) { }
    }

    public class SdpMediaFormat
    {
        public string Name { get; set; }
        public int PayloadType { get; set; }
    }

    public class CodecInfo
    {
        public CodecAllowedStreamDirections AllowedStreamDirections { get; set; }
        public CodecId CodecId { get; set; }
        public bool Enabled { get; set; }
        public int RemotePayloadType { get; set; }
    }

    /// <summary>The formats one media line offers; derived per media type.</summary>
    public abstract class MediaFormatSet
    {
        public abstract MediaFormatSet NegotiateMediaFormats(SdpMediaDescription peerSdpMediaDescription);
        public abstract int[] LocalPayloadTypeList { get; }
        public abstract SdpMediaFormat[] LocalSdpMediaFormats { get; }
        public abstract int? LocalPTime { get; }
    }

    public class AudioMediaFormatSet : MediaFormatSet
    {
        public bool CNSupported { get; set; }
        public bool DTMFEnabled { get; set; }
        public bool DTMFSupported { get; set; }
        public bool FECEnabled { get; set; }
        public bool FECSupported { get; set; }
        public bool NarrowbandCNEnabled { get; set; }
        public bool WidebandCNEnabled { get; set; }
        public int RemoteDTMFPayloadType { get; set; }
        public int RemoteFECPayloadType { get; set; }
        public int RemoteNarrowbandCNPayloadType { get; set; }
        public int RemoteWidebandCNPayloadType { get; set; }
        public IList<CodecInfo> SupportedCodecs { get; } = new List<CodecInfo>();

        public override MediaFormatSet NegotiateMediaFormats(SdpMediaDescription peerSdpMediaDescription) => this;
        public override int[] LocalPayloadTypeList => new int[0];
        public override SdpMediaFormat[] LocalSdpMediaFormats => new SdpMediaFormat[0];
        public override int? LocalPTime => null;
    }

    public class H264FormatParameters
    {
        public int ProfileLevelId { get; set; }
        public int MaxFS { get; set; }
        public int MaxMbps { get; set; }
        public int MaxBitrate { get; set; }
        public int MaxFPS { get; set; }
    }

    public class H264VideoMediaFormatSet : MediaFormatSet
    {
        public H264FormatParameters H264StdFormatParameters { get; set; }
        public int RemoteFECPayloadType { get; set; }
        public IList<CodecInfo> SupportedCodecs { get; } = new List<CodecInfo>();
        public bool VideoFECEnabled { get; set; }

        public CodecInfo FindAvailableCodec(CodecId codecId)
        {
            foreach (CodecInfo codec in SupportedCodecs) { if (codec.CodecId == codecId && codec.Enabled) { return codec; } }
            return null;
        }

        public override MediaFormatSet NegotiateMediaFormats(SdpMediaDescription peerSdpMediaDescription) => this;
        public override int[] LocalPayloadTypeList => new int[0];
        public override SdpMediaFormat[] LocalSdpMediaFormats => new SdpMediaFormat[0];
        public override int? LocalPTime => null;
    }

    public class MediaTransportAddress
    {
        public MediaTransportAddress(IPAddress rtpAddress, int rtpPort, int rtcpPort, MediaTransportType transportType)
        {
            RtpAddress = rtpAddress;
            RtpPort = rtpPort;
            RtcpPort = rtcpPort;
            TransportType = transportType;
        }

        public IPAddress RtpAddress { get; }
        public int RtpPort { get; }
        public int RtcpPort { get; }
        public MediaTransportType TransportType { get; }
    }

    public class MediaTransportCandidate
    {
        public MediaTransportCandidate(MediaTransportAddress transportAddress, string foundation, string username, string password, CandidateType candidateType, long rtpPriority, long rtcpPriority, MediaTransportAddress relatedAddress, CandidateNetworkType networkType)
        {
            TransportAddress = transportAddress;
            Foundation = foundation;
            Username = username;
            Password = password;
            CandidateType = candidateType;
            RtpPriority = rtpPriority;
            RtcpPriority = rtcpPriority;
            RelatedAddress = relatedAddress;
            NetworkType = networkType;
        }

        public MediaTransportAddress TransportAddress { get; }
        public string Foundation { get; }
        public string Username { get; }
        public string Password { get; }
        public CandidateType CandidateType { get; }
        public long RtpPriority { get; }
        public long RtcpPriority { get; }
        public MediaTransportAddress RelatedAddress { get; }
        public CandidateNetworkType NetworkType { get; }
    }

    public class MediaTransportInfo
    {
        public MediaTransportInfo(MediaTransportAddress defaultAddress, List<MediaTransportCandidate> transportCandidates)
        {
            TransportCandidates = transportCandidates;
        }

        public List<MediaTransportCandidate> TransportCandidates { get; }
        public string IceV19Password { get; set; }
        public string IceV19Username { get; set; }
        public MediaTransportAddress RemoteCandidate { get; set; }
        public TcpConnectionStatus TcpConnectionStatus { get; set; }
    }

    public class SdpMediaDescription
    {
        public bool Enabled { get; set; } = true;
        public SdpMediaFormat[] MediaFormats { get; set; } = new SdpMediaFormat[0];
    }

    public class IceV19SdpMediaDescription : SdpMediaDescription
    {
        public RtpCapabilities RtcpCapabilityFlags { get; set; }
        public int SourceStreamId { get; set; }
        public SsrcRange SsrcRange { get; set; }
        public string TransportProtocol { get; set; } = "RTP/AVP";
    }

    public class VtcSdpMediaDescription : SdpMediaDescription
    {
        public RtpCapabilities RtcpCapabilityFlags { get; set; }
    }

    public class SdpSessionDescription
    {
    }

    public class IceV19SdpSessionDescription : SdpSessionDescription
    {
    }

    public class SdpNegotiatorSettings
    {
    }

    /// <summary>Negotiates the media lines of an SDP session of one kind.</summary>
    public interface ISdpMediaNegotiator
    {
    }

    public class SdpMediaSession<TSession, TMedia> : ISdpMediaNegotiator
    {
        public SdpMediaSession(SdpNegotiatorSettings settings) { Settings = settings; }
        public SdpNegotiatorSettings Settings { get; }
    }

    public class IceV19SdpMediaSession<TSession, TMedia> : SdpMediaSession<TSession, TMedia>
    {
        public IceV19SdpMediaSession(SdpNegotiatorSettings settings) : base(settings) { }
    }

    public class NonIceSdpMediaSession : SdpMediaSession<SdpSessionDescription, SdpMediaDescription>
    {
        public NonIceSdpMediaSession(SdpNegotiatorSettings settings) : base(settings) { }
    }

    public class MediaChannelDescriptor
    {
        public MediaChannelDescriptor(string label, string modalityName, MediaFormatSet mediaFormatSet)
        {
            Label = label;
            Tag = label;
            ModalityName = modalityName;
            MediaFormatSet = mediaFormatSet;
        }

        public string Label { get; }
        public MediaFlowStatus MediaFlowStatus { get; set; } = MediaFlowStatus.SendReceive;
        public MediaFormatSet MediaFormatSet { get; }
        public string ModalityName { get; }
        public object Tag { get; }
    }

    public class MediaChannelContext
    {
        public IList<SdpSrtpCryptoKey> AvailableSrtpCryptoKeys { get; set; }
        public bool Encrypted { get; set; }
        public string Label { get; set; }
        public MediaTransportInfo LocalMediaTransportInfo { get; set; }
        public SdpSrtpCryptoKey LocalSrtpCryptoKey { get; set; }
        public MediaFlowStatus MediaFlowStatus { get; set; }
        public MediaFormatSet MediaFormatSet { get; set; }
        public int MediaSourceId { get; set; }
        public string ModalityName { get; set; }
        public MediaModifications Modifications { get; set; }
        public SsrcRange RecvSsrcRange { get; set; }
        public MediaTransportInfo RemoteMediaTransportInfo { get; set; }
        public RtpCapabilities RemoteRtcpCapabilities { get; set; }
        public SdpSrtpCryptoKey RemoteSrtpCryptoKey { get; set; }
        public SsrcRange SendSsrcRange { get; set; }
        public MediaChannelStatus Status { get; set; }
        public object Tag { get; set; }
    }

    public class SdpMediaOfferAnswerInfo
    {
        public MediaFormatSet IntersectedMediaFormatSet { get; set; }
        public SdpSrtpCryptoKey LocalSrtpCryptoKey { get; set; }
        public MediaTransportInfo LocalTransportInfo { get; set; }
        public MediaChannelContext MediaChannel { get; set; }
        public MediaModifications Modifications { get; set; }
        public MediaFlowStatus NegotiatedLocalFlowStatus { get; set; }
        public SdpMediaDescription RemoteSdpMedia { get; set; }
        public SdpSrtpCryptoKey RemoteSrtpCryptoKey { get; set; }
        public MediaTransportInfo RemoteTransportInfo { get; set; }
        public OfferAnswerStatus Status { get; set; }
    }

    public class SdpDialogNegotiationContext
    {
        public IEnumerable<SdpMediaOfferAnswerInfo> CurrentOfferAnswerList { get; set; } = new List<SdpMediaOfferAnswerInfo>();
        public IEnumerable<SdpMediaOfferAnswerInfo> PendingOfferAnswerList { get; set; } = new List<SdpMediaOfferAnswerInfo>();
    }
}

namespace Microsoft.Rtc.Internal.Collaboration.ApplicationSharing.Parsing
{
    public class ApplicationSharingSdpMediaDescription : Microsoft.Rtc.Internal.Collaboration.Media.SdpMediaDescription
    {
    }
}
