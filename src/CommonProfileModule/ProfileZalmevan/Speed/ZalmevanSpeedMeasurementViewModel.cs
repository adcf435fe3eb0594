/*
 * Keeps one speed measurement channel's bindable settings in step with a MeasureSpeedExt block in
 * a configuration container, in both directions. Writing turns user-facing values into block form:
 * the channel flag is negated, maximum speed is scaled by 1000, and the pulse output function is
 * split by the synchronization flag. Reading undoes these steps and rejects a block whose data
 * source differs from the feeder's. When custom measurement settings are off, writing stores fixed
 * defaults and reading demands exactly those defaults. The change detector is built and
 * snapshotted once, and later re-snapshotted, so HasChanges reflects edits since the last
 * baseline; range limits and an FFT widget description are filled from the container and into
 * BSON.
 */
using System;
using PelraVia;
using PelraVia.GeneratedCode;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using BsonParser;
using System.ComponentModel;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using DravaRia.AtgCommunication;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.Profile;
using CommonDeviceInterface.Profile;

namespace CommonProfileModule.ProfileZalmevan.Speed
{
    [I18N("CommonProfileModule")]
    public class ZalmevanSpeedMeasurementViewModel : AbstractSpeedMeasurementViewModelWithBypassCok
    {
        /// <summary>
        /// Compares the registered properties against a stored snapshot and reports the result
        /// through the SetHasChanges delegate; it is null until InitChangeDetector runs.
        /// </summary>
        private ChangeDetector<ZalmevanSpeedMeasurementViewModel> _changeDetector;

        /// <summary>
        /// All setup is done by the base constructor with the channel number, owning profile and
        /// optional input feeder; Read and Write later use _feeder.Source.
        /// </summary>
        public ZalmevanSpeedMeasurementViewModel(byte channelNo, AbstractConfigProfile parent, ISensorInput feeder = null)
            : base(channelNo, parent, feeder)
        {
        }

        protected override void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ZalmevanSpeedMeasurementViewModel>(this);
            // Routes the detector's verdict into the view model's own HasChanges property, so
            // bindings see one flag for all tracked properties.
            _changeDetector.SetHasChanges = (b) => HasChanges = b;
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
            // Taken last, after every property is registered, so the baseline covers the whole
            // list.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Makes the current values the new baseline so HasChanges drops back; calling it before
        /// InitChangeDetector would dereference a null detector.
        /// </summary>
        public override void ResetChangeDetector()
        {
            _changeDetector.SetOriginals();
        }


        protected override void WriteMeasureSpeedToContainer(AtgContainer configContainer)
        {
            MeasureSpeedExt ms = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);

            // The block stores an active flag while the view shows an off flag, so the value is
            // negated here and again in ReadMeasureSpeedFromContainer.
            ms.Channelactive = !ChannelOff; //invertiert

            ms.Inputmode = (InputModeSelect) Inputmode;
            ms.Measuremode = Measuremode;
            ms.Numberofteeth = Numberofteeth;
            // The block holds maximum speed 1000 times larger than the property; for example 12 is
            // written as 12000, and reading divides by 1000 to get 12 back.
            ms.Maximumspeed = Maximumspeed * 1000;
            ms.Up_Tr_Thr_Limit = Up_Tr_Thr_Limit;
            ms.Lo_Tr_Thr_Limit = Lo_Tr_Thr_Limit;
            // Offset tracking is written as true only in STATIC input mode; in any other mode
            // false is stored whatever the property holds.
            ms.Offstracking = (Inputmode == InputModeSelect.STATIC) && Offstracking;
            ms.Glitchsuppression = Glitchsuppression;
            
            // The data source always comes from the feeder, and reading throws if the block's
            // source differs from it.
            ms.Datasource = _feeder.Source;
            ms.Symmetry = Symmetry;
           
