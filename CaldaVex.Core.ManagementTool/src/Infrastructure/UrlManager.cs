/*
 * Reads and writes HTTP URL reservations through HttpApi, matched by port, scheme and the Windows
 * account they are granted to. Queries compare each existing reservation against a port and an
 * http or https scheme, and can also require the account's security identifier in its list.
 * Creation builds a wildcard base URL and a security descriptor for the account, and the local
 * system account is never given a reservation.
 */
namespace CaldaVex.Core.ManagementTool.Infrastructure {
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Common.Configuration.Http;
    using CaldaVex.Core.Common.Identity;

    #endregion

    internal sealed class UrlManager : IUrlManager
    {
        #region Static Fields

        /// <summary>
        /// Host name that marks a reservation as a strong wildcard; a root-path reservation with
        /// this host that is already granted to the account does not count as a conflict.
        /// </summary>
        private const string StrongWildcardHostName = "__strong_wildcard";

        #endregion

        #region IUrlManager Members

        public bool IsReserved(int port, bool ssl) {
            return HttpApi.GetHttpReservations()
                .Any(pair => ReservationEquals(pair.Value, port, ssl));
        }

        /// <summary>
        /// Returns the keys of reservations on the same port and scheme that are not the account's
        /// own strong-wildcard root entry, plus every reservation on the same port with the other
        /// scheme. For example, port 443 with ssl true also returns an http reservation on port
        /// 443.
        /// </summary>
        public IEnumerable<string> GetConflictingReservations(int port, bool ssl, IWindowsAccount account) {
            return HttpApi.GetHttpReservations()
                    .Where(pair => ReservationEquals(pair.Value, port, ssl) &&
                        !(pair.Value.Url.PathAndQuery.Equals("/", StringComparison.Ordinal) &&
                        pair.Value.Url.Host.Equals(StrongWildcardHostName, StringComparison.Ordinal) &&
                        pair.Value.SecurityIdentifiers.Any(sid => sid.Equals(account.SecurityIdentifier.SecurityIdentifier))) ||
                        ReservationEquals(pair.Value, port, !ssl))
                    .Select(pair => pair.Key);
        }

        public bool IsReserved(int port, bool ssl, IWindowsAccount account) {
            return HttpApi.GetHttpReservations()
                .Any(pair => ReservationEquals(pair.Value, port, ssl, account));
        }

        public bool NeedsReserving(int port, bool ssl, IWindowsAccount account) {
            return !account.IsLocalSystem && !IsReserved(port, ssl, account);
        }

        public void CreateReservation(int port, bool ssl, IWindowsAccount account) {
            if (account.IsLocalSystem) {
                return;
            }

            var descriptor = GetDescriptor(account);
            var baseUrl = GetBaseUrl(port, ssl);
            var urlAcl = new HttpConfigUrlAclEntry(baseUrl, descriptor);

            HttpApi.CreateUrlAcl(urlAcl);
        }

        public void RemoveReservation(string baseUrl) {            
            HttpApi.DeleteUrlAcl(baseUrl);
        }

        #endregion

        #region Instance Methods

        public string GetBaseUrl(int port, bool ssl) {
            return string.Format("http{0}://+:{1}/", ssl ? "s" : string.Empty, port);
        }

        #endregion

        #region Static Methods

        #region Methods

        private static bool ReservationEquals(HttpConfigUrlAclEntry reservation, int port, bool ssl) {
            // The port must match exactly, while the scheme is compared without regard to case, so
            // a reservation stored as HTTPS still matches ssl true.
            return reservation.Url.Port == port &&
                reservation.Url.Scheme.Equals("http" + (ssl ? "s" : string.Empty), StringComparison.OrdinalIgnoreCase);
        }

        private static bool ReservationEquals(HttpConfigUrlAclEntry reservation, int port, bool ssl, IWindowsAccount account1) {
            return ReservationEquals(reservation, port, ssl) && reservation.SecurityIdentifiers.Any(sid => account1.SecurityIdentifier.SecurityIdentifier.Equals(sid));
        }

        private static string GetDescriptor(IWindowsAccount account) {
            // SDDL with one allow entry granting generic execute (GX) to the account's security
            // identifier.
            return "D:(A;;GX;;;" + account.SecurityIdentifier.Value + ")";
        }

        #endregion

        #endregion
    }
}
