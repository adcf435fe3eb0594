/*
 * Sets and verifies the checkmethod, hysteresis, minimum and maximum of a VoltageRange against
 * expected profile values. CheckVoltageRange compares each field using almost-equal comparison and
 * throws ProfileConstandException naming the first field that differs. It checks nothing when
 * ProfileHelper.checkInactive() returns true.
 */
using PelraVia.GeneratedCode;
using CommonDeviceInterface;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.WendyProfile;

namespace WendyProfileModule.Common
{
    /// <summary>
    /// Diese Hilfsklasse bietet einheitliche Verfahrensweisen zum Setzen von Pilot VoltageRange Metas und deren Überprüfung.
    /// </summary>
    public static class VoltageRangeHelper
    {
        public static void SetVoltageRange(VoltageRange voltageRange, float min, float max, float hysteresis = 0, CheckMethod checkMethod = CheckMethod.WINDOW_OUTSIDE)
        {
            voltageRange.Checkmethod = checkMethod;
            voltageRange.Hysteresis = hysteresis;
            voltageRange.Min = min;
            voltageRange.Max = max;
        }

        public static void CheckVoltageRange(VoltageRange voltageRange, float min, float max, float hysteresis = 0, CheckMethod checkMethod = CheckMethod.WINDOW_OUTSIDE)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // Fields are checked in a fixed order, so only the first mismatch is reported.
            if (voltageRange.Checkmethod != checkMethod)
            {
                throw new ProfileConstandException("VoltageRange.Checkmethod");
            }

            if (!voltageRange.Hysteresis.CompareAlmostEqual(hysteresis))
            {
                throw new ProfileConstandException("VoltageRange.Hysteresis");
            }

            // float.MinValue as min acts as a wildcard: with min = float.MinValue and max = 10,
            // only Max is compared against 10.
            if (!min.CompareAlmostEqual(float.MinValue) && !voltageRange.Min.CompareAlmostEqual(min))
            {
                throw new ProfileConstandException("VoltageRange.Min");
            }

            // In the same way, float.MaxValue as max skips the Max check.
            if (!max.CompareAlmostEqual(float.MaxValue) && !voltageRange.Max.CompareAlmostEqual(max))
            {
                throw new ProfileConstandException("VoltageRange.Max");
            }
        }
    }
}
