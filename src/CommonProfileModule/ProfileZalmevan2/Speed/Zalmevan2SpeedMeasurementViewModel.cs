/*
 * Maps one speed measurement channel between the editable view properties and a MeasureSpeedExt
 * block in an AtgContainer, with a read path that mirrors the write path. When custom measurement
 * settings are off, the write path stores fixed defaults and the read path throws
 * ProfileConstandException if the block holds anything else. The sensor component decides several
 * defaults and limits: a magnetic pickup sensor gets its own gap threshold, trigger thresholds and
 * threshold range. A change detector watches the edited properties to drive HasChanges, and the
 * channel status masks are built by OR-ing SystemStateConst bits.
 */
using WendyProfileModule;
using System;
using System.ComponentModel;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterfaces;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using DravaRia.AtgCommunication;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile.Speed;
using static CommonProfileModule.Profile.Speed.AbstractSpeedMeasurementViewModel;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    /// <summary>
    /// Speed channel view model whose transfer to and from the device block depends on the
    /// custom-settings state, the redundancy role and the sensor type.
    /// </summary>
    [I18NAttribute("CommonProfileModule")]
    public class Zalmevan2SpeedMeasurementViewModel : AbstractSpeedMeasurementViewModelWithBypassCok
    {
        public const int HW_REVISION_FOR_COK_WITH_MPU = 8;

        /// <summary>
        /// Created only in InitChangeDetector, so ResetChangeDetector must not run before it or it
        /// dereferences null.
        /// </summary>
        private ChangeDetector<Zalmevan2SpeedMeasurementViewModel> _changeDetector;
        public Zalmevan2SpeedMeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInput feeder = null)
            : base(channelNo, parent, feeder)
        {
        }

        /// <summary>
        /// Registers each tracked property and routes the detector's verdict into HasChanges
        /// through the SetHasChanges callback. A property that is not added here never marks the
        /// view model as changed.
        /// </summary>
        protected override void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<Zalmevan2SpeedMeasurementViewModel>(this);
            _changeDetector.SetHasChanges = (x) => HasChanges = x;
            _changeDetector.Add(x => x.ChannelOff);
            _changeDetector.Add(x => x.Inputmode);
            _changeDetector.Add(x => x.Measuremode);
            _changeDetector.Add(x => x.Inputedge);
            _changeDetector.Add(x => x.Numberofteeth);
            _changeDetector.Add(x => x.Averaging);
            _changeDetector.Add(x => x.Maximumspeed);
            _changeDetector.Add(x => x.Symmetry);
            _changeDetector.Add(x => x.Up_Tr_Thr_Limit);
            _changeDetector.Add(x => x.Lo_Tr_Thr_Limit);
            _changeDetector.Add(x => x.Gap_Thr_Limit);
            _changeDetector.Add(x => x.Accdampingtime);
            _changeDetector.Add(x => x.Standstilltime);
            _changeDetector.Add(x => x.Transmissionrationumerator);
            _changeDetector.Add(x => x.Transmissionratiodenominator);
            _changeDetector.Add(x => x.Offstracking);
            _changeDetector.Add(x => x.Prefrotdirection);
            _changeDetector.Add(x => x.Resrotdirection);
            _changeDetector.Add(x => x.Pulseoutactiv);
            _changeDetector.Add(x => x.Pulseoutfunction);
            _changeDetector.Add(x => x.Pulseoutinvers);
            _changeDetector.Add(x => x.Glitchsuppression);
            _changeDetector.Add(x => x.MinRangeSpeed);
            _changeDetector.Add(x => x.MaxRangeSpeed);
            _changeDetector.Add(x => x.MinRangeAcc);
            _changeDetector.Add(x => x.MaxRangeAcc);
            _changeDetector.Add(x => x.Testvalue_Enabled);
            _changeDetector.Add(x => x.Testvaluesourceselect);
            _changeDetector.Add(x => x.Testvalue);
            _changeDetector.Add(x => x.Timeout);
            _changeDetector.Add(x => x.TestvalueToCurrentOut_Enabled);

            // The baseline is taken only after every Add, so that all registered properties start
            // out as unchanged.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Re-baselines the current values, for example after they have been loaded from a
        /// container, so HasChanges reports edits only from this point on.
        /// </summary>
        public override void ResetChangeDetector()
        {
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Starts at 1, which gives a 1:1 ratio together with the denominator and matches the value
        /// written when custom settings are off.
        /// </summary>
        uint _transmissionrationumerator = 1;
        [Order(160), GroupAttribute("Measurement_O")]
        [DisplayName("lblTransmissionrationumerator"), Description("ttTransmissionrationumerator")]
        [RangeValidator(Min = "1", Max = "65536")]
        [Active("!CustomSettingsActive")]

        public uint Transmissionrationumerator
        {
            get { return _transmissionrationumerator; }
            // There is no equality check, so assigning the same value still raises the change
            // notification.
            set
            {
                _transmissionrationumerator = value;
                RaisePropertyChanged("Transmissionrationumerator");
            }
        }

        /// <summary>
        /// Defaults to 1 for the same reason as the numerator, because the fixed write path uses a
        /// 1:1 ratio.
        /// </summary>
        uint _transmissionratiodenominator = 1;
        [Order(160), GroupAttribute("Measurement_O")]
        [DisplayName("lblTransmissionratiodenominator"), Description("ttTransmissionratiodenominator")]
        [RangeValidator(Min = "1", Max = "65536")]
        [Active("!CustomSettingsActive")]

        public uint Transmissionratiodenominator
        {
            get { return _transmissionratiodenominator; }
            set
            {
                _transmissionratiodenominator = value;
                RaisePropertyChanged("Transmissionratiodenominator");
            }
        }
        /// <summary>
        /// Non-redundant channels get the given bypass mask back unchanged. Redundant channels also
        /// get the general BYPASS bit OR-ed in, so either bypass source counts.
        /// </summary>
        protected override uint GetBypassMask(uint BypassChXBDS, SystemStateConst ssc)
        {
            if (!IsRedundant)
            {
                return BypassChXBDS;
            }
            return ssc.BYPASS | BypassChXBDS;
        }

        /// <summary>
        /// Copies the view state into the MeasureSpeedExt block at _ba_MeasureSpeed;
        /// ReadMeasureSpeedFromContainer performs the inverse mapping.
        /// </summary>
        protected override void WriteMeasureSpeedToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            MeasureSpeedExt msx = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);


            msx.Channelactive = !ChannelOff;
            msx.Inputmode = Inputmode;
            msx.Measuremode = Measuremode;

            msx.Numberofteeth = Numberofteeth;
            // The block holds the maximum speed scaled by 1000, and the read path divides it back:
            // a view value of 12 is stored as 12000.
            msx.Maximumspeed = Maximumspeed * 1000;
            msx.Up_Tr_Thr_Limit = Up_Tr_Thr_Limit;
            msx.Lo_Tr_Thr_Limit = Lo_Tr_Thr_Limit;
            // Offstracking is written as true only in STATIC input mode; in any other mode the
            // block gets false whatever the property holds.
            msx.Offstracking = Inputmode == InputModeSelect.STATIC && Offstracking;
            msx.Glitchsuppression = Glitchsuppression;

            // _feeder must be non-null here. The read path throws if the stored source differs
            // from this one.
            msx.Datasource = _feeder.Source;
            msx.Symmetry = this.Symmetry;


            // With custom settings the view values are written. Otherwise the fixed defaults in
            // the else branch are written, and the read path checks for exactly these defaults.
            if (GetCustomSettings(MEASUREMENT_GROUP))
            {
                msx.Inputedge = Inputedge;
                msx.Averaging = Averaging;
                msx.Gap_Thr_Limit = Gap_Thr_Limit;
                msx.Accdampingtime = Accdampingtime;
                msx.Standstilltime = Standstilltime;
                // Transmissionratio is 0 in both branches; the ratio itself travels as numerator
                // and denominator.
                msx.Transmissionratio = 0;
                msx.Transmissionrationumerator = Transmissionrationumerator;
                msx.Transmissionratiodenominator = Transmissionratiodenominator;
                msx.Prefrotdirection = Prefrotdirection;
                msx.Resrotdirection = Resrotdirection;
                msx.Pulseoutactiv = Pulseoutactiv;
                // The synchronization flag picks between the synchronized and the WITHOUTSYNC
                // variant of the same function. Any other Pulseoutfunction value hits the default
                // case and leaves the block's previous value in place.
                if (ActivateAdvancedSynchronization)
                {
                    switch (Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION:
                            msx.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                            break;
                        case ImpulseOutputSelect.ONCE_PER_ROTATION:
                            msx.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION:
                            msx.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC;
                            break;
                        case ImpulseOutputSelect.ONCE_PER_ROTATION:
                            msx.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC;
                            break;
                        default:
                            break;
                    }

                }
                // Peakvalueactiv comes from the view in both branches, and the read path does not
                // check it when custom settings are off.
                msx.Peakvalueactiv = Peakvalueactiv;
                msx.Pulseoutinvers = Pulseoutinvers;
            }

            else
            {
                msx.Inputedge = InputEdgeSelect.POSITIVE_EDGE;
                msx.Averaging = true;
                // The default depends on the sensor type: 30 for a magnetic pickup, the base
                // default otherwise.
                msx.Gap_Thr_Limit = GetDefaultGapThreshold();
                msx.Accdampingtime = 0.1;
                msx.Standstilltime = (ushort)10;
                msx.Transmissionratio = 0;
                msx.Transmissionrationumerator = 1;
                msx.Transmissionratiodenominator = 1;
                msx.Prefrotdirection = WorkmodeSelect.NORMAL;
                msx.Resrotdirection = ResetRotationLevelSelect.LOW;
                msx.Pulseoutactiv = true;
                msx.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                msx.Peakvalueactiv = Peakvalueactiv;
                msx.Pulseoutinvers = WorkmodeSelect.NORMAL;
            }
        }

        /// <summary>
        /// Describes an FFT widget under timeDataPath in the BSON document: the data is fed from a
        /// time-data block at the channel's address, shown in volts with a symmetric range of plus
        /// and minus 25.
        /// </summary>
        protected override void AddTimeDataWidgets(BsonDocument bson, string timeDataPath)
        {
            // The block address is built from a fixed block number, this channel's number and
            // zero, together with a fixed second argument.
            var tdDataBlockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateTimeDataBlockDataSource
            (new DravaRia.AtgCommunication.BlockAddress((byte)71, ChannelNo, (short)0), (ushort)2068);

            bson.SetElement(timeDataPath + ".UIType.Name.C", "FFT");
            bson.SetElement(timeDataPath + ".UIType.Version.C", 1);
            bson.SetElement(timeDataPath + ".UIPriority.C", 1);
            bson.SetElement(timeDataPath + ".UIOrder.C", 20);

            // The name is left empty here.
            bson.SetElement(timeDataPath + ".Name.C", "");
            bson.SetElement(timeDataPath + ".UnitId.C", "unit_volt");
            bson.SetElement(timeDataPath + ".SpectrumRange.C", 25.0d);
            bson.SetElement(timeDataPath + ".ValueRangeMin.C", -25.0d);
            bson.SetElement(timeDataPath + ".ValueRangeMax.C", 25.0d);

            bson.SetElement(timeDataPath + ".Data.DS", tdDataBlockDataSource);
            bson.SetElement(timeDataPath + ".Data.OA", true);

        }

        /// <summary>
        /// Loads the speed and acceleration ranges from the BasisInfo block, using paths formatted
        /// with the channel number. A path that does not exist leaves its property unchanged.
        /// </summary>
        protected override void InitMinMaxRanges(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            MeasureSpeedExt msx = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);
            DravaRia.AtgCommunication.BasisInfo basisInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>((byte)10, (byte)(1));

            try
            {
                // Skipped for the second channel of a redundant pair, which keeps its current
                // range values.
                if (IsNotRedundant || !IsRedundantChannel2)
                {
                    if (basisInfo.PathExist(string.Format(MINRANGE_SPEED, ChannelNo)))
                        MinRangeSpeed = basisInfo.GetValue<double>(string.Format(MINRANGE_SPEED, ChannelNo));
                    if (basisInfo.PathExist(string.Format(MAXRANGE_SPEED, ChannelNo)))
                        MaxRangeSpeed = basisInfo.GetValue<double>(string.Format(MAXRANGE_SPEED, ChannelNo));

                    if (basisInfo.PathExist(string.Format(MINRANGE_ACC, ChannelNo)))
                        MinRangeAcc = basisInfo.GetValue<double>(string.Format(MINRANGE_ACC, ChannelNo));

                    if (basisInfo.PathExist(string.Format(MAXRANGE_ACC, ChannelNo)))
                        MaxRangeAcc = basisInfo.GetValue<double>(string.Format(MAXRANGE_ACC, ChannelNo));
                }
            }
            catch (Exception ex)
            {
                // The error is logged only when ProfileHelper.checkInactive() returns false, but
                // the fallback ranges below are applied in either case.
                if (!ProfileHelper.checkInactive())
                    Log.Error(ex, ex);
                MinRangeSpeed = 0;
                // Falls back to the block's maximum speed unscaled, so a stored 6000 gives a range
                // of 0 to 6; acceleration falls back to plus and minus 10000.
                MaxRangeSpeed = msx.Maximumspeed / 1000;
                MinRangeAcc = -10000;
                MaxRangeAcc = 10000;
            }
        }

        /// <summary>
        /// Fills the view properties from the MeasureSpeedExt block, mirroring
        /// WriteMeasureSpeedToContainer.
        /// </summary>
        protected override void ReadMeasureSpeedFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            MeasureSpeedExt msx = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);

            this.ChannelOff = !msx.Channelactive;
            Inputmode = msx.Inputmode;
            Measuremode = msx.Measuremode;

            this.Numberofteeth = msx.Numberofteeth;
            // Undoes the factor of 1000 applied when writing.
            this.Maximumspeed = msx.Maximumspeed / 1000;
            this.Up_Tr_Thr_Limit = msx.Up_Tr_Thr_Limit;
            this.Lo_Tr_Thr_Limit = msx.Lo_Tr_Thr_Limit;
            this.Offstracking = msx.Offstracking;
            Glitchsuppression = msx.Glitchsuppression;
            this.Symmetry = msx.Symmetry;

            // This check runs after the basic fields have already been assigned, so a source
            // mismatch throws with the view model partly updated.
            if (msx.Datasource != _feeder.Source)
                throw new ProfileConstandException("MeasureSpeed.Datasource");

            if (GetCustomSettings(MEASUREMENT_GROUP))
            {
                Inputedge = msx.Inputedge;
                Averaging = msx.Averaging;
                Gap_Thr_Limit = msx.Gap_Thr_Limit;
                Accdampingtime = msx.Accdampingtime;
                Standstilltime = msx.Standstilltime;
                Transmissionrationumerator = msx.Transmissionrationumerator;
                Transmissionratiodenominator = msx.Transmissionratiodenominator;
                Prefrotdirection = msx.Prefrotdirection;
                Resrotdirection = msx.Resrotdirection;
                Pulseoutactiv = msx.Pulseoutactiv;
                // Each WITHOUTSYNC variant maps back to its base function with synchronization
                // off, and each synchronized variant maps to itself with synchronization on. Any
                // other value leaves both Pulseoutfunction and ActivateAdvancedSynchronization as
                // they were.
                switch (msx.Pulseoutfunction)
                {
                    case ImpulseOutputSelect.N_PER_ROTATION:
                        {
                            Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                            ActivateAdvancedSynchronization = true;
                            break;
                        }
                    case ImpulseOutputSelect.ONCE_PER_ROTATION:
                        {
                            Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                            ActivateAdvancedSynchronization = true;
                            break;
                        }
                    case ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC:
                        {
                            Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                            ActivateAdvancedSynchronization = false;
                            break;
                        }
                    case ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC:
                        {
                            Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                            ActivateAdvancedSynchronization = false;
                            break;
                        }
                    default:
                        break;
                }
                // Advanced synchronization is forced off for an inverted pulse output, as read
                // from the block, and for STATE output on wheels with more than one tooth.
                if ((msx.Pulseoutinvers == WorkmodeSelect.INVERSE) || ((Numberofteeth > 1) && (Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION)))
                {
                    ActivateAdvancedSynchronization = false;
                }
                // Assigned only after the check above, which tests the block's value rather than
                // the property.
                Pulseoutinvers = msx.Pulseoutinvers;
            }
            else
            {
                // Every fixed field must equal what the write path stores by default, or the read
                // throws with that field's name. All of these checks are skipped when
                // ProfileHelper.checkInactive() returns true. Peakvalueactiv and Transmissionratio
                // are not checked.
                if (!ProfileHelper.checkInactive())
                {
                    if (msx.Inputedge != InputEdgeSelect.POSITIVE_EDGE)
                        throw new ProfileConstandException("MeasureSpeedExtExt.Inputedge");
                    if (!msx.Averaging)
                        throw new ProfileConstandException("MeasureSpeedExt.Averaging");
                    // The expected value is recomputed from the current sensor type, so a block
                    // written with a magnetic pickup default of 30 fails here if the sensor now
                    // reports a different type.
                    if (msx.Gap_Thr_Limit != GetDefaultGapThreshold())
                        throw new ProfileConstandException("MeasureSpeedExt.Gap_Thr_Limit");
                    // This is an exact double comparison against the same literal the write path
                    // stores.
                    if (msx.Accdampingtime != 0.1)
                        throw new ProfileConstandException("MeasureSpeedExt.Accdampingtime");
                    if (msx.Standstilltime != 10)
                        throw new ProfileConstandException("MeasureSpeedExt.Standstilltime");
                    if (msx.Transmissionrationumerator != 0x0001)
                        throw new ProfileConstandException("MeasureSpeedExtExt.Transmissionrationumerator");
                    if (msx.Transmissionratiodenominator != 0x0001)
                        throw new ProfileConstandException("MeasureSpeedExt.Transmissionratiodenominator");
                    if (msx.Prefrotdirection != WorkmodeSelect.NORMAL)
                        throw new ProfileConstandException("MeasureSpeedExt.Prefrotdirection");
                    if (msx.Resrotdirection != ResetRotationLevelSelect.LOW)
                        throw new ProfileConstandException("MeasureSpeedExt.Resrotdirection");
                    if (msx.Pulseoutactiv != true)
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutactiv");
                    if (msx.Pulseoutfunction != ImpulseOutputSelect.N_PER_ROTATION)
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutfunction");
                    if (msx.Pulseoutinvers != WorkmodeSelect.NORMAL)
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutinvers");
                }

            }
        }

        /// <summary>
        /// True only when the sensor component is a MagneticPickupSensor, and false when there is
        /// no component. The component is looked up again on every access.
        /// </summary>
        public bool IsMPU
        {
            get
            {
                CommonDeviceInterfaces.ComponentsDatabase.SensorComponent comp = this.GetSensorComponent();
                if (comp != null)
                    return comp is MagneticPickupSensor;
                else
                    return false;
            }
        }

        /// <summary>
        /// A magnetic pickup channel is never reported as OK in standstill; other sensors defer to
        /// the base rule.
        /// </summary>
        protected override bool CheckChannelOKInStandstill()
        {
            if (IsMPU)
            {
                return false;
            }
            return base.CheckChannelOKInStandstill();
        }

        /// <summary>
        /// The magnetic pickup default of 30 equals its maximum from GetMaxGapThrLimit, so that
        /// default sits at the top of the allowed range.
        /// </summary>
        protected override double GetDefaultGapThreshold()
        {
            if (IsMPU)
            {
                return 30;
            }
            return base.GetDefaultGapThreshold();
        }

        public override double GetMaxGapThrLimit { get { if (IsMPU) { return 30; } return base.GetMaxGapThrLimit; } }

        /// <summary>
        /// Together with the upper default below, this gives a magnetic pickup a default trigger
        /// band of 0.5 to 2.5.
        /// </summary>
        protected override double GetDefaultLowerTriggerThrehold()
        {
            if (IsMPU)
            {
                return 0.5;
            }
            return base.GetDefaultLowerTriggerThrehold();
        }

        protected override double GetDefaultUpperTriggerThrehold()
        {
            if (IsMPU)
            {
                return 2.5;
            }
            return base.GetDefaultUpperTriggerThrehold();
        }

        /// <summary>
        /// The limit is returned as a string; for a magnetic pickup the threshold range is -30 to
        /// 30.
        /// </summary>
        protected override string MinThrLimit()
        {
            if (IsMPU)
            {
                return (-30).ToString();
            }
            return base.MinThrLimit();
        }

        protected override string MaxThrLimit()
        {
            if (IsMPU)
            {
                return 30.ToString();
            }
            return base.MaxThrLimit();
        }


        /// <summary>
        /// Builds the status bits that make the channel NOK by OR-ing the general error bits, the
        /// bypass bits when BypassAffectsCok is set, and the signal bit for channel 1 or 2. Other
        /// channel numbers get only the general bits. For channel 2 without BypassAffectsCok, the
        /// result is SW_ERR|HW_ERR|TEMP_SHUTDOWN|STATUS_NOT_OPERATIONAL|SIGNAL_AC_IDX2_NOK.
        /// </summary>
        public override uint GetChannelNOkMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();
            uint res = 0;

            res |= ssc.SW_ERR;
            res |= ssc.HW_ERR;
            res |= ssc.TEMP_SHUTDOWN;
            res |= ssc.STATUS_NOT_OPERATIONAL;
            if (BypassAffectsCok)
            {
                res |= ssc.BYPASS;
            }
            if (channelNo == 1)
            {
                res |= ssc.SIGNAL_AC_IDX1_NOK;
                if (BypassAffectsCok)
                {
                    res |= ssc.BYPASS_CH1;
                }
            }
            if (channelNo == 2)
            {
                res |= ssc.SIGNAL_AC_IDX2_NOK;
                if (BypassAffectsCok)
                {
                    res |= ssc.BYPASS_CH2;
                }
            }
            // no sensor -> NOK
            if (!isHallSensor() && !IsMPU)
            {
                // This is added only when the sensor is neither a hall sensor nor a magnetic
                // pickup.
                res |= GetSensErrorMask(channelNo);
            }

            return res;
        }

        /// <summary>
        /// Has the same structure as GetChannelNOkMask but uses the delayed signal and sensor error
        /// bits, so changes to one method generally need the same change in the other.
        /// </summary>
        public override uint GetChannelDelayedNOkMask(int channelNo)
        {
            SystemStateConst ssc = new SystemStateConst();
            uint res = 0;

            res |= ssc.SW_ERR;
            res |= ssc.HW_ERR;
            res |= ssc.TEMP_SHUTDOWN;
            res |= ssc.STATUS_NOT_OPERATIONAL;
            if (BypassAffectsCok)
            {
                res |= ssc.BYPASS;
            }
            if (channelNo == 1)
            {
                res |= ssc.SIGNAL_AC_IDX1_NOK_DELAYED;
                if (BypassAffectsCok)
                {
                    res |= ssc.BYPASS_CH1;
                }
            }
            if (channelNo == 2)
            {
                res |= ssc.SIGNAL_AC_IDX2_NOK_DELAYED;
                if (BypassAffectsCok)
                {
                    res |= ssc.BYPASS_CH2;
                }
            }
            // no sensor -> NOK
            if (!isHallSensor() && !IsMPU)
            {
                res |= GetSensErrorDelayedMask(channelNo);
            }

            return res;
        }

        /// <summary>
        /// Applies the base defaults first and then forces both ratio terms to 1, matching the
        /// fixed 1:1 ratio of the default write path.
        /// </summary>
        protected override void ResetPropertyDefaults()
        {
            base.ResetPropertyDefaults();
            PropertyHelper.ForcePropertyChange((ushort x) => this.Transmissionrationumerator = x, (ushort)1);
            PropertyHelper.ForcePropertyChange((ushort x) => this.Transmissionratiodenominator = x, (ushort)1);
        }

        /// <summary>
        /// Reports the transmission ratio as not visible in this profile, whose write path always
        /// sends Transmissionratio as 0.
        /// </summary>
        protected override bool TransmissionRatioVisible { get { return false; } }

    }
}
