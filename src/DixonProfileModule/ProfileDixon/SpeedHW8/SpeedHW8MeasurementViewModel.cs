/*
 * Maps one speed channel between this view model and the MeasureSpeedExt block of an AtgContainer,
 * in both directions. Writing copies the core fields, then an optional group that comes either
 * from the user's custom settings or from fixed defaults. On a redundant second channel, the
 * optional group is taken from the first channel's view model, which is passed to the constructor.
 * Reading copies the block back and, when custom settings are off, checks that the block holds
 * exactly those defaults, throwing ProfileConstandException on the first mismatch. Magnetic pickup
 * sensors (IsMPU) get their own threshold defaults and limits and leave out sensor error bits from
 * the channel NOK masks.
 */
using System;
using System.Linq.Expressions;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Speed;
using DravaRia.AtgCommunication;
using System.ComponentModel;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.ComponentsDatabase;
using WendyBaseInterface.WendyProfile;
using BsonParser;

namespace DixonProfileModule.ProfileDixon.SpeedHW8
{
    /// <summary>
    /// Speed view model that adds a transmission ratio numerator/denominator pair, pulse-output
    /// synchronization encoding and magnetic-pickup specific defaults on top of
    /// AbstractSpeedMeasurementViewModelWithBypassCok.
    /// </summary>
    [I18N("TorvoZo")]
    public class SpeedHW8MeasurementViewModel : AbstractSpeedMeasurementViewModelWithBypassCok
    {

        public const int HW_REVISION_FOR_COK_WITH_MPU = 8;

        /// <summary>
        /// View model of the first channel, set only by the constructor and null by default.
        /// WriteMeasureSpeedToContainer uses it whenever IsRedundantChannel2 is true, so a second
        /// redundant channel must be created with it or that write dereferences null.
        /// </summary>
        private readonly SpeedHW8MeasurementViewModel _measurement1Vm;

        private ChangeDetector<SpeedHW8MeasurementViewModel> _changeDetector;

        /// <summary>
        /// Both ratio parts start at 1, the lower bound of their RangeValidator, the value the
        /// default branch writes and the value ResetPropertyDefaults restores.
        /// </summary>
        private uint _transmissionrationumerator = 1;
        private uint _transmissionratiodenominator = 1;

        public SpeedHW8MeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInputExt feeder, SpeedHW8MeasurementViewModel measurement1Vm = null)
            : base(channelNo, parent, feeder)
        {
            RegisterSelectedSensorChanged();
            _measurement1Vm = measurement1Vm;
        }

