/*
 * Holds three virtual defaults, a block length of 100 and a measurement range from 0.5 to 2000,
 * for derived settings to override.
 */
using CommonProfileModule.Common;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    public class AbstractAcquisitionSetting {
        public virtual ushort BlockLen { get { return 100; } }
        public virtual float MeasureFreqRangeMin { get { return 0.5F; } }
        public virtual float MeasureFreqRangeMax { get { return 2000; } }
    }
}
