using System.Collections.Generic;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	///     Describes a facility for managing HTTP(S) URL reservations using the Host HTTP(S) Administrative API.
	/// </summary>
	/// <remarks>
	///     The implementation can only be used from a process which has been granted administrative privileges.
	/// </remarks>
	internal interface IUrlManager
	{
		/// <summary>
		///     Determines whether a URL reservation needs to be made.
		/// </summary>
		/// <param name="port">The port of the URL reservation to check.</param>
		/// <param name="ssl">
		///     Specifies whether the URL reservation should be to an HTTP(S) URL. <c>true</c> for HTTP(S) and
		///     <c>false</c>
		///     for HTTP.
		/// </param>
		/// <param name="account">The account that the reservation should be associated with.</param>
		/// <returns>
		///     <c>true</c> if the URL reservation needs to be made, otherwise <c>false</c> in the URL reservation already exists.
		/// </returns>
		/// <exception cref="UrlReservationException">An unexpected error occurred when trying to determine if URL reservation already exists.</exception>
		/// <exception cref="AssertionException"><paramref name="account" /> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port" /> is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
		bool NeedsReserving( int port, bool ssl, IWindowsAccount account );
        
        /// <summary>
        ///     Determines whether a URL reservation exists.
        /// </summary>
        /// <param name="port">The port of the URL reservation to check.</param>
        /// <param name="ssl">
        ///     Specifies whether the URL reservation should be to an HTTP(S) URL. <c>true</c> for HTTP(S) and
        ///     <c>false</c>
        ///     for HTTP.
        /// </param>
        /// <returns>
        ///     <c>true</c> if the URL reservation exists, otherwise <c>false</c> in the URL reservation does not exist.
        /// </returns>
        /// <exception cref="UrlReservationException">An unexpected error occurred when trying to determine if URL reservation exists.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="port" /> is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
        bool IsReserved(int port, bool ssl);

        /// <summary>
        /// Gets a list of conflicting reservation URLs.
        /// </summary>
        /// <param name="port">The port of the URL reservation to check against.</param>
        /// <param name="ssl">
        ///     Specifies whether the URL reservation should be to an HTTP(S) URL. <c>true</c> for HTTP(S) and
        ///     <c>false</c>
        ///     for HTTP.
        /// </param>
        /// <param name="account">The account to check for mismatch.</param>
        /// <returns>
        /// A collection of conflicting URL reservations.  Returns an empty collection if no conflicts exist.
        /// </returns>
        /// <exception cref="UrlReservationException">An unexpected error occurred when trying to determine if URL reservation exists.</exception>
        /// <exception cref="AssertionException"><paramref name="account" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="port" /> is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
        IEnumerable<string> GetConflictingReservations(int port, bool ssl, IWindowsAccount account);

        /// <summary>
        /// Determines if the URL reservation exists with the correct permissions.
        /// </summary>
        /// <param name="port">The port of the URL reservation to check.</param>
        /// <param name="ssl">
        ///     Specifies whether the URL reservation should be to an HTTP(S) URL. <c>true</c> for HTTP(S) and
        ///     <c>false</c>
        ///     for HTTP.
        /// </param>
        /// <param name="account">The account that the reservation should be associated with.</param>
        /// <returns><c>True</c> if the URL reservation is created with the correct permissions, otherwise <c>False</c>.</returns>
        /// <exception cref="UrlReservationException">An unexpected error occurred when trying to determine if URL reservation exists.</exception>
        /// <exception cref="AssertionException"><paramref name="account" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="port" /> is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
        bool IsReserved(int port, bool ssl, IWindowsAccount account);

        /// <summary>
        /// Builds the URL for the URL reservation referenced by the supplied parameters.
        /// </summary>
        /// <param name="port">The port that the URL reservation would reference.</param>
        /// <param name="ssl">
        ///     Specifies whether the URL reservation would be to an HTTP(S) URL. <c>true</c> for HTTP(S) and
        ///     <c>false</c>
        ///     for HTTP.
        /// </param>
        /// <returns>A fully qualified URL reservation based on the supplied parameters.</returns>
        string GetBaseUrl(int port, bool ssl);

        /// <summary>
        ///     Creates a URL reservation.
        /// </summary>
        /// <param name="port">The port URL reservation to create.</param>
        /// <param name="ssl">
        ///     Specifies whether the URL reservation should be to an HTTP(S) URL. <c>true</c> for HTTP(S) and
        ///     <c>false</c>
        ///     for HTTP.
        /// </param>
        /// <param name="account">The account that the reservation should be associated with.</param>
        /// <exception cref="UrlReservationException">The URL reservation could not be created for an unexpected reason.</exception>
        /// <exception cref="AssertionException"><paramref name="account" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="port" /> is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
        void CreateReservation( int port, bool ssl, IWindowsAccount account );

		/// <summary>
		///     Removes a URL reservation.
		/// </summary>
		/// <param name="baseUrl">The base URL of the URL reservation to remove.</param>
		/// <exception cref="UrlReservationException">The URL reservation could not be removed for an unexpected reason.</exception>
		/// <exception cref="AssertionException"><paramref name="baseUrl" /> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="baseUrl" /> is empty.</exception>
		void RemoveReservation( string baseUrl );
	}
}
