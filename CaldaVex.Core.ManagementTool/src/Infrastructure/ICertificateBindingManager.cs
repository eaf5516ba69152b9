using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
	/// <summary>
	///     Describes a facility for managing TLS certificate bindings.
	/// </summary>
	internal interface ICertificateBindingManager
	{
		/// <summary>
		///     Checks if the binding referenced by <paramref name="port" /> is bound to the certificate
		///     referenced by <paramref name="thumbprint" />.
		/// </summary>
		/// <param name="port">The port the binding is bound to.</param>
		/// <param name="thumbprint">The thumbprint of the certificate to check the binding is bound to.</param>
		/// <returns><c>true</c> if the binding is bond to the certificate, otherwise <c>false</c>.</returns>
		/// <exception cref="CertificateBindingException">The binding couldn't be checked for an unexpected reason.</exception>
		/// <exception cref="PrivilegedOperationException">Insufficient privileges are available to manage certificate bindings.</exception>
		/// <exception cref="ArgumentOutOfRangeException">the <paramref name="port" /> is outside the possible port range.</exception>
		/// <exception cref="AssertionException"><paramref name="thumbprint" /> is <c>null</c>.</exception>
		bool IsBound( int port, string thumbprint );

		/// <summary>
		///     Gets the details of the TLS certificate bound to the binding referenced by <paramref name="port" />.
		/// </summary>
		/// <param name="port">The port the binding is bound to.</param>
		/// <returns>
		///     The details of the TLS certificate bound to the binding, or <c>null</c> if the binding does not have a certificate
		///     bound.
		/// </returns>
		/// <exception cref="CertificateBindingException">The binding couldn't be checked for an unexpected reason.</exception>
		/// <exception cref="PrivilegedOperationException">Insufficient privileges are available to manage certificate bindings.</exception>
		/// <exception cref="ArgumentOutOfRangeException">the <paramref name="port" /> is outside the possible port range.</exception>
		ICertificate GetCertificate( int port );

		/// <summary>
		///     Gets the binding certificate thumbprint
		/// </summary>
		/// <param name="port">The port the binding is bound to.</param>
		/// <returns>
		///     The Thumbprint of the certificate bound to the binding, or <c>null</c> if the binding does not have a certificate
		///     bound.
		/// </returns>
		string GetCertificateThumbprint(int port);

		/// <summary>
		///     Binds the certificate referenced by <paramref name="thumbprint" /> to the binding referenced by
		///     <paramref name="port" />.
		/// </summary>
		/// <param name="port">The port the certificate should be bound to.</param>
		/// <param name="thumbprint">
		///     The thumbprint referencing the certificate to bind to the binding. The certificate must be
		///     located in the local machine's personal certificate store.
		/// </param>
		/// <exception cref="CertificateBindingException">Couldn't bind certificate to the specified binding.</exception>
		/// <exception cref="CertificateRetrievalException">Couldn't find certificate in local machine store.</exception>
		/// <exception cref="PrivilegedOperationException">Insufficient privileges are available to manage certificate bindings.</exception>
		/// <exception cref="ArgumentOutOfRangeException">the <paramref name="port" /> is outside the possible port range.</exception>
		/// <exception cref="AssertionException"><paramref name="thumbprint" /> is <c>null</c>.</exception>
		void BindCertificate( int port, string thumbprint );

		/// <summary>
		///     Unbinds the certificate bound to the binding referenced by <paramref name="port" />.
		/// </summary>
		/// <param name="port">The port the certificate is bound to.</param>
		/// <exception cref="CertificateBindingException">Couldn't bind certificate to the specified binding.</exception>
		/// <exception cref="PrivilegedOperationException">Insufficient privileges are available to manage certificate bindings.</exception>
		/// <exception cref="ArgumentOutOfRangeException">the <paramref name="port" /> is outside the possible port range.</exception>
		void UnbindCertificate( int port );
	}
}
