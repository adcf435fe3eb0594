/*
 * Maps one speed-measurement channel's settings between view-model properties and the MeasureSpeed
 * block of a configuration container, in both directions. WriteMeasureSpeedToContainer copies
 * properties into the block, ReadMeasureSpeedFromContainer copies them back, and InitMinMaxRanges
 * takes display ranges from a board information block. When custom settings for the measurement
 * group are off, the write path stores fixed defaults, and the read path requires the block to
 * hold exactly those defaults. InitChangeDetector registers the tracked properties and records
 * their values as a baseline, and ResetChangeDetector records a new baseline, so it relies on
 * InitChangeDetector having run first.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using System.Linq.Expressions;
using System.Windows;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace CommonProfileModule.Profile.Speed
{
    public class WendySpeedMeasurementViewModel : AbstractSpeedMeasurementViewModelWithBypassCok
    {
        /// <summary>
        /// Assigned only in InitChangeDetector, and ResetChangeDetector dereferences it, so it
        /// stays null until InitChangeDetector has run.
        /// </summary>
        private ChangeDetector<WendySpeedMeasurementViewModel> _changeDetector;


        /// <summary>
        /// All setup is passed to the base class; the read and write paths below both read
        /// _feeder.Source.
        /// </summary>
        public WendySpeedMeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInput feeder = null) : base(channelNo, parent, feeder)
        {
        }

        /// <summary>
        /// Fills the block at _ba_MeasureSpeed. The first group of fields is always taken from
        /// properties, while the second group comes from properties only when
        /// GetCustomSettings(MEASUREMENT_GROUP) is true and is otherwise set to fixed defaults.
        /// </summary>
        protected override void WriteMeasureSpeedToContainer(AtgContainer configContainer)
        {
            MeasureSpeed _block = configContainer.GetBlock<MeasureSpeed>(_ba_MeasureSpeed);
            _block.Channelactive = !ChannelOff;
            _block.Inputmode = Inputmode;
            _block.Measuremode = Measuremode;
            _block.Numberofteeth = Numberofteeth;
            // The block holds this value in millihertz, so the property is scaled by 1000, e.g.
            // 500 becomes 500000; ReadMeasureSpeedFromContainer divides by 1000.
            _block.Maximumspeed = Maximumspeed * 1000 /*mHz*/;
            _block.Up_Tr_Thr_Limit = Up_Tr_Thr_Limit;
            _block.Lo_Tr_Thr_Limit = Lo_Tr_Thr_Limit;
            // Offs tracking can only be written as true in STATIC input mode; in any other mode
            // false is stored whatever the property holds.
            _block.Offstracking = Inputmode == InputModeSelect.STATIC && Offstracking;
            _block.Glitchsuppression = Glitchsuppression;
            // The data source comes from the feeder, not from a property, and the read path throws
            // when a block's Datasource differs from it.
            _block.Datasource = _feeder.Source;
            _block.Symmetry = Symmetry;

            if (GetCustomSettings(MEASUREMENT_GROUP))
            {
                _block.Inputedge = Inputedge;
                _block.Averaging = Averaging;
                _block.Gap_Thr_Limit = Gap_Thr_Limit;
                _block.Accdampingtime = Accdampingtime;
                _block.Standstilltime = Standstilltime;
                _block.Transmissionratio = Transmissionratio;
                _block.Prefrotdirection = Prefrotdirection;
                _block.Resrotdirection = Resrotdirection;
                _block.Pulseoutactiv = Pulseoutactiv;
                // The view model holds only two pulse functions plus a synchronization flag, and
                // these fold into four block values: the plain value with synchronization on, the
                // _WITHOUTSYNC variant with it off. A Pulseoutfunction matching neither case
                // leaves the block's existing value as it was.
                if (ActivateAdvancedSynchronization)
                {
                    switch (Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION:
                            _block.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                            break;

                        case ImpulseOutputSelect.ONCE_PER_ROTATION:
                            _block.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                            break;
                    }
                }
                else
                {
                    switch (Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION:
                            _block.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC;
                            break;

                        case ImpulseOutputSelect.ONCE_PER_ROTATION:
                            _block.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC;
                            break;
                    }
                }
                _block.Peakvalueactiv = Peakvalueactiv;
                _block.Pulseoutinvers = Pulseoutinvers;
            }
            else
            {
                _block.Inputedge = InputEdgeSelect.POSITIVE_EDGE;
                _block.Averaging = true;
                // The gap threshold default depends on the sensor: 25 for a Hall sensor, -1.8
                // otherwise; the read path compares against the same expression.
                _block.Gap_Thr_Limit = isHallSensor() ? 25 : -1.8; //Default
                _block.Accdampingtime = 0.1;
                _block.Standstilltime = 10;
                _block.Transmissionratio = 1;
                _block.Prefrotdirection = WorkmodeSelect.NORMAL;
                _block.Resrotdirection = ResetRotationLevelSelect.HIGH;
                _block.Pulseoutactiv = true;
                _block.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                // Peakvalueactiv is copied from the property in both branches, so it is not one of
                // the fixed defaults and the read path does not check it.
                _block.Peakvalueactiv = Peakvalueactiv;
                _block.Pulseoutinvers = WorkmodeSelect.NORMAL;
            }
        }
        /// <summary>
        /// Empty override, so this channel adds no time-data widgets.
        /// </summary>
        protected override void AddTimeDataWidgets(BsonDocument bson, string timeDataPath)
        {
            // nothing to do
        }
        /// <summary>
        /// Reads each range from block (10, 1) with a path template formatted with ChannelNo; a
        /// path that is absent leaves that range at its current value.
        /// </summary>
        protected override void InitMinMaxRanges(AtgContainer configContainer)
        {
            MeasureSpeed _block = configContainer.GetBlock<MeasureSpeed>(_ba_MeasureSpeed);
            BasisInfo board = configContainer.GetBlock<BasisInfo>(10, 1);
            try
            {
                // Only a non-redundant channel or the first channel of a redundant pair takes
                // ranges from the board; the second channel keeps its current values.
                if (IsNotRedundant || !IsRedundantChannel2)
                {
                    if (board.PathExist(string.Format(MINRANGE_SPEED, ChannelNo)))
                    {
                        MinRangeSpeed = board.GetValue<double>(string.Format(MINRANGE_SPEED, ChannelNo));
                    }
                    if (board.PathExist(string.Format(MAXRANGE_SPEED, ChannelNo)))
                    {
                        MaxRangeSpeed = board.GetValue<double>(string.Format(MAXRANGE_SPEED, ChannelNo));
                    }
                    if (board.PathExist(string.Format(MINRANGE_ACC, ChannelNo)))
                    {
                        MinRangeAcc = board.GetValue<double>(string.Format(MINRANGE_ACC, ChannelNo));
                    }
                    if (board.PathExist(string.Format(MAXRANGE_ACC, ChannelNo)))
                    {
                        MaxRangeAcc = board.GetValue<double>(string.Format(MAXRANGE_ACC, ChannelNo));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading ranges falls back to fixed values, overwriting
                // ranges already read earlier in the try block; only the logging depends on
                // checkInactive.
                if (!ProfileHelper.checkInactive())
                {
                    Log.Error(ex, ex);
                }
                MinRangeSpeed = 0;
                // The block's maximum speed is in millihertz, so 500000 gives a speed range up to
                // 500.
                MaxRangeSpeed = _block.Maximumspeed / 1000;
                MinRangeAcc = -10000;
                MaxRangeAcc = 10000;
            }
        }
        /// <summary>
        /// Copies the block into properties; it throws ProfileConstandException naming the field on
        /// a mismatch, after the properties above have already been assigned.
        /// </summary>
        protected override void ReadMeasureSpeedFromContainer(AtgContainer configContainer)
        {
            MeasureSpeed _block = configContainer.GetBlock<MeasureSpeed>(_ba_MeasureSpeed);
            ChannelOff = !_block.Channelactive;
            Inputmode = _block.Inputmode;
            Measuremode = _block.Measuremode;
            Numberofteeth = _block.Numberofteeth;
            // Inverse of the write scaling, e.g. 500000 in the block reads back as 500.
            Maximumspeed = _block.Maximumspeed / 1000/*mHz*/;
            Up_Tr_Thr_Limit = _block.Up_Tr_Thr_Limit;
            Lo_Tr_Thr_Limit = _block.Lo_Tr_Thr_Limit;
            Offstracking = _block.Offstracking;
            Glitchsuppression = _block.Glitchsuppression;
            Symmetry = _block.Symmetry;

            // Datasource is not editable here, so a block written for another feeder source is
            // rejected rather than loaded.
            if (_block.Datasource != _feeder.Source)
            {
                throw new ProfileConstandException("MeasureSpeed.Datasource");
            }

            if (GetCustomSettings(MEASUREMENT_GROUP))
            {
                Inputedge = _block.Inputedge;
                Averaging = _block.Averaging;
                Gap_Thr_Limit = _block.Gap_Thr_Limit;
                Accdampingtime = _block.Accdampingtime;
                Standstilltime = _block.Standstilltime;
                Transmissionratio = _block.Transmissionratio;
                Prefrotdirection = _block.Prefrotdirection;
                Resrotdirection = _block.Resrotdirection;
                Pulseoutactiv = _block.Pulseoutactiv;
                // Unfolds the four block values into a function plus a flag, e.g.
                // N_PER_ROTATION_WITHOUTSYNC gives N_PER_ROTATION with synchronization off. Any
                // other value leaves both properties unchanged.
                switch (_block.Pulseoutfunction)
                {
                    case ImpulseOutputSelect.N_PER_ROTATION:
                        Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                        ActivateAdvancedSynchronization = true;
                        break;
                    case ImpulseOutputSelect.ONCE_PER_ROTATION:
                        Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                        ActivateAdvancedSynchronization = true;
                        break;
                    case ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC:
                        Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                        ActivateAdvancedSynchronization = false;
                        break;
                    case ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC:
                        Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION;
                        ActivateAdvancedSynchronization = false;
                        break;
                }
                // Synchronization is forced off for an inverted output, or for ONCE_PER_ROTATION
                // with more than one tooth, even when the block held a synchronized value. For
                // example ONCE_PER_ROTATION with 60 teeth reads back with the flag false, and the
                // next write stores ONCE_PER_ROTATION_WITHOUTSYNC.
                if (_block.Pulseoutinvers == WorkmodeSelect.INVERSE || (Numberofteeth > 1 && Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION))
                {
                    ActivateAdvancedSynchronization = false;
                }
                Pulseoutinvers = _block.Pulseoutinvers;
            }
            else
            {
                // Without custom settings the block must equal, field by field, the defaults
                // WriteMeasureSpeedToContainer stores, and the first mismatch throws with that
                // field's name. When checkInactive returns true nothing is checked, and these
                // properties are not read from the block.
                if (!ProfileHelper.checkInactive())
                {
                    if (_block.Inputedge != InputEdgeSelect.POSITIVE_EDGE)
                    {
                        throw new ProfileConstandException("MeasureSpeedExtExt.Inputedge");
                    }

                    if (_block.Averaging != true)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Averaging");
                    }

                    // Exact double comparison against the same literals the write path stores, so
                    // a block written by this class passes.
                    if (_block.Gap_Thr_Limit != (isHallSensor() ? 25 : -1.8))
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Gap_Thr_Limit");
                    }

                    if (_block.Accdampingtime != 0.1)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Accdampingtime");
                    }

                    if (_block.Standstilltime != 10)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Standstilltime");
                    }

                    if (_block.Transmissionratio != 1)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Transmissionratio");
                    }

                    if (_block.Prefrotdirection != WorkmodeSelect.NORMAL)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Prefrotdirection");
                    }

                    if (_block.Resrotdirection != ResetRotationLevelSelect.HIGH)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Resrotdirection");
                    }

                    if (_block.Pulseoutactiv != true)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutactiv");
                    }

                    if (_block.Pulseoutfunction != ImpulseOutputSelect.N_PER_ROTATION)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutfunction");
                    }

                    if (_block.Pulseoutinvers != WorkmodeSelect.NORMAL)
                    {
                        throw new ProfileConstandException("MeasureSpeedExt.Pulseoutinvers");
                    }
                }
            }

        }

        /// <summary>
        /// Builds a detector over this instance that forwards its result to HasChanges; each Add
        /// registers one property to compare against the baseline.
        /// </summary>
        protected override void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<WendySpeedMeasurementViewModel>(this);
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
            // Transmissionratio is tracked only if it is visible when this runs; a later change in
            // visibility does not add or remove it.
            if (TransmissionRatioVisible)
            {
                _changeDetector.Add(x => x.Transmissionratio);
            }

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
            // Must follow every Add so that all registered properties get a baseline value.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Takes the current values as the new baseline so HasChanges reflects only edits made
        /// afterwards; it needs InitChangeDetector to have created the detector.
        /// </summary>
        public override void ResetChangeDetector()
        {
            _changeDetector.SetOriginals();
        }
    }
}
