/*
 * Copies settings from older profile view models into existing Dixon6 view models in place.
 * Transfer reuses the shared sensor-input copy and adds one flag. TransferDoMapping copies every
 * digital output row's label and passes some rows to SetImpact, which carries over impact flags
 * and circuit mode.
 */
using BobToWendyConverterModule.Converter.Dixon2Transfer;
using BobToWendyConverterModule.Converter.Dixon4Transfer;
using ElroNor.Profile;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6
{
    internal static class Dixon5ToDixon6TransferHelper
    {
        internal static void Transfer(JalteRo.Profile.Dixon5SensorInputViewModel src, ElroNor.Profile.Dixon6SensorInputViewModel dst)
        {
            // The Dixon2 helper copies the shared input fields before the Dixon6-only flag is set.
            DixonToDixon2TransferHelper.Transfer(src, dst);
            dst.GlitchSuppressionEnabled = src.GlitchSuppressionEnabled;
        }
        public static void TransferDoMapping(DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputMappingViewModel src, ElroNor.Profile.Dixon6DigitalOutputMappingViewModel dst)
        {
            dst.Do1Row.OutputUserDefinedWidgetLabel = src.Do1Row.OutputUserDefinedWidgetLabel;
            dst.Do2Row.OutputUserDefinedWidgetLabel = src.Do2Row.OutputUserDefinedWidgetLabel;
            dst.Do3Row.OutputUserDefinedWidgetLabel = src.Do3Row.OutputUserDefinedWidgetLabel;
            dst.Do4Row.OutputUserDefinedWidgetLabel = src.Do4Row.OutputUserDefinedWidgetLabel;
            dst.Do5Row.OutputUserDefinedWidgetLabel = src.Do5Row.OutputUserDefinedWidgetLabel;
            dst.Do6Row.OutputUserDefinedWidgetLabel = src.Do6Row.OutputUserDefinedWidgetLabel;

            // Impact flags and circuit mode are copied only for rows 1, 2, 4 and 5. Rows 3 and 6
            // get just their labels from this method.
            SetImpact(src.Do1Row, dst.Do1Row);
            SetImpact(src.Do2Row, dst.Do2Row);
            SetImpact(src.Do4Row, dst.Do4Row);
            SetImpact(src.Do5Row, dst.Do5Row);
        }
        private static void SetImpact(DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputMappingRow src, DixonProfileModule.ProfileDixon.DigitalOutputMapping.DigitalOutputMappingRow dst)
        {
            foreach (var srcItem in src.PossiblyImpactingDataSourceObjects)
            {
                foreach (var dstItem in dst.PossiblyImpactingDataSourceObjects)
                {
                    // A pair matches when the destination subpart is an instance of the source
                    // subpart's runtime type and the channel and output type agree. Unmatched
                    // destination entries keep their value, and if several source entries match
                    // one destination entry, the last one wins.
                    if (srcItem.AlarmSubpart.GetType().IsInstanceOfType(dstItem.AlarmSubpart) &&
                        srcItem.ChannelNumber == dstItem.ChannelNumber &&
                        srcItem.DigitalOutputType == dstItem.DigitalOutputType)
                    {
                        dstItem.ShouldAffectDo = srcItem.ShouldAffectDo;
                    }
                }
            }
            dst.SelectedCircuitMode = src.SelectedCircuitMode;
        }
    }
}
