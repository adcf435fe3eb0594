/*
 * Root of the acquisition settings, giving the default block length and measurement frequency
 * range that subclasses override.
 */
using PelraVia.GeneratedCode;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public abstract class AbstractAcquisitionSetting
    {
        public virtual ushort BlockLen => 100;

        public virtual float MeasureFreqRangeMin =>  0.5f;

        public virtual float MeasureFreqRangeMax => 2000;


    }
}
