/*
 * Specialises the temperature-processing input view model for one channel. AddBypassWidget, an
 * override called with a widget path and index, writes BSON metadata for a bypass flag widget
 * whose state follows one bypass bit of the system status. GetChannelNOkMask builds the mask of
 * system-state bits that mark a channel as not OK, choosing bits from the channel number it is
 * passed rather than from ChannelNo.
 */
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using GalveTo.Profile;
using GenericUIModule.WidgetDescription;

namespace QuariLix.Profile
{
    public class Dixon3TempProcInputViewModel : TempProcInputViewModel
    {
        public Dixon3TempProcInputViewModel(byte _channelNo) : base(_channelNo)
        {
        }

        protected override void AddBypassWidget(BsonDocument bson, string cokWidgetPath, SystemStateConst ssc, string indexStr)
        {
            uint bypassMask;
            // ChannelNo is used directly as bypass input 1 to 4; any other value falls back to
            // BYPASS_CH1.
            switch (ChannelNo)
            {
                case 1:
                    bypassMask = ssc.BYPASS_CH1;
                    break;
                case 2:
                    bypassMask = ssc.BYPASS_CH2;
                    break;
                case 3:
                    bypassMask = ssc.BYPASS_CH3;
                    break;
                case 4:
                    bypassMask = ssc.BYPASS_CH4;
                    break;
                default:
                    bypassMask = ssc.BYPASS_CH1;
                    break;
            }

            // The label is the lblProtection text key with the channel number as its first
            // parameter; the true colour marks the channel not OK, the false colour OK.
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TT", "lblProtection");
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexStr) + ".TTP0", ChannelNo.ToString());
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexStr) + ".C", "ChNotOk");
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexStr) + ".C", "Ok");
            // The flag state is the _SystemStatus field of the _ba_SystemState block, tested
            // against bypassMask.
            bson.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexStr) + ".DS",
                            BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (blk => blk._SystemStatus), (ushort)4, bypassMask));
        }

        public override uint GetChannelNOkMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();
            uint okmask = 0;
            // These four error bits are set for every channel number, so a number outside 1 to 8
            // yields only them.
            okmask |= ssc.SW_ERR;
            okmask |= ssc.HW_ERR;
            okmask |= ssc.STATUS_NOT_OPERATIONAL;
            okmask |= ssc.TEMP_SHUTDOWN;

            // Channel numbers pair up per bypass input: 1 and 2 use BYPASS_CH1, 3 and 4
            // BYPASS_CH2, through 7 and 8 with BYPASS_CH4.
            switch (channelNo)
            {
                case 1:
                case 2:
                    okmask |= ssc.BYPASS_CH1;
                    break;
                case 3:
                case 4:
                    okmask |= ssc.BYPASS_CH2;
                    break;
                case 5:
                case 6:
                    okmask |= ssc.BYPASS_CH3;
                    break;
                case 7:
                case 8:
                    okmask |= ssc.BYPASS_CH4;
                    break;
            }
            // Odd channels test SelectedSensorA and even ones SelectedSensorB, adding the
            // same-numbered sensor bit only when CheckCOK returns true; channel 3 gives the error
            // bits, BYPASS_CH2 and, if CheckCOK(SelectedSensorA) holds, SENSOR_IDX3_NOK.
            switch (channelNo)
            {
                case 1:
                    if (CheckCOK(SelectedSensorA)) okmask |= ssc.SENSOR_IDX1_NOK;
                    break;
                case 2:
                    if (CheckCOK(SelectedSensorB)) okmask |= ssc.SENSOR_IDX2_NOK;
                    break;
                case 3:
                    if (CheckCOK(SelectedSensorA)) okmask |= ssc.SENSOR_IDX3_NOK;
                    break;
                case 4:
                    if (CheckCOK(SelectedSensorB)) okmask |= ssc.SENSOR_IDX4_NOK;
                    break;
                case 5:
                    if (CheckCOK(SelectedSensorA)) okmask |= ssc.SENSOR_IDX5_NOK;
                    break;
                case 6:
                    if (CheckCOK(SelectedSensorB)) okmask |= ssc.SENSOR_IDX6_NOK;
                    break;
                case 7:
                    if (CheckCOK(SelectedSensorA)) okmask |= ssc.SENSOR_IDX7_NOK;
                    break;
                case 8:
                    if (CheckCOK(SelectedSensorB)) okmask |= ssc.SENSOR_IDX8_NOK;
                    break;
            }

            return okmask;
        }
    }
}
