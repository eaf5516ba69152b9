/*
 * Holds a file name as read-only file metadata; the value is stored as passed.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model
{
    public sealed class FileNameMetadata : IFileMetadata
    {
        public FileNameMetadata(String name)
        {
            Name = name;
        }

        public String Name { get; }
    }
}
