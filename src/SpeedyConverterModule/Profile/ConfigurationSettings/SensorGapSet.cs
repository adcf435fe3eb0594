/*
 * Supplies a fixed table of gap values, keyed by sensor name id and measuring range, exported
 * through MEF as the ISensorGapSet implementation. As in InterpolationPointsSet, the rows come
 * from the CreateEntries override and reach consumers through the inherited FilteredList base.
 * Each row also records variant, configuration versions and valid type. Every row here uses
 * Variant "A" and ValidType 1, so rows differ only in sensor name id, configuration versions, Gap
 * and MRange. Several ids have no row in InterpolationPointsSet: lblPR6422, lblPR6426Custom002,
 * lblEZ1160, lblEZ1320 and lblBN3300.
 */
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Linearization;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

namespace SpeedyConverterModule.Profile.ConfigurationSettings
{
    /// <summary>
    /// Registered under the interface type, so the container supplies this class to imports of
    /// ISensorGapSet rather than of SensorGapSet. It inherits all list behaviour from
    /// FilteredList&lt;SensorGap&gt; and contributes only the table below.
    /// </summary>
    [Export(typeof(ISensorGapSet))]
    public class SensorGapSet : FilteredList<SensorGap>, ISensorGapSet
    {
        /// <summary>
        /// The collection expression creates new SensorGap objects each time this runs; Gap is a
        /// double and MRange an int. Within each PR family the gap grows by a fixed step per 5 of
        /// MRange: 0.025 for lblPR6422, 0.05 for lblPR6423, 0.1 for lblPR6424 and lblPR6425, and
        /// 0.2 for lblPR6426. For example, lblPR6424 at MRange 20 gives 0.7 + 2 × 0.1 = 0.9. The
        /// lblEZ1050 and lblEZ1080 ids keep one gap across ranges. lblEZ1160 and lblEZ1320 step 0.2
        /// and 0.4 per 10 of MRange and apply only to configuration version 4.
        /// </summary>
        [SuppressMessage("Major Code Smell", "S138:Functions should not have too many lines of code", Justification = "Configuration data")]
        protected override IEnumerable<SensorGap> CreateEntries() =>
        [
            //MoveX, PR6422/011.xxx
            new() { Gap = 0.25, MRange = 10, SensorNameId = "lblPR6422", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1 },
            new() { Gap = 0.275, MRange = 15, SensorNameId = "lblPR6422", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.3, MRange = 20, SensorNameId = "lblPR6422", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.325, MRange = 25, SensorNameId = "lblPR6422", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.35, MRange = 30, SensorNameId = "lblPR6422", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },

            //MoveX, PR6423/003.xxx, v2.xx-v4.xx
            new() { Gap = 0.5, MRange = 10, SensorNameId = "lblPR6423", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.55, MRange = 15, SensorNameId = "lblPR6423", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.6, MRange = 20, SensorNameId = "lblPR6423", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.65, MRange = 25, SensorNameId = "lblPR6423", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.7, MRange = 30, SensorNameId = "lblPR6423", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },

            //MoveS, PR6424/010.xxx, PR6424/011.xxx, v2.xx-v4.xx
            new() { Gap = 0.7, MRange = 10, SensorNameId = "lblPR6424", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.8, MRange = 15, SensorNameId = "lblPR6424", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.9, MRange = 20, SensorNameId = "lblPR6424", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.0, MRange = 25, SensorNameId = "lblPR6424", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.1, MRange = 30, SensorNameId = "lblPR6424", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },

            //MoveT, PR6425/022.xxx, v2.xx-v4.xx
            new() { Gap = 0.7, MRange = 10, SensorNameId = "lblPR6425", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.8, MRange = 15, SensorNameId = "lblPR6425", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 0.9, MRange = 20, SensorNameId = "lblPR6425", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.0, MRange = 25, SensorNameId = "lblPR6425", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.1, MRange = 30, SensorNameId = "lblPR6425", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },

            //MoveR, PR6426/010.xxx, PR6426/011.xxx, v2.xx-v4.xx
            new() { Gap = 1.0, MRange = 10, SensorNameId = "lblPR6426", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.2, MRange = 15, SensorNameId = "lblPR6426", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.4, MRange = 20, SensorNameId = "lblPR6426", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.6, MRange = 25, SensorNameId = "lblPR6426", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 1.8, MRange = 30, SensorNameId = "lblPR6426", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },
            new() { Gap = 2.0, MRange = 40, SensorNameId = "lblPR6426Custom002", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1  },

            //Move.X/Y, EZ 1050, v1.xx-v4.xx
            new() { Gap = 0.25, MRange = 10, SensorNameId = "lblEZ1050", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },
            new() { Gap = 0.25, MRange = 15, SensorNameId = "lblEZ1050", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },
            new() { Gap = 0.25, MRange = 20, SensorNameId = "lblEZ1050", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },

            //MinPro, EZ1080
            new() { Gap = 0.5, MRange = 10, SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },
            new() { Gap = 0.5, MRange = 15, SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },
            new() { Gap = 0.5, MRange = 20, SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },

            //MinPro, EZ1080
            new() { Gap = 0.5, MRange = 10, SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },
            new() { Gap = 0.5, MRange = 10, SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },

            new() { Gap = 0.5, MRange = 10, SensorNameId = "lblEZ1080Custom001", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },

            //EZ1160
            new() { Gap = 0.70, MRange = 10, SensorNameId = "lblEZ1160", Variant = "A", CfgVersions = [ 4], ValidType = 1  },
            new() { Gap = 0.90, MRange = 20, SensorNameId = "lblEZ1160", Variant = "A", CfgVersions = [ 4], ValidType = 1  },
            new() { Gap = 1.10, MRange = 30, SensorNameId = "lblEZ1160", Variant = "A", CfgVersions = [ 4], ValidType = 1  },

            //EZ1320
            new() { Gap = 1.0, MRange = 10, SensorNameId = "lblEZ1320", Variant = "A", CfgVersions = [ 4], ValidType = 1  },
            new() { Gap = 1.4, MRange = 20, SensorNameId = "lblEZ1320", Variant = "A", CfgVersions = [ 4], ValidType = 1  },
            new() { Gap = 1.8, MRange = 30, SensorNameId = "lblEZ1320", Variant = "A", CfgVersions = [ 4], ValidType = 1  },

            //MinPro, EZ1080DEMO (eddy sensors)
            new() { Gap = 0.5, MRange = 10, SensorNameId = "lblEZ1080DEMO", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },
            new() { Gap = 0.5, MRange = 15, SensorNameId = "lblEZ1080DEMO", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },
            new() { Gap = 0.5, MRange = 20, SensorNameId = "lblEZ1080DEMO", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },

            //BN3300
            new() { Gap = 0.25, MRange = 10, SensorNameId = "lblBN3300", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  },

            //BN3300XL
            new() { Gap = 0.25, MRange = 10, SensorNameId = "lblBN3300XL", Variant = "A", CfgVersions = [ 1, 2, 3, 4], ValidType = 1  }
        ];
    }
}
