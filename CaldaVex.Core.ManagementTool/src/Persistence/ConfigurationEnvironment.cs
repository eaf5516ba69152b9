using System;
using System.IO;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
    /// <summary>
    /// A <see cref="IConfigurationEnvironment" /> that accesses configuration files through the file utilities.
    /// </summary>
    internal sealed class ConfigurationEnvironment : IConfigurationEnvironment
    {
        private readonly IFileUtilities fileUtilities;

        /// <summary>
        /// No null check is made, so a null fileUtilities surfaces only when a method is first
        /// used.
        /// </summary>
        public ConfigurationEnvironment(IFileUtilities fileUtilities)
        {
            this.fileUtilities = fileUtilities;
        }

        #region Implementation of IConfigurationEnvironment

        /// <summary>
        /// Determines whether the specified path exists.
        /// </summary>
        /// <param name="path">The path to test.</param>
        /// <returns><see langword="true" /> if the path exists; otherwise, false</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="path" /> is <see langword="null" />.</exception>
        public bool FileExists(string path)
        {
            return fileUtilities.Exists(path);
        }

        /// <summary>
        /// Opens the file at the specified path for reading.
        /// </summary>
        /// <param name="path">The location of the file to open.</param>
        /// <returns>A read-only stream.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="path" /> is <see langword="null" />.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown if any error occurred attempting to open the file for reading (with <see cref="ReadConfigurationFailureReason.InvalidConfigurationSource" />). Inspect the inner exception for details.</exception>
        public Stream OpenFileForReading(string path)
        {
            try
            {
                return fileUtilities.OpenFileForReading(path);
            }
            catch (FileSystemException fileSystemException)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not open the file with path '" + path + "' for reading. See the inner exception for details.", fileSystemException, ReadConfigurationFailureReason.InvalidConfigurationSource);
            }
        }

        /// <summary>
        /// Opens the file at the specified path for writing.
        /// </summary>
        /// <param name="path">The location of the file to open for writing.</param>
        /// <returns>A write-only stream.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="path" /> is <see langword="null" />.</exception>
        /// <exception cref="DataWriteException{WriteConfigurationFailureReason}">Thrown if any error occurred attempting to open the file for writing (with <see cref="WriteConfigurationFailureReason.InvalidConfigurationDestination" />). Inspect the inner exception for details.</exception>
        public Stream OpenFileForWriting(string path)
        {
            try
            {
                return fileUtilities.OpenFileForWriting(path);
            }
            catch (Exception exception)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>("Could not open the file with path '" + path + "' for writing. See the inner exception for details.", exception, WriteConfigurationFailureReason.InvalidConfigurationDestination);
            }
        }

        #endregion
    }
}