            // With custom settings the user's values are written; otherwise the fixed defaults
            // below are stored, and the else branch of ReadMeasureSpeedFromContainer checks for
            // exactly these values, so the two lists must change together.
            if (GetCustomSettings(MEASUREMENT_GROUP))
            {
                ms.Inputedge = Inputedge;
                ms.Averaging = Averaging;
                ms.Gap_Thr_Limit = Gap_Thr_Limit;
                ms.Accdampingtime = Accdampingtime;
                ms.Standstilltime = Standstilltime;
                // Zero in both branches; the ratio travels only as numerator and denominator.
                ms.Transmissionratio = 0;
                ms.Transmissionrationumerator = Transmissionrationumerator;
                ms.Transmissionratiodenominator = Transmissionratiodenominator;
                ms.Prefrotdirection = Prefrotdirection;
                ms.Resrotdirection = Resrotdirection;
                ms.Pulseoutactiv = Pulseoutactiv;
                // The property holds only the base value, and the synchronization flag picks the
                // block variant: ONCE_PER_ROTATION with the flag off becomes
                // ONCE_PER_ROTATION_WITHOUTSYNC. A value matching neither case leaves the block's
                // function as it was.
                if (ActivateAdvancedSynchronization)
                {
                    switch (Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION: ms.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION; break;
                        case ImpulseOutputSelect.ONCE_PER_ROTATION: ms.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION; break;
                    }
                }
                else
                {
                    switch (Pulseoutfunction)
                    {
                        case ImpulseOutputSelect.N_PER_ROTATION: ms.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC; break;
                        case ImpulseOutputSelect.ONCE_PER_ROTATION: ms.Pulseoutfunction = ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC; break;
                    }
                }
                // Written from the property in both branches, unlike the other fields in this
                // group.
                ms.Peakvalueactiv = Peakvalueactiv;
                ms.Pulseoutinvers = Pulseoutinvers;
            }
            else
            {
                ms.Inputedge = InputEdgeSelect.POSITIVE_EDGE;
                ms.Averaging = true;
                // The default gap threshold depends on the sensor type, 25.0 for a Hall sensor and
                // -1.8 otherwise; the read check uses the same expression.
                ms.Gap_Thr_Limit = isHallSensor() ? 25.0 : -1.8;
                ms.Accdampingtime = 0.1;
                ms.Standstilltime = 10;
                ms.Transmissionratio = 0;
                ms.Transmissionrationumerator = 1;
                ms.Transmissionratiodenominator = 1;
                ms.Prefrotdirection = WorkmodeSelect.NORMAL;
                ms.Resrotdirection = ResetRotationLevelSelect.LOW;
                ms.Pulseoutactiv = true;
                ms.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
                ms.Peakvalueactiv = Peakvalueactiv;
                ms.Pulseoutinvers = WorkmodeSelect.NORMAL;
            }
        }

