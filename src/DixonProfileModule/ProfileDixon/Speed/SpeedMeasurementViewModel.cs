/*
 * Maps one speed-measurement channel between its view properties and the MeasureSpeedExt block of
 * an AtgContainer. Reading copies the block into properties, and writing copies the properties
 * back. For the optional settings, the custom-settings flag of MEASUREMENT_GROUP decides the path:
 * either the values are copied, or fixed defaults are written, and on read the block is checked
 * against those same defaults with a ProfileConstandException on the first mismatch. On the
 * redundant channel 2 the optional settings are written from the channel-1 view model and are not
 * read back. A magnetic pickup sensor swaps several defaults and limits and drops the sensor-error
 * bits from the NOK masks that are built from SystemStateConst bits.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using Prism.Events;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterface.ComponentsDatabase;
using WendyProfileModule;

#endregion

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// Extends the speed-measurement base with a transmission ratio split into numerator and
    /// denominator, redundant-channel handling, magnetic pickup overrides and its own change
    /// tracking.
    /// </summary>
    [I18N("TorvoZo")]
    public class SpeedMeasurementViewModel : AbstractSpeedMeasurementViewModelWithBypassCok
    {
        public const int HW_REVISION_FOR_COK_WITH_MPU = 8;

        /// <summary>
        /// Only read in WriteMeasureSpeedToContainer when IsRedundantChannel2 is true, so it must
        /// be supplied for that channel; other channels may leave it null.
        /// </summary>
        private readonly SpeedMeasurementViewModel _measurement1Vm;

        /// <summary>
        /// Both ratio terms start at 1, the same value the default branch of
        /// WriteOptionalMeasureSpeedToContainer writes and ResetPropertyDefaults restores.
        /// </summary>
        private uint _transmissionrationumerator = 1U;
        private uint _transmissionratiodenominator = 1U;

        #region CHANGE DETECTOR

        /// <summary>
        /// Created in InitChangeDetector; ResetChangeDetector dereferences it, so
        /// InitChangeDetector has to run before the first reset.
        /// </summary>
        private ChangeDetector<SpeedMeasurementViewModel> _changeDetector;

        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor receives the channel number, the parent profile and the feeder; the
        /// feeder's Source and BypassAffectsCokViewModel are used later by the write, read and mask
        /// methods.
        /// </summary>
        public SpeedMeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInputExt feeder, SpeedMeasurementViewModel measurement1Vm = null)
            : base(channelNo, parent, feeder)
        {
            RegisterSelectedSensorChanged();
            _measurement1Vm = measurement1Vm;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The 1 to 65536 range comes only from the validator attribute; the setter itself stores
        /// any uint and raises the change notification.
        /// </summary>
        [Order(160)]
        [Group("Measurement_O")]
        [DisplayName("lblTransmissionrationumerator")]
        [Description("ttTransmissionrationumerator")]
        [RangeValidator(Min = "1", Max = "65536")]
        [Active("!CustomSettingsActive")]
        public uint Transmissionrationumerator
        {
            get { return _transmissionrationumerator; }
            set
            {
                _transmissionrationumerator = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Same rules as the numerator: the range is checked by the attribute, not by the setter.
        /// </summary>
        [Order(160)]
        [Group("Measurement_O")]
        [DisplayName("lblTransmissionratiodenominator")]
        [Description("ttTransmissionratiodenominator")]
        [RangeValidator(Min = "1", Max = "65536")]
        [Active("!CustomSettingsActive")]
        public uint Transmissionratiodenominator
        {
            get { return _transmissionratiodenominator; }
            set
            {
                _transmissionratiodenominator = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// The base's single transmission ratio stays hidden, because this class carries the ratio
        /// as numerator and denominator and always writes the single Transmissionratio field as 0.
        /// </summary>
        protected override bool TransmissionRatioVisible
        {
            get { return false; }
        }

        #endregion

        #region --- Change Detector ---

        /// <summary>
        /// Each Add registers one property to watch, and the callback copies the detector's verdict
        /// into HasChanges.
        /// </summary>
        protected override void InitChangeDetector()
        {
            // Watched properties
            _changeDetector = new ChangeDetector<SpeedMeasurementViewModel>(this);
            _changeDetector.SetHasChanges = (x) =>
            {
                HasChanges = x;

            };

            // Erster Block Select
            _changeDetector.Add(x => x.ChannelOff);
            _changeDetector.Add(x => x.Inputmode);
            _changeDetector.Add(x => x.Measuremode);

            // Measurement
            _changeDetector.Add(x => x.Inputedge);
            _changeDetector.Add(x => x.Numberofteeth);
            _changeDetector.Add(x => x.Averaging);
            _changeDetector.Add(x => x.Maximumspeed);
            _changeDetector.Add(x => x.Symmetry);

            // Trigger thresholds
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
            _changeDetector.Add(x => x.ActivateAdvancedSynchronization);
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

            // Must come after every Add, because it stores the current values of the watched
            // properties as the baseline against which later changes are judged.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Re-baselines the watched properties on their current values, so HasChanges is judged
        /// against them from now on.
        /// </summary>
        public override void ResetChangeDetector()
        {
            _changeDetector.SetOriginals();
        }

        #endregion

        #region WRITE

        /// <summary>
        /// On a redundant device the general BYPASS bit is ORed onto the channel's bypass bits;
        /// otherwise the passed mask is returned unchanged.
        /// </summary>
        protected override uint GetBypassMask(uint BypassChXBDS, SystemStateConst ssc)
        {
            if (IsRedundant)
            {
                return ssc.BYPASS | BypassChXBDS;
            }
            return BypassChXBDS;
        }

        /// <summary>
        /// Writes the always-present fields from this instance, then hands the optional fields to
        /// WriteOptionalMeasureSpeedToContainer with the view model chosen by the redundancy role.
        /// </summary>
        protected override void WriteMeasureSpeedToContainer(AtgContainer configContainer)
        {
            var ms = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);

            ms.Channelactive = !ChannelOff;
            ms.Inputmode = Inputmode;
            ms.Measuremode = Measuremode;
            ms.Numberofteeth = Numberofteeth;
            // The block holds the maximum speed 1000 times larger than the view, and the read
            // divides by 1000: a view value of 12 is written as 12000 and reads back as 12.
            ms.Maximumspeed = Maximumspeed*1000;
            ms.Up_Tr_Thr_Limit = Up_Tr_Thr_Limit;
            ms.Lo_Tr_Thr_Limit = Lo_Tr_Thr_Limit;
            // Offstracking is only sent when the input mode is STATIC. In any other mode it is written
            // as false, whatever the view shows.
            ms.Offstracking = Inputmode == InputModeSelect.STATIC && Offstracking;
            ms.Glitchsuppression = Glitchsuppression;
            // ReadMeasureSpeedFromContainer throws if the block's Datasource differs from the
            // feeder's Source, so this value has to match on the way back.
            ms.Datasource = _feeder.Source;
            ms.Symmetry = Symmetry;

            // On redundant channel 2 the optional settings come from the channel-1 view model, so
            // both channels carry channel 1's optional values. The mandatory fields above still
            // come from this instance.
            if (!IsRedundantChannel2)
            {
                WriteOptionalMeasureSpeedToContainer(ms, this);
            }
            else
            {
                WriteOptionalMeasureSpeedToContainer(ms, _measurement1Vm);
            }
        }
		
        /// <summary>
        /// Static so that it can fill the block from whichever view model the caller picks. With
        /// custom settings on it copies that model's values; with them off it writes fixed
        /// defaults.
        /// </summary>
        private static void WriteOptionalMeasureSpeedToContainer(MeasureSpeedExt ms, SpeedMeasurementViewModel viewModel)
        {
            if (viewModel.GetCustomSettings(MEASUREMENT_GROUP))
            {
                ms.Inputedge = viewModel.Inputedge;
                ms.Averaging = viewModel.Averaging;
                ms.Gap_Thr_Limit = viewModel.Gap_Thr_Limit;
                ms.Accdampingtime = viewModel.Accdampingtime;
                ms.Standstilltime = viewModel.Standstilltime;
                // Written as 0 in both branches; the ratio itself travels in the numerator and
                // denominator fields.
                ms.Transmissionratio = 0;
                ms.Transmissionrationumerator = viewModel.Transmissionrationumerator;
                ms.Transmissionratiodenominator = viewModel.Transmissionratiodenominator;
                ms.Prefrotdirection = viewModel.Prefrotdirection;
                ms.Resrotdirection = viewModel.Resrotdirection;
                ms.Pulseoutactiv = viewModel.Pulseoutactiv;
                // This is the reverse of the read mapping. With synchronization on, the plain
                // codes are written unchanged. With it off, they become the _WITHOUTSYNC codes. Any other
                // Pulseoutfunction value is not written, so the block keeps its previous value.
                if (viewModel.ActivateAdvancedSynchronization)
                {
                    switch (viewModel.Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION:
                            ms.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                            break;
                        case ImpulseOutputSelect.ONCE_PER_ROTATION:
                            ms.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                            break;
                    }
                }
                else
                {
                    switch (viewModel.Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION:
                            ms.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC;
                            break;
                        case ImpulseOutputSelect.ONCE_PER_ROTATION:
                            ms.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC;
                            break;
                    }
                }
                // Taken from the view model in both branches, unlike the other optional fields.
                ms.Peakvalueactiv = viewModel.Peakvalueactiv;
                ms.Pulseoutinvers = viewModel.Pulseoutinvers;
            }
            else
            {
                // These defaults must match the checks in ReadOptionalMeasureSpeedFromContainer
                // one for one. Changing a value here without changing the check there makes every
                // later read throw.
                ms.Inputedge = InputEdgeSelect.POSITIVE_EDGE;
                ms.Averaging = true;
                // Called on the passed view model, so on channel 2 it is channel 1's sensor that
                // picks the value, for example 30 when it is a magnetic pickup.
                ms.Gap_Thr_Limit = viewModel.GetDefaultGapThreshold();
                ms.Accdampingtime = 0.1;
                ms.Standstilltime = 10;
                ms.Transmissionratio = 0;
                ms.Transmissionrationumerator = 1;
                ms.Transmissionratiodenominator = 1;
                ms.Prefrotdirection = WorkmodeSelect.NORMAL;
                ms.Resrotdirection = ResetRotationLevelSelect.HIGH;
                ms.Pulseoutactiv = true;
                ms.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                ms.Peakvalueactiv = viewModel.Peakvalueactiv;
                ms.Pulseoutinvers = WorkmodeSelect.NORMAL;
            }
        }
        #endregion

        #region I & J FFT test widgets

        /// <summary>
        /// Fills the FFT widget description under timeDataPath. It sets the type, version,
        /// priority, order, the volt unit, a spectrum range of 25 and a value range of -25 to 25.
        /// Its data source is the time-data block at address (71, ChannelNo, 0) with the id passed
        /// as the second argument.
        /// </summary>
        protected override void AddTimeDataWidgets(BsonDocument bson, string timeDataPath)
        {
            var timeDataMeasureSpeedSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress((byte)71, (byte)ChannelNo, 0), 0x0814);
            bson.SetElement(timeDataPath + ".UIType.Name.C", "FFT");
            bson.SetElement(timeDataPath + ".UIType.Version.C", 1);
            bson.SetElement(timeDataPath + ".UIPriority.C", 1);
            bson.SetElement(timeDataPath + ".UIOrder.C", 20);
            bson.SetElement(timeDataPath + ".Name.C", "");
            bson.SetElement(timeDataPath + ".UnitId.C", "unit_volt");
            bson.SetElement(timeDataPath + ".SpectrumRange.C", 25.0);
            bson.SetElement(timeDataPath + ".ValueRangeMin.C", -25.0);
            bson.SetElement(timeDataPath + ".ValueRangeMax.C", 25.0);
            bson.SetElement(timeDataPath + ".Data.DS", timeDataMeasureSpeedSource);
            bson.SetElement(timeDataPath + ".Data.OA", true);
        }

        #endregion

        #region MIN/MAX Ranges
        /// <summary>
        /// Loads the speed and acceleration display ranges from the BasisInfo block (10, 1), using
        /// paths formatted with the channel number. A missing path leaves that range at its current
        /// value.
        /// </summary>
        protected override void InitMinMaxRanges(AtgContainer configContainer)
        {
            var ms = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);
            var container = configContainer.GetBlock<BasisInfo>(10, 1);

            try
            {
                // Only a non-redundant channel or the first redundant channel reads the ranges; on
                // channel 2 nothing is changed here.
                if (IsNotRedundant || !IsRedundantChannel2)
                {
                    if (container.PathExist(String.Format(MINRANGE_SPEED, ChannelNo)))
                    {
                        MinRangeSpeed = container.GetValue<double>(String.Format(MINRANGE_SPEED, ChannelNo));
                    }
                    if (container.PathExist(String.Format(MAXRANGE_SPEED, ChannelNo)))
                    {
                        MaxRangeSpeed = container.GetValue<double>(String.Format(MAXRANGE_SPEED, ChannelNo));
                    }
                    if (container.PathExist(String.Format(MINRANGE_ACC, ChannelNo)))
                    {
                        MinRangeAcc = container.GetValue<double>(String.Format(MINRANGE_ACC, ChannelNo));
                    }
                    if (container.PathExist(String.Format(MAXRANGE_ACC, ChannelNo)))
                    {
                        MaxRangeAcc = container.GetValue<double>(String.Format(MAXRANGE_ACC, ChannelNo));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces all four ranges with fallbacks, and the error is logged
                // only when ProfileHelper.checkInactive() is false. The speed range becomes 0 up
                // to the block's maximum speed divided by 1000: a block value of 15000 gives 0 to
                // 15. The acceleration range becomes -10000 to 10000.
                if (!ProfileHelper.checkInactive()) Log.Error(ex, ex);

                MinRangeSpeed = 0;
                MaxRangeSpeed = ms.Maximumspeed / 1000;

                MinRangeAcc = -10000;
                MaxRangeAcc = 10000;
            }
        }

        #endregion

        #region READ

        /// <summary>
        /// Reads the always-present fields, checks the data source and then reads the optional
        /// fields, except on redundant channel 2, whose optional values are written from channel 1
        /// and so are not read here.
        /// </summary>
        protected override void ReadMeasureSpeedFromContainer(AtgContainer configContainer)
        {
            var ms = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);

            ChannelOff = !ms.Channelactive;
            Inputmode = ms.Inputmode;
            Measuremode = ms.Measuremode;
            Numberofteeth = ms.Numberofteeth;
            // Reverses the scaling applied on write: 12000 in the block becomes 12.
            Maximumspeed = ms.Maximumspeed / 1000;
            Up_Tr_Thr_Limit = ms.Up_Tr_Thr_Limit;
            Lo_Tr_Thr_Limit = ms.Lo_Tr_Thr_Limit;
            Offstracking = ms.Offstracking;
            Glitchsuppression = ms.Glitchsuppression;
            Symmetry = ms.Symmetry;

            // The properties above are already assigned when this throws, so a failed read leaves
            // them holding the block's values.
            if (ms.Datasource != _feeder.Source)
            {
                throw new ProfileConstandException("MeasureSpeed.Datasource");
            }

            if (!IsRedundantChannel2)
            {
                ReadOptionalMeasureSpeedFromContainer(ms, this);
            }
        }

        /// <summary>
        /// Reads optional values from the measure speed container into the view model.
        /// </summary>
        /// <param name="ms">The measure speed container.</param>
        /// <param name="viewModel">The view model receiving the values.</param>
        private static void ReadOptionalMeasureSpeedFromContainer(MeasureSpeedExt ms, SpeedMeasurementViewModel viewModel)
        {
            // With custom settings on, the block's values are copied into the view model. With
            // them off, nothing is assigned; instead the block is checked to hold exactly the
            // defaults written on save.
            if (viewModel.GetCustomSettings(MEASUREMENT_GROUP))
            {
                viewModel.Inputedge = ms.Inputedge;
                viewModel.Averaging = ms.Averaging;
                viewModel.Gap_Thr_Limit = ms.Gap_Thr_Limit;
                viewModel.Accdampingtime = ms.Accdampingtime;
                viewModel.Standstilltime = ms.Standstilltime;
                viewModel.Transmissionrationumerator = ms.Transmissionrationumerator;
                viewModel.Transmissionratiodenominator = ms.Transmissionratiodenominator;
                viewModel.Prefrotdirection = ms.Prefrotdirection;
                viewModel.Resrotdirection = ms.Resrotdirection;
                viewModel.Pulseoutactiv = ms.Pulseoutactiv;
                // The device stores four pulse-output codes, but the view shows two plus the
                // ActivateAdvancedSynchronization flag. The _WITHOUTSYNC codes come back as
                // N_PER_ROTATION/ONCE_PER_ROTATION with the flag off. Any other stored code
                // leaves both view properties unchanged.
                switch (ms.Pulseoutfunction)
                {
                    case ImpulseOutputSelect.N_PER_ROTATION:
                        viewModel.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = true;
                        break;
                    case ImpulseOutputSelect.ONCE_PER_ROTATION:
                        viewModel.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = true;
                        break;
                    case ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC:
                        viewModel.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = false;
                        break;
                    case ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC:
                        viewModel.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = false;
                        break;
                }

                // Neither an inverted pulse output, as just read from the block, nor once per
                // rotation on more than one tooth can be synchronized.
                if (ms.Pulseoutinvers == WorkmodeSelect.INVERSE || (viewModel.Numberofteeth > 1 && viewModel.Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION))
                {
                    viewModel.ActivateAdvancedSynchronization = false;
                }
                // Assigned only after the synchronization check, which uses the block's value
                // directly and so does not depend on the property's old state.
                viewModel.Pulseoutinvers = ms.Pulseoutinvers;
            }
            else
            {
                // When ProfileHelper.checkInactive() is true the checks are skipped and the
                // default branch leaves the view model unchanged. Otherwise the first field that
                // differs from its written default throws, with that field's name.
                if (!ProfileHelper.checkInactive())
                {
                    if (ms.Inputedge != InputEdgeSelect.POSITIVE_EDGE)
                    {
                        throw new ProfileConstandException("MeasureSpeedExtExt.Inputedge");
                    }

                    if (!ms.Averaging)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Averaging");
                    }

                    // An exact double comparison against a value that depends on IsMPU. For a
                    // magnetic pickup the block must hold exactly 30, and otherwise whatever the
                    // base default returns.
                    if (ms.Gap_Thr_Limit != viewModel.GetDefaultGapThreshold())
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Gap_Thr_Limit");
                    }

                    // Exact equality with the literal 0.1 that the default branch writes, so only
                    // that same double value passes.
                    if (ms.Accdampingtime != 0.1)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Accdampingtime");
                    }

                    if (ms.Standstilltime != 10)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Standstilltime");
                    }

                    if (ms.Transmissionrationumerator != 1)
                    {
                        throw new ProfileConstandException("MeasureSpeedExtExt.Transmissionrationumerator");
                    }

                    if (ms.Transmissionratiodenominator != 1)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Transmissionratiodenominator");
                    }

                    if (ms.Prefrotdirection != WorkmodeSelect.NORMAL)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Prefrotdirection");
                    }

                    if (ms.Resrotdirection != ResetRotationLevelSelect.HIGH)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Resrotdirection");
                    }

                    if (!ms.Pulseoutactiv)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutactiv");
                    }

                    if (ms.Pulseoutfunction != ImpulseOutputSelect.N_PER_ROTATION)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutfunction");
                    }

                    if (ms.Pulseoutinvers != WorkmodeSelect.NORMAL)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutinvers");
                    }
                }
            }
        }

        #endregion

        #region --- Specification for passive sensor (MAGNETIC_PICKUP) ---

        /// <summary>
        /// True only when GetSensorComponent returns a non-null MagneticPickupSensor or a subtype
        /// of it. A null component or any other sensor type gives false. It is evaluated anew on
        /// every access.
        /// </summary>
        public bool IsMPU
        {
            get
            {
                SensorComponent sensorComponent = GetSensorComponent();
                return sensorComponent != null && (sensorComponent as MagneticPickupSensor != null);
            }
        }

        /// <summary>
        /// A magnetic pickup channel is never reported OK in standstill; all other sensors follow
        /// the base rule.
        /// </summary>
        protected override bool CheckChannelOKInStandstill()
        {
            if (IsMPU)
                return false;

            return base.CheckChannelOKInStandstill();
        }

        /// <summary>
        /// For a magnetic pickup both the default gap threshold and its maximum are 30, so the
        /// default always lies within the allowed limit.
        /// </summary>
        protected override double GetDefaultGapThreshold()
        {
            if (IsMPU)
                return 30;
            return base.GetDefaultGapThreshold();
        }

        public override double GetMaxGapThrLimit
        {
            get 
            {
                if (IsMPU)
                    return 30;
                return base.GetMaxGapThrLimit;
            }
        }

        /// <summary>
        /// Magnetic pickup defaults: lower trigger 0.5 and upper trigger 2.5; other sensors use the
        /// base values.
        /// </summary>
        protected override double GetDefaultLowerTriggerThrehold()
        {
            if (IsMPU)
                return 0.5;
            return base.GetDefaultLowerTriggerThrehold();
        }

        protected override double GetDefaultUpperTriggerThrehold()
        {
            if (IsMPU)
                return 2.5;
            return base.GetDefaultUpperTriggerThrehold();
        }

        /// <summary>
        /// The threshold limits are returned as strings; for a magnetic pickup they are -30 and 30,
        /// the same magnitude as its gap limit.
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

        #endregion

        #region Sufficient COK
        /// <summary>
        /// ORs the NOK bits for the sufficient-COK mask. The software error, hardware error,
        /// temperature shutdown and not-operational bits are always set. Each bypass bit is added
        /// only when the feeder marks it both available and enabled. Example: channelNo 2, no
        /// bypass flags and a magnetic pickup give the four base bits plus SIGNAL_AC_IDX2_NOK.
        /// </summary>
        public override uint GetChannelNOkMask(int channelNo)
        {
            var ssc = new SystemStateConst();
            uint returnValue = 0;

            returnValue |= ssc.SW_ERR;
            returnValue |= ssc.HW_ERR;
            returnValue |= ssc.TEMP_SHUTDOWN;
            returnValue |= ssc.STATUS_NOT_OPERATIONAL;
            if (_feeder.BypassAffectsCokViewModel.BypassAffectsCokAvailable && _feeder.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                returnValue |= ssc.BYPASS;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                returnValue |= ssc.BYPASS_CH1;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                returnValue |= ssc.BYPASS_CH2;
            }
            // Only channel numbers 1 and 2 add a signal bit; any other number adds none.
            if (channelNo == 1)
            {
                returnValue |= ssc.SIGNAL_AC_IDX1_NOK;
            }
            if (channelNo == 2)
            {
                returnValue |= ssc.SIGNAL_AC_IDX2_NOK;
            }
            
            // #12005, if hall sensor is used, sensor error is not COK relevant
            if (!isHallSensor() && !IsMPU)
            {
                // Magnetic pickup sensors are excluded from the sensor-error bits as well as hall
                // sensors.
                returnValue |= GetSensErrorMask(channelNo);
            }
            
            return returnValue;
        }
        #endregion
        
        #region Sufficient Delayed-COK
        /// <summary>
        /// Mirrors GetChannelNOkMask bit for bit, except that the signal and sensor-error parts use
        /// their delayed variants, so a change to one mask usually needs the same change in the
        /// other.
        /// </summary>
        public override uint GetChannelDelayedNOkMask(int channelNo)
        {
            var ssc = new SystemStateConst();
            uint returnValue = 0;

            returnValue |= ssc.SW_ERR;
            returnValue |= ssc.HW_ERR;
            returnValue |= ssc.TEMP_SHUTDOWN;
            returnValue |= ssc.STATUS_NOT_OPERATIONAL;
            if (_feeder.BypassAffectsCokViewModel.BypassAffectsCokAvailable && _feeder.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                returnValue |= ssc.BYPASS;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                returnValue |= ssc.BYPASS_CH1;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable && _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                returnValue |= ssc.BYPASS_CH2;
            }
            // As in the non-delayed mask, only channels 1 and 2 get a delayed signal bit.
            if (channelNo == 1)
            {
                returnValue |= ssc.SIGNAL_AC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                returnValue |= ssc.SIGNAL_AC_IDX2_NOK_DELAYED;
            }
            
            // #12005, if hall sensor is used, sensor error is not COK relevant
            if (!isHallSensor() && !IsMPU)
            {
                returnValue |= GetSensErrorDelayedMask(channelNo);
            }
            
            return returnValue;
        }
        #endregion

        #region --- Defaults ---

        /// <summary>
        /// Runs the base defaults first, then sets both ratio terms back to 1, matching their
        /// initial field values and the defaults written when custom settings are off.
        /// </summary>
        protected override void ResetPropertyDefaults()
        {
            base.ResetPropertyDefaults();

            PropertyHelper.ForcePropertyChange(x => Transmissionrationumerator = x, 1);
            PropertyHelper.ForcePropertyChange(x => Transmissionratiodenominator = x, 1);
        }

        #endregion
    }
}
