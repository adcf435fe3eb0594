/*
 * Builds the channel-not-OK bit mask for a digital output from the COK items that are both enabled
 * and checked. If at least one such item exists, the mask gets the general error and shutdown
 * flags. It also gets per-channel bypass flags when bypass affects channel OK, and the
 * cold-junction mask. Each selected item then adds the sensor flag for its absolute channel.
 */
using PelraVia.GeneratedCode;
using System.Collections.ObjectModel;
using WendyProfileModule.Interfaces;
using GalveTo.Profile;
using System.Linq;
using System;

namespace QuariLix.Profile
{
    public class Dixon3DigitalOutCOKObject : DigitalOutCOKObject
    {
        public Dixon3DigitalOutCOKObject(byte channelNo, ObservableCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> availableDataSources, TempProcCJCViewModel cjcViewModel) : base(channelNo, availableDataSources, cjcViewModel)
        {

        }

        public override uint GetChannelNOkMask()
        {
            var systemStateConst = new SystemStateConst();
            uint value = 0;
            // ToList evaluates the filter once, so Any and the later loops all work on the same
            // snapshot.
            var enabledChecked = COKItems.Where(c => c.Enabled && c.Checked).ToList();

            if (enabledChecked.Any())
            {
                value |= systemStateConst.SW_ERR;
                value |= systemStateConst.HW_ERR;
                value |= systemStateConst.STATUS_NOT_OPERATIONAL;
                value |= systemStateConst.TEMP_SHUTDOWN;

                // A cold-junction channel sets that channel's bypass flag even when no selected
                // item reads that input; for example, one selected item on input 2 with the cold
                // junction on channel 4 sets BYPASS_CH2 and BYPASS_CH4.
                int coldChannel = GetColdJunctionChannel();

                if(BypassAffectsChannelOk)
                {
                    if(enabledChecked.Any(x => x.InputChannelNo == 1) || coldChannel == 1)
                    {
                        value |= systemStateConst.BYPASS_CH1;
                    }
                    if(enabledChecked.Any(x => x.InputChannelNo == 2) || coldChannel == 2)
                    {
                        value |= systemStateConst.BYPASS_CH2;
                    }
                    if (enabledChecked.Any(x => x.InputChannelNo == 3) || coldChannel == 3)
                    {
                        value |= systemStateConst.BYPASS_CH3;
                    }
                    if (enabledChecked.Any(x => x.InputChannelNo == 4) || coldChannel == 4)
                    {
                        value |= systemStateConst.BYPASS_CH4;
                    }
                }
                // The cold-junction mask is added whether or not bypass affects channel OK.
                value |= GetColdJunctionChannelNOkMask();
            }


            // With nothing selected this loop adds nothing, so the method returns 0; absolute
            // channels outside 1 to 8 add no bit.
            foreach (var item in enabledChecked)
            {
                switch (item.AbsoluteChannelNo)
                {
                    case 1:
                        value |= systemStateConst.SENSOR_IDX1_NOK;
                        break;
                    case 2:
                        value |= systemStateConst.SENSOR_IDX2_NOK;
                        break;
                    case 3:
                        value |= systemStateConst.SENSOR_IDX3_NOK;
                        break;
                    case 4:
                        value |= systemStateConst.SENSOR_IDX4_NOK;
                        break;
                    case 5:
                        value |= systemStateConst.SENSOR_IDX5_NOK;
                        break;
                    case 6:
                        value |= systemStateConst.SENSOR_IDX6_NOK;
                        break;
                    case 7:
                        value |= systemStateConst.SENSOR_IDX7_NOK;
                        break;
                    case 8:
                        value |= systemStateConst.SENSOR_IDX8_NOK;
                        break;
                }
            }
            return value;
        }
    }
}
