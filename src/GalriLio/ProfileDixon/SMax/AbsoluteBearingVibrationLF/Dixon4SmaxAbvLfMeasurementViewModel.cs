/*
 * Low-frequency absolute bearing vibration SMax measurement view model that overrides only the
 * per-channel delayed not-OK mask. The result ORs the general error flags, the bypass flag when
 * the requested channel's feeder lets bypass affect channel OK, and that channel's sensor, AC and
 * DC not-OK bits in both immediate and delayed form.
 */
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;

namespace GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;

[I18N(GalriLio.ModuleKey)]
public class Dixon4SmaxAbvLfMeasurementViewModel : SmaxAbvLfMeasurementViewModel
{
  public Dixon4SmaxAbvLfMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2):base(feeder1,feeder2)
  {
  }
  
  public override uint GetChannelNOkDelayedMask(byte channelNo)
  {
    SystemStateConst systemStateConst = new SystemStateConst();
    uint mask = 0;
    mask |= systemStateConst.SW_ERR | systemStateConst.HW_ERR |
            systemStateConst.TEMP_SHUTDOWN | systemStateConst.STATUS_NOT_OPERATIONAL |
            systemStateConst.ERR_DELAYED;
    // Bypass is checked only on the feeder that matches channelNo: _feeder1 for 1 and _feeder2 for
    // 2.
    if ((channelNo == 1 && _feeder1.BypassAffectsCokViewModel.BypassAffectsCok) ||
        (channelNo == 2 && _feeder2.BypassAffectsCokViewModel.BypassAffectsCok))
    {
      mask |= systemStateConst.BYPASS; // Affect Bypass
    }
    if (channelNo == 1)
    {
      mask |= systemStateConst.SENSOR_IDX1_NOK | systemStateConst.SENSOR_IDX1_NOK_DELAYED | systemStateConst.SIGNAL_AC_IDX1_NOK |
              systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED | systemStateConst.SIGNAL_DC_IDX1_NOK |
              systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
    }
    // Example: channelNo 1 with bypass on yields the five general bits, BYPASS and the six IDX1
    // bits, while any number other than 1 or 2 yields only the five general bits.
    if (channelNo == 2)
    {
      mask |= systemStateConst.SENSOR_IDX2_NOK | systemStateConst.SENSOR_IDX2_NOK_DELAYED | systemStateConst.SIGNAL_AC_IDX2_NOK |
              systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED | systemStateConst.SIGNAL_DC_IDX2_NOK |
              systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
    }

    return mask;
  }
}
