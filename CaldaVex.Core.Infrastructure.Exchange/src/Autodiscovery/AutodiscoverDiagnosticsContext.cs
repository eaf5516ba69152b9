namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery {

    using System;
    using System.Collections.Generic;
    using System.Text;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The purpose of this class is to capture information commonly required for diagnosing
    /// why a Autodiscover call might have failed.
    /// </summary>
    internal sealed class AutodiscoverDiagnosticsContext {

        #region Private Fields

        /// <summary>
        /// A list keeps actions in the order they were added, so the bundle reads as a timeline of
        /// the discovery steps.
        /// </summary>
        private readonly ICollection<DiagnosticAction> diagnosticActions;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutodiscoverDiagnosticsContext"/> class.
        /// </summary>
        public AutodiscoverDiagnosticsContext() {
            // The list starts empty. A bundle made before any action is added holds no actions.
            this.diagnosticActions = new List<DiagnosticAction>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the method redirection diagnostic parameters.
        /// </summary>
        public RedirectionIterationDiagnosticParameters
                CurrentEmailAddressRedirectionIterationDiagnosticParameters { get; set; }

        /// <summary>
        /// Gets or sets the URL redirection diagnostic parameters.
        /// </summary>
        public RedirectionIterationDiagnosticParameters
                CurrentAutodiscoverUrlRedirectionIterationDiagnosticParameters { get; set; }

        /// <summary>
        /// Gets or sets the current candidate autodiscover URL.
        /// </summary>
        public string CurrentCandidateAutodiscoverUrl { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an action that was taken as part of a Autodiscover call to target a EWS endpoint.
        /// </summary>
        /// <param name="actionDescription">
        /// A user-friendly, human description of what action was taken.
        /// </param>
        public void AddAction(string actionDescription) {
            // The description is checked before any metadata is built, so a rejected call records
            // nothing.
            AssertionHelper.NotNullOrEmpty(actionDescription, "actionDescription");
            // The metadata is captured now, while the current properties still describe this step.
            // Later changes to those properties do not rewrite entries already recorded.
            string formattedMetadata = this.GetFormattedMetadata();
            // The metadata is joined directly onto the description. For example, "Trying URL."
            // followed by a candidate URL of "x" becomes "Trying URL. The current candidate
            // Autodiscover URL is 'x'."
            this.diagnosticActions.Add(
                new DiagnosticAction(actionDescription + formattedMetadata));
        }

        /// <summary>
        /// Adds an action to the diagnostics context that represents an error that occurred
        /// as part of an Autodiscover call.
        /// </summary>
        /// <param name="message">A human readable message that describes the error.</param>
        /// <param name="exception">The actual exception that occurred as part of the error.</param>
        public void AddErrorAction(string message, Exception exception) {
            AssertionHelper.NotNullOrEmpty(message, "message");
            // Error entries get the same metadata snapshot as ordinary actions, and the exception
            // is stored alongside the text.
            string formattedMetadata = this.GetFormattedMetadata();
            this.diagnosticActions.Add(
                new DiagnosticErrorAction(message + formattedMetadata, exception));
        }

        /// <summary>
        /// Creates a diagnostic bundle that can be used to create an exception.
        /// </summary>
        /// <returns>A diagnostic bundle.</returns>
        public ExchangeServicesDiagnosticsBundle CreateDiagnosticBundle() {
            // The bundle is built from the list this context keeps adding to.
            return new ExchangeServicesDiagnosticsBundle(this.diagnosticActions);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// This returns an empty string when all three properties are null, so the entry text is
        /// then exactly the caller's message. Each fragment begins with a space so it can follow
        /// the message directly.
        /// </summary>
        private string GetFormattedMetadata() {
            StringBuilder formattedMetadataBuilder = new StringBuilder();
            if (this.CurrentEmailAddressRedirectionIterationDiagnosticParameters != null) {
                // The redirection parameters are rendered through their own string form, inside
                // the quotes.
                formattedMetadataBuilder.Append(string.Format(
                        " The current email address redirect parameters are '{0}'.",
                        this.CurrentEmailAddressRedirectionIterationDiagnosticParameters));
            }

            // Only a null value skips this fragment. An empty string still adds the sentence, with
            // empty quotes.
            if (this.CurrentCandidateAutodiscoverUrl != null) {
                formattedMetadataBuilder.Append(
                        " The current candidate Autodiscover URL is '"
                                + this.CurrentCandidateAutodiscoverUrl + "'.");
            }

            // The fragments are always added in the same order: email address redirect, then
            // candidate URL, then URL redirect.
            if (this.CurrentAutodiscoverUrlRedirectionIterationDiagnosticParameters != null) {
                formattedMetadataBuilder.Append(string.Format(
                        " The current Autodiscover URL redirect parameters are '{0}'.",
                        this.CurrentAutodiscoverUrlRedirectionIterationDiagnosticParameters));
            }

            return formattedMetadataBuilder.ToString();
        }

        #endregion
    }
}
