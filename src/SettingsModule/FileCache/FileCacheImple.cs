/*
 * Stores keyed data as files in a cache folder under the global data folder, and empties that
 * folder when the exported instance is built. Each key is hashed with MD5 into a file name.
 * GetOutputCache and GetInputCache hand the caller an open stream for writing or reading that
 * entry, and return null on any failure instead of throwing.
 */
using CommonAdministrativeInterface.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SettingsModule.FileCache
{
    /// <seealso cref="IFileCache" />
    /// <remarks>
    /// 	This Cache store data as file in the global data folder
    /// </remarks>
    [Export(typeof(IFileCache))]
    public class FileCacheImple : IFileCache
    {
        private readonly IAppFolder _appFolder;
        private readonly object CacheMutex = new object();
        /// <summary>
        /// Records a weak reference to each stream handed out, together with its cache file path.
        /// </summary>
        List<Tuple<WeakReference<Stream>, string>> openS = new List<Tuple<WeakReference<Stream>, string> > ();

        [ImportingConstructor]
        public FileCacheImple(IAppFolder appFolder)
        {
            _appFolder = appFolder;

            // clear on start
            try
            {
                // Any failure, such as a missing folder or a null GlobalDataFolder, is ignored.
                Directory.Delete(CacheDirectory, true);
            }
            catch { }
        }

        private string CacheDirectory
        {
            get
            {
                return Path.Combine(_appFolder.GlobalDataFolder, "cache", "files");
            }
        }
        public string CalculateMD5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns every non-ASCII character into '?', so keys that differ only in
            // such characters map to the same entry.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // X2 gives two uppercase hex digits per byte, so the 16-byte hash becomes a
                // 32-character file name.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
        private string GetCachePath(string path)
        {
            return Path.Combine(CacheDirectory, CalculateMD5Hash(path) + ".cache");
        }
        
        public Stream GetOutputCache(string key)
        {
            // The lock covers only building the path and opening the file; the caller owns the
            // returned stream and must dispose it.
            lock (CacheMutex)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(GetCachePath(key)));

                    var pathCache = GetCachePath(key);
                    // FileMode.Create truncates any existing entry for the same key.
                    var w = new FileStream(pathCache, FileMode.Create, FileAccess.Write);
                    openS.Add(Tuple.Create<WeakReference<Stream>, string>(new WeakReference<Stream>(w), pathCache));
                    return w;
                }
                catch
                {
                    return null;
                }
            }
        }

        public Stream GetInputCache(string key)
        {
            lock (CacheMutex)
            {
                try
                {
                    var pathCache = GetCachePath(key);
                    if (System.IO.File.Exists(pathCache))
                    {
                        // try to update last file access date
                        try { File.SetLastAccessTime(pathCache, DateTime.Now); } catch { }

                        // While a stream from GetOutputCache for the same key is still open, this
                        // open fails and null is returned.
                        var r = new System.IO.FileStream(pathCache, FileMode.Open,FileAccess.Read);
                        openS.Add(Tuple.Create<WeakReference<Stream>, string>(new WeakReference<Stream>(r), pathCache));
                        return r;
                    }
                    else
                        return null;
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
