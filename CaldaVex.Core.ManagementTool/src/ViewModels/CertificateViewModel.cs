namespace CaldaVex.Core.ManagementTool.ViewModels
{
	using System;

	using CaldaVex.Core.Common.Configuration;
	using CaldaVex.Core.Common.Runtime;

	/// <summary>
	/// A view model for certificates.
	/// </summary>
	internal sealed class CertificateViewModel : ViewModelBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateViewModel"/> class.
		/// </summary>
		/// <param name="certificate">The certificate parameter to be displayed.</param>
		public CertificateViewModel(ICertificate certificate)
		{
			// Every display property reads through the certificate, so a null one would fail on
			// first binding.
			AssertionHelper.NotNull(certificate, "certificate");
			Certificate = certificate;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the underlying certificate this view model represents.
		/// </summary>
		public ICertificate Certificate { get; }

		/// <summary>
		/// Gets the subject name.
		/// </summary>
		public string Subject => Certificate.SubjectName;

		/// <summary>
		/// Gets the expiration date.
		/// </summary>
		public DateTimeOffset ExpirationDate => Certificate.ExpirationDate;

		/// <summary>
		/// Gets the issuer.
		/// </summary>
		public string Issuer => Certificate.IssuerName;

		/// <summary>
		/// Gets the thumbprint.
		/// </summary>
		public string Thumbprint => Certificate.Thumbprint;

		#endregion
	}
}
