/*
 * Holds the settings shared by every kind of platform start-up; the server, auto-provisioning and
 * client settings classes derive from it and add their own connection details. The constructor
 * checks the execution context, the identity settings and the modality set before assigning
 * anything. It then fills in defaults: a 30-second composing timeout and thread-pool exception
 * prevention switched on. The composing timeout is the only property whose setter enforces a rule,
 * and it keeps the value within 3 to 30 seconds. The application name is built when each instance
 * is created, from a fixed prefix and the assembly version reported by EnvironmentInfo.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Identity;
using CaldaVex.Core.Ucma.Runtime;

namespace CaldaVex.Core.Ucma
{
    public abstract class AbstractPlatformInitializationSettings
    {
        /// <summary>
        /// The smallest composing timeout interval that the platform supports.
        /// </summary>
        private static readonly TimeSpan MinimumComposingTimeoutInterval = TimeSpan.FromSeconds(3);

        /// <summary>
        /// The largest composing timeout interval that the platform supports.
        /// </summary>
        private static readonly TimeSpan MaximumComposingTimeoutInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The default composing timeout interval used by the platform.
        /// </summary>
        private static readonly TimeSpan DefaultComposingTimeOutInterval = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Backing field for ComposingTimeoutInterval; it is assigned only through the property
        /// setter, so it always holds a value that passed the range check.
        /// </summary>
        private TimeSpan composingTimeoutInterval;

        protected AbstractPlatformInitializationSettings(SupportedModalities supportedModalities,
                                                         IExecutionContext executionContext,
                                                         IdentityInitializationSettings identityInitializationSettings)
        {
            AssertionHelper.NotNull(executionContext, "executionContext");
            AssertionHelper.NotNull(identityInitializationSettings, "identityInitializationSettings");
            CollaborationAssertionHelper.ValidModalities(supportedModalities);

            // Assigned through the validating setter rather than the field; the 30-second default
            // equals the upper bound, which the inclusive check accepts.
            this.ComposingTimeoutInterval = DefaultComposingTimeOutInterval;
            this.ExecutionContext = executionContext;
            this.SupportedModalities = supportedModalities;
            // On by default; a caller must set it to false after construction to turn it off.
            this.PreventUnhandledThreadPoolExceptions = true;
            this.IdentityInitializationSettings = identityInitializationSettings;
        }

        public IExecutionContext ExecutionContext { get; private set; }

        public SupportedModalities SupportedModalities { get; private set; }

        public TimeSpan ComposingTimeoutInterval
        {
            get
            {
                return this.composingTimeoutInterval;
            }

            set
            {
                // Both bounds are inclusive because the test uses strict < and >: 3 s and 30 s are
                // accepted, while 2.9 s or 31 s throw and leave the previous value in place.
                if (value < MinimumComposingTimeoutInterval || value > MaximumComposingTimeoutInterval)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Cannot set the composing timeout interval to '{0}' as it must be between '{1}' and '{2}'.",
                                                                        value,
                                                                        MinimumComposingTimeoutInterval,
                                                                        MaximumComposingTimeoutInterval));
                }

                this.composingTimeoutInterval = value;
            }
        }

        public IdentityInitializationSettings IdentityInitializationSettings { get; private set; }

        public bool PreventUnhandledThreadPoolExceptions { get; set; }

        public bool IsUcmaAssemblyVersionValidationDisabled { get; set; }

        public ConversationHistoryMode ConversationHistoryMode { get; set; }

        public bool IsSetUserPhotoEnabled { get; set; }

        public TimeSpan? ConversationHistorySaveInterval { get; set; }

        public TimeSpan? IdleStateTransitionDelay { get; set; }

        public TimeSpan? AwayStateTransitionDelay { get; set; }

        public bool DeclineIncomingCallsWhileAway { get; set; }

        /// <summary>
        /// Gets the platform application name to be reported to the Lync platform.
        /// </summary>
        /// <value>The name of the application.</value>
        public string ApplicationName { get; } = "CaldaVexFoundation/" + EnvironmentInfo.GetAssemblyVersion(typeof(AbstractPlatformInitializationSettings));
    }
}
