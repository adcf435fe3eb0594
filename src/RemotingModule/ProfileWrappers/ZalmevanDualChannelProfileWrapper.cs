/*
 * Extends the dual-channel wrapper for a ZalmevanMonitorDualProfile by adding five event-trigger
 * parameters after the inherited digital-input ones, one for each of DIn 1 to DIn 5. Each
 * parameter is read and written through the profile's DigitalIn.EventTrigger object.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers
{
    public class ZalmevanDualChannelProfileWrapper : AbstractDualChannelProfileWrapper<ZalmevanMonitorDualProfile>
    {
        public ZalmevanDualChannelProfileWrapper(ZalmevanMonitorDualProfile profile)
            : base(profile)
        {
        }
        protected override void InitDigitalInputParameters()
        {
            // The base runs first, so the inherited digital-input parameters are set up before
            // these are added under the same "Digital Inputs" prefix.
            base.InitDigitalInputParameters();
            // The final name part "DIn n" maps to the property UseDin with the same n, for example
            // "DIn 3" to UseDin3.
            AddParam(
                "Digital Inputs.EventTrigger.DIn 1",
                p => p.DigitalIn.EventTrigger.UseDin1,
                (p, v) => { p.DigitalIn.EventTrigger.UseDin1 = v; });
            AddParam(
                "Digital Inputs.EventTrigger.DIn 2",
                p => p.DigitalIn.EventTrigger.UseDin2,
                (p, v) => { p.DigitalIn.EventTrigger.UseDin2 = v; });
            AddParam(
                "Digital Inputs.EventTrigger.DIn 3",
                p => p.DigitalIn.EventTrigger.UseDin3,
                (p, v) => { p.DigitalIn.EventTrigger.UseDin3 = v; });
            AddParam(
                "Digital Inputs.EventTrigger.DIn 4",
                p => p.DigitalIn.EventTrigger.UseDin4,
                (p, v) => { p.DigitalIn.EventTrigger.UseDin4 = v; });
            AddParam(
                "Digital Inputs.EventTrigger.DIn 5",
                p => p.DigitalIn.EventTrigger.UseDin5,
                (p, v) => { p.DigitalIn.EventTrigger.UseDin5 = v; });
        }
    }
}
