/*
 * Supplies a fixed table of preferred cable lengths for each sensor name id. It is exported
 * through MEF so the composition container can hand it to any import of IInterpolationPointsSet.
 * The rows come from the CreateEntries override and reach consumers through the inherited
 * FilteredList base.
 */
using SpeedyBaseInterface.BaseData;
using SpeedyBaseInterface.Linearization;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

namespace SpeedyConverterModule.Profile.ConfigurationSettings
{
    /// <summary>
    /// Registered under the interface type rather than its own, so importers request
    /// IInterpolationPointsSet; the class adds only data to
    /// FilteredList&lt;InterpolationPoints&gt;.
    /// </summary>
    [Export(typeof(IInterpolationPointsSet))]
    public class InterpolationPointsSet : FilteredList<InterpolationPoints>, IInterpolationPointsSet
    {
        /// <summary>
        /// The collection expression in an expression-bodied member builds new entry objects on
        /// every call. All nine rows use Variant "A" and ValidType 1. The lblPR6423 to lblPR6426
        /// rows cover configuration versions 2 to 4 and prefer lengths 4, 7 and 10. The EZ rows
        /// cover versions 1 to 4 and prefer 5, 7 and 10. The lblBN3300XL row lists no preferred
        /// lengths at all.
        /// </summary>
        [SuppressMessage("Major Code Smell", "S138:Functions should not have too many lines of code", Justification = "Configuration data")]
        protected override IEnumerable<InterpolationPoints> CreateEntries() =>
        [
            //MoveX, PR6423/003.xxx, v2.xx+
            new() { PreferredCableLengths = [4.0f, 7.0f, 10.0f], SensorNameId = "lblPR6423", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1 },
            //MoveS, PR6424/010.xxx, PR6424/011.xxx, v2.xx+
            new() { PreferredCableLengths = [4.0f, 7.0f, 10.0f], SensorNameId = "lblPR6424", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1 },
            //MoveT, PR6425/011.xxx, PR6425/022.xxx, v2.xx+
            new() { PreferredCableLengths = [4.0f, 7.0f, 10.0f], SensorNameId = "lblPR6425", Variant = "A" , CfgVersions = [2, 3, 4], ValidType = 1 },
            //MoveR, PR6426/010.xxx, PR6426/011.xxx, v2.xx+
            new() { PreferredCableLengths = [4.0f, 7.0f, 10.0f], SensorNameId = "lblPR6426", Variant = "A", CfgVersions = [2, 3, 4], ValidType = 1 },
            //Move.X/Y, EZ 1050, v1.xx-v4.xx
            new() { PreferredCableLengths = [5.0f, 7.0f, 10.0f], SensorNameId = "lblEZ1050", Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1 },
            //MinPro, EZ1080, v1.xx-4.xx
            new() { PreferredCableLengths = [5.0f, 7.0f, 10.0f], SensorNameId = "lblEZ1080", Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1  },
            //MinPro, EZ1080Custom001, v1.xx-4.xx
            new() { PreferredCableLengths = [5.0f, 7.0f, 10.0f], SensorNameId = "lblEZ1080Custom001", Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1  },
            //MinPro, EZ1080DEMO, v1.xx-4.xx
            new() { PreferredCableLengths = [5.0f, 7.0f, 10.0f], SensorNameId = "lblEZ1080DEMO", Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1  },

            //BN3300XL, v1.xx-4.xx
            new() { PreferredCableLengths = [], SensorNameId = "lblBN3300XL", Variant = "A", CfgVersions = [1, 2, 3, 4], ValidType = 1  }
        ];
    }
}