        protected override void InitChangeDetector()
        {
            // The detector is given this instance so that the property expressions registered
            // below are evaluated against it.
            _changeDetector = new ChangeDetector<SpeedHW8MeasurementViewModel>(this);
            // The detector reports its result through this callback, which copies it into
            // HasChanges.
            _changeDetector.SetHasChanges = (x) => HasChanges = x;

            // Every property that the write and read methods map to the block is registered here,
            // plus the range and test value properties; a new mapped property must be added to
            // this list for its edits to affect HasChanges.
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
            // Called only after all Add calls, so that the whole registered list is captured.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Makes the current values the new baseline. It needs InitChangeDetector to have run
        /// first, because _changeDetector is only created there.
        /// </summary>
        public override void ResetChangeDetector()
        {
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// A non-redundant channel gets back exactly the mask it passed in. A redundant channel
        /// additionally gets the BYPASS bit ORed in, so the result is BYPASS | BypassChXBDS.
        /// </summary>
        protected override uint GetBypassMask(uint BypassChXBDS, PelraVia.GeneratedCode.SystemStateConst ssc)
        {
            if (!IsRedundant)
            {
                return BypassChXBDS;
            }
            return ssc.BYPASS | BypassChXBDS;
        }

        protected override void WriteMeasureSpeedToContainer(AtgContainer configContainer)
        {
            var speed = configContainer.GetBlock<PelraVia.GeneratedCode.MeasureSpeedExt>(_ba_MeasureSpeed);
            // The block stores an active flag, so it is the inverse of ChannelOff;
            // ReadMeasureSpeedFromContainer inverts it back.
            speed.Channelactive = (!ChannelOff);
            speed.Inputmode = Inputmode;
            speed.Measuremode = Measuremode;
            speed.Numberofteeth = Numberofteeth;
            // The block holds the maximum speed scaled by 1000, and ReadMeasureSpeedFromContainer
            // divides by 1000 again. For example, 6 in the view model is written as 6000 and read
            // back as 6.
            speed.Maximumspeed = Maximumspeed * 1000;
            speed.Up_Tr_Thr_Limit = Up_Tr_Thr_Limit;
            speed.Lo_Tr_Thr_Limit = Lo_Tr_Thr_Limit;
            // Offstracking is stored as true only in STATIC mode; in any other input mode false is
            // written, whatever the view model holds.
            speed.Offstracking = Inputmode == PelraVia.GeneratedCode.InputModeSelect.STATIC && Offstracking;
            speed.Glitchsuppression = Glitchsuppression;
            // The data source always comes from the feeder, which must be an ISensorInput for this
            // cast to succeed. ReadMeasureSpeedFromContainer rejects a block whose source differs
            // from it.
            speed.Datasource = ((ISensorInput)_feeder).Source;
            speed.Symmetry = Symmetry;
            // On the second channel of a redundant pair, the optional group and the
            // GetCustomSettings decision both come from the first channel's view model. As a
            // result, both channel blocks carry the first channel's optional settings.
            if (!IsRedundantChannel2)
            {
                WriteOptionalMeasureSpeedToContainer(speed, this);
            }
            else
            {
                WriteOptionalMeasureSpeedToContainer(speed, _measurement1Vm);
            }
        }

        /// <summary>
        /// Static, and takes the view model as an argument, so the same code can write either this
        /// channel's own settings or those of the first channel.
        /// </summary>
        private static void WriteOptionalMeasureSpeedToContainer(PelraVia.GeneratedCode.MeasureSpeedExt ms,
            SpeedHW8MeasurementViewModel viewModel)
        {
            // Custom settings on copies the user's values. Custom settings off writes the fixed
            // defaults in the else branch.
            if (viewModel.GetCustomSettings(MEASUREMENT_GROUP))
            {
                ms.Inputedge = viewModel.Inputedge;
                ms.Averaging = viewModel.Averaging;
                ms.Gap_Thr_Limit = viewModel.Gap_Thr_Limit;
                ms.Accdampingtime = viewModel.Accdampingtime;
                ms.Standstilltime = viewModel.Standstilltime;
                // The single-value ratio is always written as 0. The ratio is carried only by the
                // numerator/denominator pair; for example, 3 and 2 give a ratio of 3/2.
                ms.Transmissionratio = 0;
                ms.Transmissionrationumerator = viewModel.Transmissionrationumerator;
                ms.Transmissionratiodenominator
                    = viewModel.Transmissionratiodenominator;
                ms.Prefrotdirection = viewModel.Prefrotdirection;
                ms.Resrotdirection = viewModel.Resrotdirection;
                ms.Pulseoutactiv = viewModel.Pulseoutactiv;
                // Advanced synchronization decides how the pulse function is encoded: with it on,
                // N_PER_ROTATION/ONCE_PER_ROTATION are written as they are; with it off they become their
                // _WITHOUTSYNC codes. Any other Pulseoutfunction value is not written here, so the block
                // keeps what it held before.
                if (viewModel.ActivateAdvancedSynchronization)
                {
                    switch (viewModel.Pulseoutfunction)
                    {
                        case PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION:
                            ms.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION;
                            break;
                        case PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION:
                            ms.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION;
                            break;

                    }
                } else {
                    switch (viewModel.Pulseoutfunction)
                    {
                        case PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION:
                            ms.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC;
                            break;
                        case PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION:
                            ms.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC;
                            break;
                    }
                }
                // Peakvalueactiv is taken from the view model in both branches, and it is not
                // among the values checked on read.
                ms.Peakvalueactiv = viewModel.Peakvalueactiv;
                ms.Pulseoutinvers = viewModel.Pulseoutinvers;
            }
            else
            {
                // These literals must stay identical to the ones
                // ReadOptionalMeasureSpeedFromContainer compares against when custom settings are
                // off. Changing one side alone makes every profile written with defaults fail to
                // load.
                ms.Inputedge = PelraVia.GeneratedCode.InputEdgeSelect.POSITIVE_EDGE;//0
                ms.Averaging = true;
                // Depends on the sensor type: 30 for a magnetic pickup, the base default
                // otherwise.
                ms.Gap_Thr_Limit = viewModel.GetDefaultGapThreshold();
                ms.Accdampingtime = 0.1;
                ms.Standstilltime = 10;
                ms.Transmissionratio = 0;
                ms.Transmissionrationumerator = 1;
                ms.Transmissionratiodenominator = 1;
                ms.Prefrotdirection = PelraVia.GeneratedCode.WorkmodeSelect.NORMAL;
                ms.Resrotdirection = PelraVia.GeneratedCode.ResetRotationLevelSelect.HIGH;
                ms.Pulseoutactiv = true;
                ms.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION;
                ms.Peakvalueactiv = viewModel.Peakvalueactiv;
                ms.Pulseoutinvers = PelraVia.GeneratedCode.WorkmodeSelect.NORMAL;
            }
        }

        /// <summary>
        /// Describes an FFT widget under timeDataPath; each key ends in ".C" and is written with
        /// SetElement. Its data source is a time-data block addressed by this channel's number.
        /// Both the spectrum range and the value range are symmetric around zero, at ±25 volts.
        /// </summary>
        protected override void AddTimeDataWidgets(BsonDocument bson, string timeDataPath)
        {
            var blockDataSource = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress((byte)71, ChannelNo, (short)0), (ushort)2068);
            bson.SetElement(timeDataPath + ".UIType.Name.C", "FFT");
            bson.SetElement(timeDataPath + ".UIType.Version.C", 1);
            bson.SetElement(timeDataPath + ".UIPriority.C", 1);
            bson.SetElement(timeDataPath + ".UIOrder.C", 20);
            bson.SetElement(timeDataPath + ".Name.C", "");
            bson.SetElement(timeDataPath + ".UnitId.C", "unit_volt");
            bson.SetElement(timeDataPath + ".SpectrumRange.C", 25D);
            bson.SetElement(timeDataPath + ".ValueRangeMin.C", -25D);
            bson.SetElement(timeDataPath + ".ValueRangeMax.C", 25D);
            bson.SetElement(timeDataPath + ".Data.DS", blockDataSource);
            bson.SetElement(timeDataPath + ".Data.OA", true);
        }

        /// <summary>
        /// Loads the four display ranges from the BasisInfo block at (10, 1). Each value is set
        /// only if its channel-specific path exists; otherwise the current value is kept.
        /// </summary>
        protected override void InitMinMaxRanges(AtgContainer configContainer)
        {
            var speed = configContainer.GetBlock<PelraVia.GeneratedCode.MeasureSpeedExt>(_ba_MeasureSpeed);
            var repository = configContainer.GetBlock<BasisInfo>((byte)10,
                (byte)1);
            try
            {
                // Only a non-redundant channel or the first redundant channel loads ranges; the
                // second redundant channel leaves its ranges as they are.
                if (IsNotRedundant || !IsRedundantChannel2)
                {
                    // MINRANGE_SPEED and the other constants are format templates, and the channel
                    // number is filled in to build a per-channel path.
                    if (repository.PathExist(string.Format(MINRANGE_SPEED, ChannelNo)))
                    {
                        MinRangeSpeed = repository.GetValue<double>(string.Format(MINRANGE_SPEED, ChannelNo));
                    }
                    if (repository.PathExist(string.Format(MAXRANGE_SPEED, ChannelNo)))
                    {
                        MaxRangeSpeed = repository.GetValue<double>(string.Format(MAXRANGE_SPEED, ChannelNo));
                    }
                    if (repository.PathExist(string.Format(MINRANGE_ACC, ChannelNo)))
                    {
                        MinRangeAcc = repository.GetValue<double>(string.Format(MINRANGE_ACC, ChannelNo));
                    }
                    if (repository.PathExist(string.Format(MAXRANGE_ACC, ChannelNo)))
                    {
                        MaxRangeAcc = repository.GetValue<double>(string.Format(MAXRANGE_ACC, ChannelNo));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged only when checkInactive returns false.
                if (!WendyProfileModule.ProfileHelper.checkInactive())
                {
                    Log.Error(ex, ex);
                }
                MinRangeSpeed = 0;
                MaxRangeSpeed = speed.Maximumspeed / 1000;
                MinRangeAcc = -10000;
                MaxRangeAcc = 10000;
            }
        }

        protected override void ReadMeasureSpeedFromContainer(AtgContainer configContainer)
        {
            PelraVia.GeneratedCode.MeasureSpeedExt ms = configContainer.GetBlock<PelraVia.GeneratedCode.MeasureSpeedExt>(_ba_MeasureSpeed);
            // Core fields are assigned before the data source check below, so a mismatch leaves
            // the view model partly updated when the exception is thrown.
            ChannelOff = !ms.Channelactive;
            Inputmode = ms.Inputmode;
            Measuremode = ms.Measuremode;
            Numberofteeth = ms.Numberofteeth;
            // Reverses the ×1000 scaling applied in WriteMeasureSpeedToContainer.
            Maximumspeed = ms.Maximumspeed / 1000; //[U/min] //[U/1000min]
            Up_Tr_Thr_Limit = ms.Up_Tr_Thr_Limit;
            Lo_Tr_Thr_Limit = ms.Lo_Tr_Thr_Limit;
            Offstracking = ms.Offstracking;
            Glitchsuppression = ms.Glitchsuppression;
            Symmetry = ms.Symmetry;
            // A block whose data source differs from the feeder's cannot be loaded into this
            // channel. The exception names the field that did not match.
            if (ms.Datasource != ((ISensorInput)_feeder).Source)
            {
                throw new ProfileConstandException("MeasureSpeed.Datasource");
            }
            // The second redundant channel reads no optional fields; its optional group is owned
            // by the first channel's view model, which is also the source on write.
            if (!IsRedundantChannel2)
            {
                ReadOptionalMeasureSpeedFromContainer(ms, this);
            }
        }

        /// <summary>
        /// Mirrors WriteOptionalMeasureSpeedToContainer: with custom settings on it copies values
        /// into the view model; with them off it only checks the block against the written
        /// defaults.
        /// </summary>
        private static void ReadOptionalMeasureSpeedFromContainer(PelraVia.GeneratedCode.MeasureSpeedExt ms,
            SpeedHW8MeasurementViewModel viewModel)
        {
            if (viewModel.GetCustomSettings(MEASUREMENT_GROUP))
            {
                viewModel.Inputedge = ms.Inputedge;
                viewModel.Averaging = ms.Averaging;
                viewModel.Gap_Thr_Limit = ms.Gap_Thr_Limit;
                viewModel.Accdampingtime = ms.Accdampingtime;
                viewModel.Standstilltime = ms.Standstilltime;
                // No range check here; whatever the block holds is stored, bypassing the
                // RangeValidator on the properties.
                viewModel.Transmissionrationumerator = ms.Transmissionrationumerator;
                viewModel.Transmissionratiodenominator
                    = ms.Transmissionratiodenominator;
                viewModel.Prefrotdirection = ms.Prefrotdirection;
                viewModel.Resrotdirection = ms.Resrotdirection;
                viewModel.Pulseoutactiv = ms.Pulseoutactiv;
                // Pulse output mapping on read is the inverse of the write:
                // N_PER_ROTATION/ONCE_PER_ROTATION mean advanced synchronization was on, while the _WITHOUTSYNC codes map
                // back to them with it off. Any other stored
                // value leaves Pulseoutfunction and ActivateAdvancedSynchronization unchanged.
                switch (ms.Pulseoutfunction)
                {
                    case PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION:
                        viewModel.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = true;
                        break;
                    case PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION:
                        viewModel.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = true;
                        break;
                    case PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC:
                        viewModel.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = false;
                        break;
                    case PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC:
                        viewModel.Pulseoutfunction = PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION;
                        viewModel.ActivateAdvancedSynchronization = false;
                        break;
                }
                // Neither an inverted pulse output, as just read from the block, nor once per
                // rotation on more than one tooth can be synchronized.
                if (ms.Pulseoutinvers == PelraVia.GeneratedCode.WorkmodeSelect.INVERSE || (viewModel.Numberofteeth > 1 && viewModel.Pulseoutfunction == PelraVia.GeneratedCode.ImpulseOutputSelect.ONCE_PER_ROTATION))
                {
                    viewModel.ActivateAdvancedSynchronization = false;
                }
                // Assigned after the check above, which reads the block value directly, so the
                // check does not depend on the order of these two lines.
                viewModel.Pulseoutinvers = ms.Pulseoutinvers;
            }
            else if (!WendyProfileModule.ProfileHelper.checkInactive())
            {
                if (ms.Inputedge != PelraVia.GeneratedCode.InputEdgeSelect.POSITIVE_EDGE)
                {
                    throw new ProfileConstandException("MeasureSpeedExtExt.Inputedge");
                }
                if (ms.Averaging != true)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Averaging");
                }
                // The expected value follows the current sensor type. A block written with one
                // sensor's gap default therefore fails this check after switching to a sensor with
                // a different default.
                if (ms.Gap_Thr_Limit != viewModel.GetDefaultGapThreshold())
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Gap_Thr_Limit");
                }
                if (ms.Accdampingtime != 0.1)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Accdampingtime");
                }
                if (ms.Standstilltime != 10)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Standstilltime");
                }

                // Compared against 1.0, the same value the default branch writes for both ratio
                // parts.
                if (ms.Transmissionrationumerator != 1.0)
                {
                    throw new ProfileConstandException("MeasureSpeedExtExt.Transmissionrationumerator");
                }
                if (ms.Transmissionratiodenominator != 1.0)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Transmissionratiodenominator");
                }
                if (ms.Prefrotdirection != PelraVia.GeneratedCode.WorkmodeSelect.NORMAL)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Prefrotdirection");
                }
                if (ms.Resrotdirection != PelraVia.GeneratedCode.ResetRotationLevelSelect.HIGH)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Resrotdirection");
                }
                if (ms.Pulseoutactiv != true)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutactiv");
                }
                // Only N_PER_ROTATION is accepted here, matching the default write. A _WITHOUTSYNC
                // code in the block fails this check even though the custom read accepts it.
                if (ms.Pulseoutfunction != PelraVia.GeneratedCode.ImpulseOutputSelect.N_PER_ROTATION)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutfunction");
                }
                if (ms.Pulseoutinvers != PelraVia.GeneratedCode.WorkmodeSelect.NORMAL)
                {
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutinvers");
                }
            }
        }

        /// <summary>
        /// True only when the selected sensor component is a MagneticPickupSensor; a null component
        /// gives false.
        /// </summary>
        public bool IsMPU => GetSensorComponent() is CommonDeviceInterface.ComponentsDatabase.MagneticPickupSensor;

        protected override bool CheckChannelOKInStandstill()
        {
            // For a magnetic pickup, the channel counts as OK in standstill without asking the
            // base class.
            if (IsMPU)
            {
                return true;
            }
            return base.CheckChannelOKInStandstill();
        }

        /// <summary>
        /// Each of the MPU overrides below returns a fixed value for a magnetic pickup and defers
        /// to the base class for any other sensor.
        /// </summary>
        protected override double GetDefaultGapThreshold()
        {
            // 30 is also the MPU's maximum from GetMaxGapThrLimit, so the default sits at the top
            // of the allowed range.
            if (IsMPU)
            {
                return 30;
            }
            return base.GetDefaultGapThreshold();
        }

        public override double GetMaxGapThrLimit
        {
            get
            {
                if (IsMPU)
                {
                    return 30;
                }
                return base.GetMaxGapThrLimit;
            }
        }

        protected override double GetDefaultLowerTriggerThrehold()
        {
            // For a magnetic pickup, the default trigger window is 0.5 (lower) to 2.5 (upper).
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
        /// Limits are returned as strings; for a magnetic pickup they are -30 here and 30 in
        /// MaxThrLimit.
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
        /// Builds the NOK mask by ORing bits. SW_ERR, HW_ERR, TEMP_SHUTDOWN and
        /// STATUS_NOT_OPERATIONAL are always set. Each bypass bit is added only when it is both
        /// available and enabled in the feeder's BypassAffectsCokViewModel. A channel number of 1
        /// or 2 adds that channel's signal bit, and any other number adds none.
        /// </summary>
        public override uint GetChannelNOkMask(int channelNo)
        {
            // A fresh constants object is created on each call and used only to read the bit
            // values.
            PelraVia.GeneratedCode.SystemStateConst stateConst = new PelraVia.GeneratedCode.SystemStateConst();
            uint mask = 0;
            mask |= stateConst.SW_ERR;
            mask |= stateConst.HW_ERR;
            mask |= stateConst.TEMP_SHUTDOWN;
            mask |= stateConst.STATUS_NOT_OPERATIONAL;
            if (_feeder.BypassAffectsCokViewModel.BypassAffectsCokAvailable &&
                _feeder.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                mask |= stateConst.BYPASS;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable &&
                _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                mask |= stateConst.BYPASS_CH1;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable &&
                _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                mask |= stateConst.BYPASS_CH2;
            }
            if (channelNo == 1)
            {
                mask |= stateConst.SIGNAL_AC_IDX1_NOK;
            }
            if (channelNo == 2)
            {
                mask |= stateConst.SIGNAL_AC_IDX2_NOK;
            }
            // Hall sensors and magnetic pickups contribute no sensor error bits.
            if (!isHallSensor() && (!IsMPU))
            {
                mask |= GetSensErrorMask(channelNo);
            }
            return mask;
        }

        /// <summary>
        /// Same structure as GetChannelNOkMask, but with the delayed signal bits and the delayed
        /// sensor error mask. Both methods must be changed together to stay consistent.
        /// </summary>
        public override uint GetChannelDelayedNOkMask(int channelNo)
        {
            PelraVia.GeneratedCode.SystemStateConst stateConst = new PelraVia.GeneratedCode.SystemStateConst();
            uint mask = 0;
            mask |= stateConst.SW_ERR;
            mask |= stateConst.HW_ERR;
            mask |= stateConst.TEMP_SHUTDOWN;
            mask |= stateConst.STATUS_NOT_OPERATIONAL;
            if (_feeder.BypassAffectsCokViewModel.BypassAffectsCokAvailable &&
                _feeder.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                mask |= stateConst.BYPASS;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCokAvailable &&
                _feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                mask |= stateConst.BYPASS_CH1;
            }
            if (_feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCokAvailable &&
                _feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                mask |= stateConst.BYPASS_CH2;
            }
            if (channelNo == 1)
            {
                mask |= stateConst.SIGNAL_AC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= stateConst.SIGNAL_AC_IDX2_NOK_DELAYED;
            }
            if (!isHallSensor() && (!IsMPU))
            {
                mask |= GetSensErrorDelayedMask(channelNo);
            }
            return mask;
        }

        protected override void ResetPropertyDefaults()
        {
            // The base defaults are applied first, so the two ratio parts set below always end up
            // at 1 regardless of what the base sets.
            base.ResetPropertyDefaults();

            // The value is passed as a ushort and stored in the uint property.
            PropertyHelper.ForcePropertyChange(x => Transmissionrationumerator = x, (ushort)1);
            PropertyHelper.ForcePropertyChange(x => Transmissionratiodenominator = x, (ushort)1);
        }

        /// <summary>
        /// Numerator of the transmission ratio. It is limited to 1..65536 by its RangeValidator and
        /// shown only when CustomSettingsActive is false.
        /// </summary>
        [Order(160)]
        [Group("Measurement_O")]
        [DisplayName("lblTransmissionrationumerator")]
        [Description("ttTransmissionrationumerator")]
        [RangeValidator(Min = "1", Max = "65536")]
        [Active("!CustomSettingsActive")]
        public uint Transmissionrationumerator
        {
            get
            {
                return _transmissionrationumerator;
            }
            set
            {
                // The setter does no validation and raises PropertyChanged even when the value is
                // unchanged.
                _transmissionrationumerator = value;
                RaisePropertyChanged(nameof(Transmissionrationumerator));
            }
        }

        /// <summary>
        /// Denominator of the transmission ratio, with the same range and visibility as the
        /// numerator. The range keeps a user from entering 0.
        /// </summary>
        [Order(160)]
        [Group("Measurement_O")]
        [DisplayName("lblTransmissionratiodenominator")]
        [Description("ttTransmissionratiodenominator")]
        [RangeValidator(Min = "1", Max = "65536")]
        [Active("!CustomSettingsActive")]
        public uint Transmissionratiodenominator
        {
            get
            {
                return _transmissionratiodenominator;
            }
            set
            {
                _transmissionratiodenominator = value;
                RaisePropertyChanged(nameof(Transmissionratiodenominator));
            }
        }

        /// <summary>
        /// Always false for this model, which writes Transmissionratio as 0 and uses the
        /// numerator/denominator pair instead.
        /// </summary>
        protected override bool TransmissionRatioVisible => false;

    }
}
