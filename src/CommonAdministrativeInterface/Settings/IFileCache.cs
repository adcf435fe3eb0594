using System.IO;

namespace CommonAdministrativeInterface.Settings
{
    /// <summary>
    /// Creates a file storage for input (read-only) and output (write-only) files
    /// </summary>
    public interface IFileCache
    {
        /// <summary>
        /// The key identifies the cached file. The caller disposes the returned stream.
        /// </summary>
        Stream GetInputCache(string key);
        Stream GetOutputCache(string key);
    }
}
