using System.Collections.Generic;

namespace CommonDeviceInterface.BootLoader
{
    /// <summary>
    /// Version fields are strings, so compare them as versions rather than as text: "10.0" sorts
    /// before "9.0" as text.
    /// </summary>
    public interface IContentDescription
    {
        /// <summary>
        /// Gets the semantic version number.
        /// </summary>
        /// <value>The version.</value>
        string Version { get; }

        /// <summary>
        /// Gets the component versions of the firmware.
        /// </summary>
        /// <value>The component versions.</value>
        List<ComponentVersion> ComponentVersions { get; }

        /// <summary>
        /// Gets the minimal possible version to upload from.
        /// </summary>
        /// <value>The min version.</value>
        string MinVersion { get; }

        /// <summary>
        /// Gets the target part.
        /// </summary>
        /// <value>The target part.</value>
        string TargetPart { get; }

        /// <summary>
        /// Gets the target device type name.
        /// </summary>
        /// <value>The target device.</value>
        string TargetDevice { get; }

        /// <summary>
        /// Gets the min hw revision.
        /// </summary>
        /// <value>The minimal required hardware revision.</value>
        string MinHwRevision { get; }

        /// <summary>
        /// Gets the max hw revision.
        /// </summary>
        /// <value>The maximal supported hardware revision.</value>
        string MaxHwRevision { get; }
    }
}
