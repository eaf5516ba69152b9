using System.Collections.Generic;
using System.IO;
using System.Text;
using CaldaVex.Core.ManagementTool.Persistence;

namespace CaldaVex.Core.Tests.ManagementTool
{
    /// <summary>
    /// Files of a configuration environment held in memory, keyed by path.
    /// </summary>
    internal sealed class InMemoryConfigurationEnvironment : IConfigurationEnvironment
    {
        public Dictionary<string, string> Files { get; } = new Dictionary<string, string>();

        public bool FileExists(string path) => this.Files.ContainsKey(path);

        public Stream OpenFileForReading(string path) => new MemoryStream(Encoding.UTF8.GetBytes(this.Files[path]));

        public Stream OpenFileForWriting(string path) => new WrittenFile(this, path);

        private sealed class WrittenFile : MemoryStream
        {
            private readonly InMemoryConfigurationEnvironment environment;
            private readonly string path;

            public WrittenFile(InMemoryConfigurationEnvironment environment, string path)
            {
                this.environment = environment;
                this.path = path;
            }

            protected override void Dispose(bool disposing)
            {
                this.environment.Files[this.path] = new StreamReader(new MemoryStream(this.ToArray())).ReadToEnd();
                base.Dispose(disposing);
            }
        }
    }
}
