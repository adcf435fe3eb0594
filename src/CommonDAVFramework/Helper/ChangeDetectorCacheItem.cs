using System.Reflection;

namespace CommonDAVFramework.Helper
{
    /// <summary>
    /// class for internal usage of {@link ChangeDetector}
    /// </summary>
    public class ChangeDetectorCacheItem
    {
        /// <summary>
        /// Pinfo is the watched property, OriginalValue its baseline taken by SetOriginals.
        /// </summary>
        public PropertyInfo Pinfo { get; set; }
        public object OriginalValue { get; set; }
        public bool HasChanges { get; set; }
    }
}
