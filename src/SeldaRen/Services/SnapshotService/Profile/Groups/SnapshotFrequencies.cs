/*
 * Lists the snapshot frequencies offered in the task drop-down. Each member's numeric value
 * matches its name, and the attributes map each member to a display-label resource key.
 */
using System.Windows;
using CommonDAVFramework.Attributes;

namespace SeldaRen.Services.SnapshotService.Profile.Groups {
    /// <summary>
    ///     Allowed frequencies to display in the snapshot task drop down.
    /// </summary>
    [EnumItemDisplayName(SnapshotFrequencies.F3k, "lbl1172_3000")]
    [EnumItemDisplayName(SnapshotFrequencies.F6k, "lbl2344_6000")]
    [EnumItemDisplayName(SnapshotFrequencies.F12k, "lbl4688_12000")]
    [EnumItemDisplayName(SnapshotFrequencies.F24k, "lbl9375_24000")]
    [EnumItemDisplayName(SnapshotFrequencies.F48k, "lbl18750_48000")]
    [EnumItemDisplayName(SnapshotFrequencies.F96k, "lbl37500_96000")]
    public enum SnapshotFrequencies {
        /// <summary>
        /// The name gives the value in thousands, for example F3k equals 3000.
        /// </summary>
        F3k = 3000,
        F6k = 6000,
        F12k = 12000,
        F24k = 24000,
        F48k = 48000,
        F96k = 96000
    }
}
