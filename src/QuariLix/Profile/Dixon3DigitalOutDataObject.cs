/*
 * Extends the base digital-output data object with an alarm delay and with the bypass wiring for
 * this card. InitChangeDetector tracks the edited properties. SetDigitalOut writes fixed settings
 * and the channel's bypass function into a DigitalOut block. CheckDigitalOut throws a
 * ProfileConstandException naming the first field that differs from those settings. The alarm
 * delay is held in InnerAlarmDelay, edited through the AlarmDelay getter-setter, validated against
 * 0 to 60 seconds only when the selected function uses it, and passed to the selected function
 * when the configuration container is written or read.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.Collection;
using GalveTo.Profile;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace QuariLix.Profile
{
    public class Dixon3DigitalOutDataObject : DigitalOutDataObject
    {
        /// <summary>
        /// Typed on this subclass so its property lambdas can include InnerAlarmDelay, which is
        /// declared here.
        /// </summary>
        private ChangeDetector<Dixon3DigitalOutDataObject> _changeDetector;
        /// <summary>
        /// Delay in seconds; the setter stores any value, while the 0 to 60 range is declared by
        /// the attribute and checked through AlarmDelay.Validate.
        /// </summary>
        private float _innerAlarmDelay;

        public Dixon3DigitalOutDataObject(byte _channelNo, IScalarMeasurement[] feeder, TempProcCJCViewModel cjcViewModel) : base(_channelNo, feeder, cjcViewModel)
        {

        }

        protected override void InitChangeDetector()
        {
            // The detector reports its result through SetHasChanges into this object's HasChanges.
            _changeDetector = new ChangeDetector<Dixon3DigitalOutDataObject>(this)
            {
                SetHasChanges = (x) => HasChanges = x
            };
            _changeDetector.Add(x => x.SelectedDataSource);
            _changeDetector.Add(x => x.SelectedFunction);
            _changeDetector.Add(x => x.InnerLimitA);
            _changeDetector.Add(x => x.InnerLimitB);
            _changeDetector.Add(x => x.InnerHysteresis);
            _changeDetector.Add(x => x.SelectedCircuitMode);
            _changeDetector.Add(x => x.InnerAlarmDelay);

            // Takes the current values as originals right after registration;
            // ChangeDetectorSetOriginals repeats this later and needs InitChangeDetector to have
            // run first, or _changeDetector is null.
            _changeDetector.SetOriginals();
        }

        protected override void ChangeDetectorSetOriginals()
        {
            _changeDetector.SetOriginals();
        }

        protected override DigitalOutCOKObject InitDigitalOutCOKObject(byte channelNo, ObservableRangeCollection<Tuple<IScalarMeasurement, AbstractScalarSource>> availableDataSources, TempProcCJCViewModel cjcViewModel)
        {
            return new Dixon3DigitalOutCOKObject(ChannelNo, AvailableDataSources, cjcViewModel);
        }

        protected override void SetDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, bool bypassAffectsChannelOk, CommonDeviceInterface.Profile.ChannelEnum channel)
        {
            digitalOut.Datasource = dataSource;
            digitalOut.Circuitmode = circuitMode;
            // Inverted output is always off for this card, and CheckDigitalOut expects false as
            // well.
            digitalOut.Enableinvertout = false;
            digitalOut.Enablebypass = bypassAffectsChannelOk;

            // Channel1 to Channel4 get the matching bypass function address from the digital-in
            // view model; any other channel leaves Bypassfct unchanged.
            switch (channel)
            {
                case ChannelEnum.Channel1:
                    digitalOut.Bypassfct = Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh1;
                    break;
                case ChannelEnum.Channel2:
                    digitalOut.Bypassfct = Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh2;
                    break;
                case ChannelEnum.Channel3:
                    digitalOut.Bypassfct = Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh3;
                    break;
                case ChannelEnum.Channel4:
                    digitalOut.Bypassfct = Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh4;
                    break;
            }
        }

        protected override void CheckDigitalOut(DigitalOut digitalOut, BlockAddress dataSource, CircuitMode circuitMode, bool bypassAffectsChannelOk, ChannelEnum channel)
        {
            // If ProfileHelper.checkInactive returns true, no field is compared and nothing
            // throws.
            if (ProfileHelper.checkInactive())
                return;

            // Fields are compared in the order SetDigitalOut writes them, and the first mismatch
            // throws, so the exception names only that field.
            if (digitalOut.Datasource != dataSource)
            {
                throw new ProfileConstandException("DigitalOut.Datasource");
            }
            if (digitalOut.Circuitmode != circuitMode)
            {
                throw new ProfileConstandException("DigitalOut.Circuitmode");
            }
            if (digitalOut.Enableinvertout != false)
            {
                throw new ProfileConstandException("DigitalOut.Enableinvertout");
            }
            if (digitalOut.Enablebypass != bypassAffectsChannelOk)
            {
                throw new ProfileConstandException("DigitalOut.Enablebypass");
            }
            // As in SetDigitalOut, channels other than 1 to 4 skip the bypass function check.
            switch (channel)
            {
                case ChannelEnum.Channel1:
                    if (digitalOut.Bypassfct != Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh1)
                    {
                        throw new ProfileConstandException("DigitalOut.Bypassfct");
                    }
                    break;
                case ChannelEnum.Channel2:
                    if (digitalOut.Bypassfct != Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh2)
                    {
                        throw new ProfileConstandException("DigitalOut.Bypassfct");
                    }
                    break;
                case ChannelEnum.Channel3:
                    if (digitalOut.Bypassfct != Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh3)
                    {
                        throw new ProfileConstandException("DigitalOut.Bypassfct");
                    }
                    break;
                case ChannelEnum.Channel4:
                    if (digitalOut.Bypassfct != Dixon3TempProcDigitalInViewModel._ba_FunctionBypassCh4)
                    {
                        throw new ProfileConstandException("DigitalOut.Bypassfct");
                    }
                    break;
            }
        }

        #region AlarmDelay

        public int AlarmDelayMin
        {
            get
            {
                return 0;
            }
        }

        public int AlarmDelayMax
        {
            get
            {
                return 60;
            }
        }

        public string AlarmDelayTooltip
        {
            get
            {
                // For example, if the unit name resolves to s, the tooltip reads 0 - 60 s.
                return string.Format("{0} - {1} {2}", AlarmDelayMin, AlarmDelayMax, i18nManager.GetUnitName("unit_second"));
            }
        }

        /// <summary>
        /// Feeds the Active attribute on InnerAlarmDelay; false when no function is selected.
        /// </summary>
        public bool AlarmDelayActive
        {
            get
            {
                return SelectedFunction != null && SelectedFunction.AlarmDelay_Active;
            }
        }

        [RangeValidator(Min = "!AlarmDelayMin", Max = "!AlarmDelayMax")]
        [Unit("unit_second", "false")]
        [Description("!AlarmDelayTooltip")]
        [Active("!AlarmDelayActive")]
        [DecimalPlaces("1")]
        public float InnerAlarmDelay
        {
            get
            {
                return _innerAlarmDelay;
            }
            set
            {
                _innerAlarmDelay = value;

                // Raises the notification on every set, even when the value is unchanged.
                RaisePropertyChanged("InnerAlarmDelay");
            }
        }

        public AbstractNumericValueGetterSetter AlarmDelay { get; set; }

        protected override void InitNumericValueGetterSetter()
        {
            IElementListCreator valueFactory = ServiceLocator.Current.GetInstance<IElementListCreator>();
            // AlarmDelay stays null until this runs, and SetDefaultValues and Validate both
            // dereference it.
            AlarmDelay = valueFactory.CreateSingleNumericValueGetterSetter(this, x => x.InnerAlarmDelay);
            base.InitNumericValueGetterSetter();
        }

        protected override void SetDefaultValues()
        {
            // Sets the delay through the getter-setter as the text 0, before the base defaults are
            // applied.
            AlarmDelay.Value = "0";
            base.SetDefaultValues();
        }

        public override ObservableCollection<CheckResult> Validate()
        {
            var checkResult = new ObservableCollection<CheckResult>();

            // A range problem from CheckRanges is added first; a null result means there is none.
            var resultPcs = CheckRanges();
            if (resultPcs != null)
            {
                checkResult.Add(resultPcs);
            }
            // Without both a selected data source and a function, only the range check counts, so
            // the method can still return an empty list.
            if (SelectedDataSource != null && SelectedFunction != null)
            {
                if (SelectedFunction.LimitA_Active)
                {
                    LimitANum.Validate(checkResult);
                }
                if (SelectedFunction.LimitB_Active)
                {
                    LimitBNum.Validate(checkResult);
                }
                if (SelectedFunction.Hysteresis_Active)
                {
                    HysteresisNum.Validate(checkResult);
                }
                if (SelectedFunction.AlarmDelay_Active)
                {
                    AlarmDelay.Validate(checkResult);
                }
            }
            // The flag mirrors whether any result was collected.
            CheckResultAvailable = checkResult.Count > 0;
            return checkResult;
        }
        #endregion

        protected override BlockAddress WriteFunctionToContainer(AtgContainer configContainer, bool limitSuppression)
        {
            BlockAddress blockAddress;
            // ChannelNo is passed twice, and InnerAlarmDelay is written along with the limits;
            // both this method and ReadFunctionFromContainer need SelectedFunction and
            // SelectedDataSource to be set.
            SelectedFunction.WriteToContainer(configContainer, ChannelNo, ChannelNo, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, 
                InnerLimitA, InnerLimitB, InnerHysteresis, InnerAlarmDelay, out blockAddress);
            return blockAddress;
        }

        protected override void ReadFunctionFromContainer(AtgContainer configContainer, bool limitSuppression, out double innerLimitA, out double innerLimitB, out double innerHysteresis, out float innerAlarmDelay, out BlockAddress blockAddress)
        {
            SelectedFunction.ReadFromContainer(configContainer, ChannelNo, SelectedDataSource.Item1, SelectedDataSource.Item2, limitSuppression, out innerLimitA, out innerLimitB, out innerHysteresis, out innerAlarmDelay, out blockAddress);
        }

        protected override void SetAlarmDelay(float alarmDelay)
        {
            // Goes through the property so that the change notification is raised.
            InnerAlarmDelay = alarmDelay;
        }
    }
}
