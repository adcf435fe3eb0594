/*
 * Adapts the generic digital output view model to the Zalmevan2 card, whose limit monitoring comes
 * from a multi-threshold subpart. InitSubpartViewModels builds, for each available measurement
 * feeder, a list of five subparts with the multi-threshold one first and enabled, and wires up
 * their change notifications. The unit, active flag, alert and danger values shown in the UI are
 * all read through getMultiThresholdViewModel. That method finds the first multi-threshold subpart
 * among the base class's DigitalOutputSubparts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts;
using log4net;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan2
{
    /// <summary>
    /// Digital output of the Zalmevan2 card: the limit monitoring holds operating modes (thresholds
    /// switched by the digital inputs) in place of the simple threshold.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class Zalmevan2DigitalOutputViewModel : DigitalOutputViewModel
    {
        /// <summary>
        /// Static logger, used only for the warning in getMultiThresholdViewModel.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Zalmevan2DigitalOutputViewModel));

        public Zalmevan2DigitalOutputViewModel(int digitalOutNumber, IChannelOk channelOkFeeder, AbstractDigitalInViewModel _feederDi, params IMeasurement[] availableFeeder)
            : base(digitalOutNumber, channelOkFeeder, _feederDi, availableFeeder)
        {
        }

        /// <summary>
        /// Every feeder gets its own subparts; the multi-threshold subpart starts enabled.
        /// </summary>
        protected override void InitSubpartViewModels()
        {
            // Clearing first means a repeated call leaves only the current feeders' lists in the
            // dictionary.
            _digitalOutputSubpartsDictionary.Clear();

            foreach (IMeasurement feeder in _availableFeeder)
            {
                // Only the multi-threshold subpart receives the digital input feeder; the other
                // four get just the feeder and the output number.
                _digitalOutputSubpartsDictionary[feeder] = new List<AbstractDigitalOutputSubpartViewModel>() {
                    new MultiThresholdDigitalOutputSubpartViewModel(feeder, _digitalOutNumber, feederDI){FunctionEnabled = true},
                    new PeakPhaseDigitalOutputSubpartViewModel(feeder, _digitalOutNumber),
                    new BandLimitsDigitalOutputSubpartViewModel(feeder, _digitalOutNumber),
                    new PeakVueLimitsDigitalOutputSubpartViewModel(feeder, _digitalOutNumber),
                    new EnergyInBandLimitsDigitalOutputSubpartViewModel(feeder, _digitalOutNumber)
                };

                foreach (AbstractDigitalOutputSubpartViewModel subpart in _digitalOutputSubpartsDictionary[feeder])
                {
                    // Edits in any subpart reach the HasChanges_PropertyChanged handler.
                    subpart.PropertyChanged += new PropertyChangedEventHandler(HasChanges_PropertyChanged);
                }
            }
        }

        public MultiThresholdDigitalOutputSubpartViewModel getMultiThresholdViewModel()
        {
            // Any exception while enumerating is logged as a warning and the method returns null,
            // so callers treat it like a missing subpart.
            try
            {
                foreach (AbstractDigitalOutputSubpartViewModel subpart in DigitalOutputSubparts)
                {
                    MultiThresholdDigitalOutputSubpartViewModel result = subpart as MultiThresholdDigitalOutputSubpartViewModel;
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                if (log.IsWarnEnabled)
                {
                    log.Warn("Error while getMultiThresholdViewModel()", e);
                }
            }

            return null;
        }

        #region getter proxies
        public override string Unit
        {
            get
            {
                var thresholdVM = getMultiThresholdViewModel();
                // Empty unit when the subpart is missing or disabled.
                return thresholdVM != null && thresholdVM.FunctionEnabled ? thresholdVM.Unit : "";
            }
        }

        public override bool SimpleThresholdActive
        {
            get
            {
                var thresholdVM = getMultiThresholdViewModel();
                // The Active attributes on Danger and Alarm name this property.
                return thresholdVM != null && thresholdVM.FunctionEnabled;
            }
        }

        [Important(true)]
        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [Active("!SimpleThresholdActive")]
        [Order(20)]
        [Unit("!Unit", @"false")]
        public override string Danger
        {
            get
            {
                // Shows the threshold as text only while active, and otherwise the localized
                // lblDisabled text; the setter is empty, so assigned values are discarded.
                return SimpleThresholdActive ? InnerDanger.ToString() : i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;
            }
            set
            { }
        }

        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [Unit("!Unit", @"false")]
        public override double InnerDanger
        {
            get
            {
                var thresholdVM = getMultiThresholdViewModel();
                // Falls back to 0.0 without the subpart and, unlike Danger, ignores
                // FunctionEnabled: a disabled subpart with danger threshold 5.0 gives 5.0 here
                // while Danger shows the disabled text.
                return thresholdVM != null ? thresholdVM.DangerAlarmThreshold : 0.0;
            }
        }

        [Important(true)]
        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [Active("!SimpleThresholdActive")]
        [Order(10)]
        [Unit("!Unit", @"false")]
        public override string Alarm
        {
            get
            {
                // Getter only; makes the same active/disabled choice as Danger.
                return SimpleThresholdActive ? InnerAlarm.ToString() : i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;
            }
        }

        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [Unit("!Unit", @"false")]
        public override double InnerAlarm
        {
            get
            {
                var thresholdVM = getMultiThresholdViewModel();
                // Reads AlertAlarmThreshold, or 0.0 when no subpart is found.
                return thresholdVM != null ? thresholdVM.AlertAlarmThreshold : 0.0;
            }
        }
        #endregion getter proxies
    }
}
