/*
 * Plugs Dixon3 view models into the inherited temperature-processing profile: the Init overrides
 * hand the base class Dixon3 input, digital-in and digital-out view models, and
 * GetAvailableFunctions narrows the digital-in functions to monitor functions. GetModuleNOkMask
 * builds the module-wide not-OK mask. The name and version members identify saved configurations;
 * version 0.1 is reported and both 0.0 and 0.1 are accepted.
 */
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using DixonProfileModule.ProfileDixon;
using GalveTo.Profile;
using System.Collections.Generic;
using System.Linq;
using WendyProfileModule.Interfaces;

namespace QuariLix.Profile
{
    [I18N("QuariLix")]
    public class Dixon3TempProcProfile : DixonTempProcProfile
    {
        /// <summary>
        /// The factory matches stored Profile.Name and Profile.Version against these constants, so
        /// a changed value no longer matches configurations holding the old one.
        /// </summary>
        public const string PROFILE_NAME_VELNERIA3 = "Velneria3TempProcProfile";
        public const string PROFILE_VERSION_VELNERIA3_0 = "0.0";
        public const string PROFILE_VERSION_VELNERIA3_0_1 = "0.1";

        public Dixon3TempProcProfile(bool setDefaults = false) : base(setDefaults)
        {
        }

        /// <summary>
        /// Called by the base class once per channel byte.
        /// </summary>
        protected override TempProcInputViewModel InitInputViewModel(byte channel)
        {
            return new Dixon3TempProcInputViewModel(channel);
        }

        protected override TempProcDigitalInViewModel InitDigitalInputsViewModel()
        {
            return new Dixon3TempProcDigitalInViewModel();
        }

        protected override DigitalOutViewModel InitDigitalOutputsViewModel(List<IScalarMeasurement> _dataSources, TempProcDigitalInViewModel _digitalInPins, TempProcCJCViewModel cjcViewModel)
        {
            return new Dixon3DigitalOutViewModel(_dataSources, _digitalInPins, cjcViewModel);
        }

        protected override List<DixonMonitorFunctionProperty> GetAvailableFunctions()
        {
            // Keeps only the functions that are DixonMonitorFunctionProperty. The others are
            // filtered out by the type test, so the cast never yields null here.
            return new List<DixonMonitorFunctionProperty>(DigitalInPins.AllAvailableFunctions.Where(x => x is DixonMonitorFunctionProperty).Select(x => x as DixonMonitorFunctionProperty));
        }

        /// <summary>
        /// Unlike the per-channel mask, all four bypass bits are set, and each sensor bit is added
        /// only when its input model's A or B props are active: model n covers indices 2n-1 (A) and
        /// 2n (B). If only SensorInputModel2.PropsBActive is true, the mask is the error bits, all
        /// bypass bits and _SENSOR_IDX4_NOK.
        /// </summary>
        public override uint GetModuleNOkMask()
        {
            SystemStateConst ssc = new SystemStateConst();
            uint okmask = 0;
            okmask |= ssc.SW_ERR;
            okmask |= ssc.HW_ERR;
            okmask |= ssc.STATUS_NOT_OPERATIONAL;
            okmask |= ssc.TEMP_SHUTDOWN;
            okmask |= ssc.BYPASS_CH1;
            okmask |= ssc.BYPASS_CH2;
            okmask |= ssc.BYPASS_CH3;
            okmask |= ssc.BYPASS_CH4;
            okmask |= SensorInputModel1.PropsAActive ? ssc._SENSOR_IDX1_NOK : 0;
            okmask |= SensorInputModel1.PropsBActive ? ssc._SENSOR_IDX2_NOK : 0;
            okmask |= SensorInputModel2.PropsAActive ? ssc._SENSOR_IDX3_NOK : 0;
            okmask |= SensorInputModel2.PropsBActive ? ssc._SENSOR_IDX4_NOK : 0;
            okmask |= SensorInputModel3.PropsAActive ? ssc._SENSOR_IDX5_NOK : 0;
            okmask |= SensorInputModel3.PropsBActive ? ssc._SENSOR_IDX6_NOK : 0;
            okmask |= SensorInputModel4.PropsAActive ? ssc._SENSOR_IDX7_NOK : 0;
            okmask |= SensorInputModel4.PropsBActive ? ssc._SENSOR_IDX8_NOK : 0;

            return okmask;
        }

        public override string ProfileName => PROFILE_NAME_VELNERIA3;
        /// <summary>
        /// New configurations report 0.1, while IsValidProfileVersion still accepts 0.0.
        /// </summary>
        public override string ProfileVersion => PROFILE_VERSION_VELNERIA3_0_1;

        public override bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_VERSION_VELNERIA3_0 || version == PROFILE_VERSION_VELNERIA3_0_1)
                return true;
            return false;
        }
    }
}
