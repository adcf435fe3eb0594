/*
 * Sensor input that also exposes its bypass-affects-Cok view model.
 */
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.Interfaces
{
    public interface ISensorInputExt : ISensorInput
    {
        IBypassAffectsCokViewModel BypassAffectsCokViewModel { get; }
    }
}
