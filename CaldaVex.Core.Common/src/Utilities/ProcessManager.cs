using System;
using System.ComponentModel;
using System.Diagnostics;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Starts processes through the operating system shell.
    /// </summary>
    public sealed class ProcessManager : IProcessManager
    {
        /// <inheritdoc/>
        public void Start(string fileName)
        {
            Start(fileName, null);
        }

        /// <inheritdoc/>
        public void Start(string fileName, string arguments)
        {
            AssertionHelper.NotNullOrEmpty(fileName, nameof(fileName));

            Logger.Verbose("Starting process '{0}' with arguments '{1}'.", fileName, arguments);
            try
            {
                using (Process.Start(new ProcessStartInfo(fileName, arguments ?? string.Empty) { UseShellExecute = true }))
                {
                }
            }
            catch (Exception exception) when (exception is Win32Exception || exception is InvalidOperationException || exception is System.IO.FileNotFoundException || exception is PlatformNotSupportedException)
            {
                throw new ProcessException("Failed to start process '" + fileName + "' with arguments '" + arguments + "'. See the inner exception for details.", exception);
            }
        }

        public override string ToString()
        {
            return "[Process Manager]";
        }
    }
}