        /// <summary>
        /// Describes an FFT widget under timeDataPath whose data is the time-signal block for this
        /// channel; each setting is stored as its own key below that path.
        /// </summary>
        protected override void AddTimeDataWidgets(BsonDocument bson, string timeDataPath)
        {
            // The block address carries ChannelNo, so each channel's widget reads its own time
            // data.
            BlockDataSource timeSigData = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, ChannelNo, 0), 2068);

            bson.SetElement(timeDataPath + ".UIType.Name.C", "FFT");
            bson.SetElement(timeDataPath + ".UIType.Version.C", 1);
            bson.SetElement(timeDataPath + ".UIPriority.C", 1);
            bson.SetElement(timeDataPath + ".UIOrder.C", 20);
            bson.SetElement(timeDataPath + ".Name.C", "");
            bson.SetElement(timeDataPath + ".UnitId.C", "unit_volt");
            // The spectrum and value ranges are fixed at 25, with values from -25 to 25 in the
            // volt unit named below.
            bson.SetElement(timeDataPath + ".SpectrumRange.C", 25.0d);
            bson.SetElement(timeDataPath + ".ValueRangeMin.C", -25.0d);
            bson.SetElement(timeDataPath + ".ValueRangeMax.C", 25.0d);
            bson.SetElement(timeDataPath + ".Data.DS", timeSigData);
            bson.SetElement(timeDataPath + ".Data.OA", true);
        }

        /// <summary>
        /// Loads the speed and acceleration limits for this channel from the BasisInfo block, using
        /// per-channel paths built from the format strings with ChannelNo.
        /// </summary>
        protected override void InitMinMaxRanges(AtgContainer configContainer)
        {
            // Both blocks are fetched outside the try, so a failure here is not caught by the
            // fallback below.
            MeasureSpeedExt _bs_ms = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);
            BasisInfo info = configContainer.GetBlock<BasisInfo>(10, 1);

            try
            {
                // Limits are loaded only for a non-redundant channel or the first channel of a
                // redundant pair; the second channel keeps its current values.
                if (IsNotRedundant || !IsRedundantChannel2)
                {
                    // A missing path leaves that property unchanged instead of failing.
                    if (info.PathExist(string.Format(MINRANGE_SPEED, ChannelNo)))
                    {
                        MinRangeSpeed = info.GetValue<double>(string.Format(MINRANGE_SPEED, ChannelNo));
                    }
                    if (info.PathExist(string.Format(MAXRANGE_SPEED, ChannelNo)))
                    {
                        MaxRangeSpeed = info.GetValue<double>(string.Format(MAXRANGE_SPEED, ChannelNo));
                    }
                    if (info.PathExist(string.Format(MINRANGE_ACC, ChannelNo)))
                    {
                        MinRangeAcc = info.GetValue<double>(string.Format(MINRANGE_ACC, ChannelNo));
                    }
                    if (info.PathExist(string.Format(MAXRANGE_ACC, ChannelNo)))
                    {
                        MaxRangeAcc = info.GetValue<double>(string.Format(MAXRANGE_ACC, ChannelNo));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged only when checkInactive returns false, but the fallback
                // values are set either way.
                if (!ProfileHelper.checkInactive())
                    Log.Error(ex, ex);
                MinRangeSpeed = 0;
                // The fallback speed maximum is derived from the block, using the same division as
                // reading: 12000 in the block gives a range of 0 to 12.
                MaxRangeSpeed = _bs_ms.Maximumspeed / 1000;
                MinRangeAcc = -10000;
                MaxRangeAcc = 10000;
            }
        }

        /// <summary>
        /// Fills the properties from the block. The common fields are always loaded; the remaining
        /// fields are loaded only with custom settings and otherwise checked against the defaults
        /// that Write stores.
        /// </summary>
        protected override void ReadMeasureSpeedFromContainer(AtgContainer configContainer)
        {
            MeasureSpeedExt ms = configContainer.GetBlock<MeasureSpeedExt>(_ba_MeasureSpeed);

            ChannelOff = !ms.Channelactive; //invertiert
            Inputmode = ms.Inputmode;
            Measuremode = ms.Measuremode;
            Numberofteeth = ms.Numberofteeth;
            // Undoes the factor of 1000 applied when writing.
            Maximumspeed = ms.Maximumspeed / 1000;
            Up_Tr_Thr_Limit = ms.Up_Tr_Thr_Limit;
            Lo_Tr_Thr_Limit = ms.Lo_Tr_Thr_Limit;
            Offstracking = ms.Offstracking;
            Glitchsuppression = ms.Glitchsuppression;

            Symmetry = ms.Symmetry;

            // Thrown after the common fields are already assigned, so those properties keep the
            // block's values when the source check fails.
            if (ms.Datasource != _feeder.Source)
                throw new ProfileConstandException("MeasureSpeed.Datasource");

            if (GetCustomSettings(MEASUREMENT_GROUP))
            {
                Inputedge = ms.Inputedge;
                Averaging = ms.Averaging;
                Gap_Thr_Limit = ms.Gap_Thr_Limit;
                Accdampingtime = ms.Accdampingtime;
                Standstilltime = ms.Standstilltime;
                Transmissionrationumerator = ms.Transmissionrationumerator;
                Transmissionratiodenominator = ms.Transmissionratiodenominator;
                Prefrotdirection = ms.Prefrotdirection;
                Resrotdirection = ms.Resrotdirection;
                Pulseoutactiv = ms.Pulseoutactiv;
                // Maps each block variant back to the base value plus a flag: the sync variants
                // set ActivateAdvancedSynchronization to true and the WITHOUTSYNC variants set it
                // to false. Any other value leaves both the function and the flag unchanged.
                switch (ms.Pulseoutfunction)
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
                }
                // Neither an inverted pulse output, as just read from the block, nor once per
                // rotation on more than one tooth can be synchronized.
                if (ms.Pulseoutinvers == WorkmodeSelect.INVERSE || (Numberofteeth > 1 && Pulseoutfunction == ImpulseOutputSelect.ONCE_PER_ROTATION))
                {
                    ActivateAdvancedSynchronization = false;
                }
                Pulseoutinvers = ms.Pulseoutinvers;
            }
            else
            if (!ProfileHelper.checkInactive())
            {
                if (ms.Inputedge != InputEdgeSelect.POSITIVE_EDGE)
                    throw new ProfileConstandException("MeasureSpeedExtExt.Inputedge");
                if (ms.Averaging != true)
                    throw new ProfileConstandException("MeasureSpeedExt.Averaging");
                if (ms.Gap_Thr_Limit != (isHallSensor() ? 25.0 : -1.8))
                    throw new ProfileConstandException("MeasureSpeedExt.Gap_Thr_Limit");
                if (ms.Accdampingtime != 0.1)
                    throw new ProfileConstandException("MeasureSpeedExt.Accdampingtime");
                if (ms.Standstilltime != 10)
                    throw new ProfileConstandException("MeasureSpeedExt.Standstilltime");
                if (ms.Transmissionrationumerator != 1)
                    throw new ProfileConstandException("MeasureSpeedExtExt.Transmissionrationumerator");
                if (ms.Transmissionratiodenominator != 1)
                    throw new ProfileConstandException("MeasureSpeedExt.Transmissionratiodenominator");
                if (ms.Prefrotdirection != WorkmodeSelect.NORMAL)
                    throw new ProfileConstandException("MeasureSpeedExt.Prefrotdirection");
                if (ms.Resrotdirection != ResetRotationLevelSelect.LOW)
                    throw new ProfileConstandException("MeasureSpeedExt.Resrotdirection");
                if (ms.Pulseoutactiv != true)
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutactiv");
                if (ms.Pulseoutfunction != ImpulseOutputSelect.N_PER_ROTATION)
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutfunction");
                if (ms.Pulseoutinvers != WorkmodeSelect.NORMAL)
                    throw new ProfileConstandException("MeasureSpeedExt.Pulseoutinvers");
            }
        }

        /// <summary>
        /// The base reset runs first, and then both ratio parts are set to 1, giving the 1:1 ratio
        /// that the default write branch stores.
        /// </summary>
        protected override void ResetPropertyDefaults()
        {
            base.ResetPropertyDefaults();
            // The lambda takes a ushort and assigns it to the uint property through an implicit
            // widening conversion.
            PropertyHelper.ForcePropertyChange((ushort x) => Transmissionrationumerator = x, (ushort)1);
            PropertyHelper.ForcePropertyChange((ushort x) => Transmissionratiodenominator = x, (ushort)1);
        }

        #region Properties
        #region Übersetzungsverhältnis am Drehzahlfühler
        /// <summary>
        /// Starts at 1, so a new view model carries a 1:1 ratio before anything is read.
        /// </summary>
        private uint _transmissionrationumerator = 1;
        /// <summary>
        /// Validated to the range 1 to 65536, so zero is rejected by the validator.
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
            // The setter raises the change notification on every assignment, even when the value
            // is the same.
            set { _transmissionrationumerator = value; RaisePropertyChanged("Transmissionrationumerator"); }
        }
        #endregion

        #region Übersetzungsverhältnis am Drehzahlgeber
        /// <summary>
        /// Starts at 1, matching the numerator, for a 1:1 ratio.
        /// </summary>
        private uint _transmissionratiodenominator = 1;
        /// <summary>
        /// Same range of 1 to 65536 as the numerator, which keeps the denominator from being zero.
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
            set { _transmissionratiodenominator = value; RaisePropertyChanged("Transmissionratiodenominator"); }
        }
        #endregion

        protected override bool TransmissionRatioVisible
        {
            //hide this as its of no value to the user if we have to set a transmission ratio
            get { return false; }
        }

        #endregion
    }
}
