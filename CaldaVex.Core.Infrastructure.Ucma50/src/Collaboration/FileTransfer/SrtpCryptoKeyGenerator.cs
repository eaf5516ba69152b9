using Microsoft.Rtc.Internal.Collaboration.Media;
using Microsoft.Rtc.Internal.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// Builds SDP SRTP crypto attributes from one shared key generator.
    /// </summary>
    internal class SrtpCryptoKeyGenerator
    {
        // Make it static private to avoid unexpected void service outage
        // due to vigirous creation/destruction of this class at a high volume.
        static RtpKeyGenerator m_rtpKeyGenerator = new RtpKeyGenerator();

        private SrtpCryptoKeyGenerator()
        {
        }

        public static SdpSrtpCryptoKey CreateKey(
            int tag,
            ScaleSrtpRole scaleSrtpRole,
            int? mki)
        {
            // We just use the default security style for now
            return new SdpSrtpCryptoKey
            {
                Tag = tag,
                Value = m_rtpKeyGenerator.GenerateKey(RtpSecurityStyle.Utf8Base64),
                Lifetime = 1L << 31,
                Mki = mki,
                MkiLength = mki != null ? 1 : 0,
                ScaleSrtpRole = scaleSrtpRole
            };
        }
    }
}
