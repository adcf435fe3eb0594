/*
 * Combines two speed channels into one redundant measurement and exposes the combined speed,
 * acceleration, standstill, rotation direction, gap warning and gap voltage as scalar sources. The
 * constructor links the two channel view models: each listed property change on measurement1 is
 * copied onto measurement2, and range limits flow from measurement1 into this object and then into
 * the speed and acceleration sources. WriteToContainer writes the test-value settings, allocates
 * one OR logic block that merges both channels' not-OK outputs, configures the redundancy block
 * and then records UI status metadata. ReadFromContainer reverses the test-value part, checks that
 * the redundancy and logic blocks still hold what WriteToContainer writes, and restores the
 * combined OK/not-OK addresses. Changes to either feeder's selected sensor add or remove the
 * gap-voltage source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;

using DravaRia.AtgCommunication;

using Prism.Mvvm;
using log4net;

using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;

using WendyBaseInterface.WendyProfile;

using WendyProfileModule;
using WendyProfileModule.Interfaces;

using GenericUIModule.WidgetDescription;

using DixonProfileModule.ProfileDixon.Speed.Functions;
using DixonProfileModule.Common;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// RedundantScalarMeasurement combines two speed measurements
    /// into one redundant measurement.
    /// </summary>
    public class RedundantScalarMeasurement : BindableBase, IScalarMeasurement, IDataSourceScalarMeasurement, ISpeedCombinedScalarMeasurement, IScalarMeasurementTestValue, IDigitalOutNameSettings
    {
        #region Fields, Ctors, Init
        /// <summary>
        /// Resolved from the service locator when the object is built, so an Ii18nManager must
        /// already be registered before construction; only DisplayName and MeasurementDisplayName
        /// use it.
        /// </summary>
        private readonly Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Sources offered for this measurement, filled by InitScalarSources. Their order matters:
        /// SelectedSensor_PropertyChanged inserts the gap-voltage source just before the last
        /// entry, which must be the Off source.
        /// </summary>
        protected List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        /// <summary>
        /// Address of the redundancy parameter block, which both container methods use.
        /// </summary>
        private BlockAddress _ba_redundancy;
        private readonly string displayNameId;
        /// <summary>
        /// measurement1 is the leading channel. Its settings are copied to measurement2, and only
        /// its test-value settings are written to and read from the container.
        /// </summary>
        private readonly AbstractSpeedMeasurementViewModel measurement1;
        private readonly AbstractSpeedMeasurementViewModel measurement2;
        /// <summary>
        /// The plain speed and acc sources hold range, scale and value source. The
        /// *_with_test_value wrappers built from them are what _scalarSources and the test-value
        /// manager use.
        /// </summary>
        private ExtendedNumericScalarSource speed;
        private ExtendedNumericTestScalarSource speed_with_test_value;
        private NumericScalarSource acc;
        private NumericTestValueScalarSource acc_with_test_value;
        private BinaryScalarSource standstill;
        private BinaryScalarSource rotdir;
        private NumericScalarSource gapVoltageSource;
        private BinaryScalarSource gapwarning;
        private OffScalarSource scalarOff;
        /// <summary>
        /// Set by InitBlockAddresses, which subclasses can override. The scalar sources take these
        /// as their Source addresses.
        /// </summary>
        private BlockAddress _ba_speed;
        private BlockAddress _ba_acc;
        private BlockAddress _ba_standstill;
        private BlockAddress _ba_rotdir;
        private BlockAddress _ba_gapwarning;
        private BlockAddress _ba_SystemState;
        private BlockAddress _ba_TestManager;
        private BlockAddress _ba_gapVoltage;
        private readonly ISensorInput feeder1;
        private readonly ISensorInput feeder2;
        /// <summary>
        /// Set in WriteToContainer and then used by WriteMetadataToContainer as the validity source
        /// of every status field.
        /// </summary>
        private BlockDataSource _measurementNotOkBlockDataSource;
        /// <summary>
        /// Nothing in this class adds to this list, so InactiveChannels is always empty.
        /// </summary>
        private readonly List<byte> _inactiveChannels = new List<byte>();
        /// <summary>
        /// Output addresses of the OR logic block, assigned in WriteToContainer and restored in
        /// ReadFromContainer.
        /// </summary>
        private BlockAddress _measurementNotOkSource;
        private BlockAddress _measurementDelayedNotOkSource;
        private BlockAddress _measurementOkSource;
        private BlockAddress _measurementDelayedOkSource;
        /// <summary>
        /// Backing fields of the range properties. Their setters also push each value into the
        /// speed or acc source.
        /// </summary>
        private double _minRangeSpeed;
        private double _maxRangeSpeed;
        private double _minRangeAcc;
        private double _maxRangeAcc;

        /// <summary>
        /// Create a new instance of RedundantScalarMeasurement.
        /// </summary>
        public RedundantScalarMeasurement(
            ISensorInput feeder1,
            AbstractSpeedMeasurementViewModel _measurement1,
            ISensorInput feeder2,
            AbstractSpeedMeasurementViewModel _measurement2)
        {
            this.feeder1 = feeder1;
            this.feeder2 = feeder2;

            // Weak-event subscriptions to the feeders' SelectedSensor changes, so the gap-voltage
            // source follows the sensor types without the feeders holding a strong reference to
            // this object.
            PropertyChangedEventManager.AddHandler(feeder1, SelectedSensor_PropertyChanged, "SelectedSensor");
            PropertyChangedEventManager.AddHandler(feeder2, SelectedSensor_PropertyChanged, "SelectedSensor");

            measurement1 = _measurement1;
            // Both channels are marked as part of a redundant pair and switched on.
            measurement1.IsNotRedundant = false;
            measurement1.ChannelOff = false;

            measurement2 = _measurement2;
            measurement2.IsNotRedundant = false;
            measurement2.ChannelOff = false;
            MeasureChannel = ChannelEnum.ChannelComb;
            displayNameId = "lblRedundancy";

            // An empty property name subscribes to every change of measurement1, and
            // Measurement_PropertyChanged filters by name. measurement2 has no such handler, so
            // edits flow only from channel 1 to channel 2 and setting measurement2 cannot loop
            // back.
            PropertyChangedEventManager.AddHandler(measurement1, Measurement_PropertyChanged, "");

            // The block addresses must exist before InitScalarSources copies them into the
            // sources. The sources must exist before the range setters below, because those
            // setters write into speed and acc and would throw on null.
            InitBlockAddresses();
            InitScalarSources();


            // Ranges start from measurement1 and are copied to measurement2 so that both channels
            // and the combined sources agree. For example, a measurement1 MaxRangeSpeed of 6000
            // sets speed.RangeMax and measurement2.MaxRangeSpeed to 6000.
            MinRangeSpeed = measurement1.MinRangeSpeed;
            MaxRangeSpeed = measurement1.MaxRangeSpeed;
            MinRangeAcc = measurement1.MinRangeAcc;
            MaxRangeAcc = measurement1.MaxRangeAcc;

            measurement2.MinRangeSpeed = measurement1.MinRangeSpeed;
            measurement2.MaxRangeSpeed = measurement1.MaxRangeSpeed;
            measurement2.MinRangeAcc = measurement1.MinRangeAcc;
            measurement2.MaxRangeAcc = measurement1.MaxRangeAcc;

        }

        /// <summary>
        /// Copies each listed configuration property from measurement1 onto measurement2, so
        /// editing one channel keeps both channels on the same settings. Property names not listed
        /// here are ignored and stay independent per channel.
        /// </summary>
        private void Measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(AbstractSpeedMeasurementViewModel.Inputmode):
                    measurement2.Inputmode = measurement1.Inputmode;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Measuremode):
                    measurement2.Measuremode = measurement1.Measuremode;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Inputedge):
                    measurement2.Inputedge = measurement1.Inputedge;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Numberofteeth):
                    measurement2.Numberofteeth = measurement1.Numberofteeth;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Averaging):
                    measurement2.Averaging = measurement1.Averaging;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Maximumspeed):
                    measurement2.Maximumspeed = measurement1.Maximumspeed;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Symmetry):
                    measurement2.Symmetry = measurement1.Symmetry;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Offstracking):
                    measurement2.Offstracking = measurement1.Offstracking;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Gap_Thr_Limit):
                    measurement2.Gap_Thr_Limit = measurement1.Gap_Thr_Limit;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Accdampingtime):
                    measurement2.Accdampingtime = measurement1.Accdampingtime;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Standstilltime):
                    measurement2.Standstilltime = measurement1.Standstilltime;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Transmissionratio):
                    measurement2.Transmissionratio = measurement1.Transmissionratio;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Prefrotdirection):
                    measurement2.Prefrotdirection = measurement1.Prefrotdirection;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Resrotdirection):
                    measurement2.Resrotdirection = measurement1.Resrotdirection;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Pulseoutactiv):
                    measurement2.Pulseoutactiv = measurement1.Pulseoutactiv;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Pulseoutfunction):
                    measurement2.Pulseoutfunction = measurement1.Pulseoutfunction;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.ActivateAdvancedSynchronization):
                    measurement2.ActivateAdvancedSynchronization = measurement1.ActivateAdvancedSynchronization;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Pulseoutinvers):
                    measurement2.Pulseoutinvers = measurement1.Pulseoutinvers;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Glitchsuppression):
                    measurement2.Glitchsuppression = measurement1.Glitchsuppression;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Testvalue_Enabled):
                    measurement2.Testvalue_Enabled = measurement1.Testvalue_Enabled;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Testvaluesourceselect):
                    measurement2.Testvaluesourceselect = measurement1.Testvaluesourceselect;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Testvalue):
                    measurement2.Testvalue = measurement1.Testvalue;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.Timeout):
                    measurement2.Timeout = measurement1.Timeout;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.TestvalueToCurrentOut_Enabled):
                    measurement2.TestvalueToCurrentOut_Enabled = measurement1.TestvalueToCurrentOut_Enabled;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.MaxRangeSpeed):
                    MinRangeSpeed = 0d;
                    MaxRangeSpeed = measurement1.MaxRangeSpeed;
                    measurement2.MinRangeSpeed = measurement1.MinRangeSpeed;
                    measurement2.MaxRangeSpeed = measurement1.MaxRangeSpeed;
                    break;
                // Acceleration limits update this object's range properties, which feed
                // acc.RangeMin or acc.RangeMax, and also the second channel.
                case nameof(AbstractSpeedMeasurementViewModel.MinRangeAcc):
                    MinRangeAcc = measurement1.MinRangeAcc;
                    measurement2.MinRangeAcc = measurement1.MinRangeAcc;
                    break;
                case nameof(AbstractSpeedMeasurementViewModel.MaxRangeAcc):
                    MaxRangeAcc = measurement1.MaxRangeAcc;
                    measurement2.MaxRangeAcc = measurement1.MaxRangeAcc;
                    break;
            }
        }

        /// <summary>
        /// Init the scalar sources.
        /// </summary>
        protected virtual void InitScalarSources()
        {
            // Each source's Source is its value address in redundancy block 63/1, and its
            // ValueSource reads a field of the StatusDataSpeedExt block at 32/3/0. Scale 0.001
            // turns the raw integer into rpm, so 1500000 becomes 1500. RangeMax starts at
            // Single.MaxValue until the constructor's range setters narrow it.
            speed = new ExtendedNumericScalarSource("Speed", "DixonProfileModule", "lblSpeed")
            {
                Id = 11,
                Source = _ba_speed,
                RangeMin = 000.0,
                RangeMax = Single.MaxValue,
                UnitId = "unit_rotations_per_minute",
                Scale = 0.001
            };
            // Only speed gets this entry in ExtraFunctions.
            speed.ExtraFunctions.Add(new FunctionLessThanNoZero());
            speed.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress(32, 3, 0), blk => blk._Speed, null, null);
            // Acceleration uses the same 0.001 scale, so a raw 250000 reads as 250 rpm/s.
            acc = new NumericScalarSource("Acceleration", "DixonProfileModule", "lblAcceleration")
            {
                Id = 12,
                Source = _ba_acc,
                RangeMin = 0.000,
                RangeMax = Single.MaxValue,
                UnitId = "unit_rotations_per_minute_per_second",
                Scale = 0.001
            };
            acc.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(new BlockAddress(32, 3, 0), blk => blk._Acceleration, null, null);
            standstill = new BinaryScalarSource("Standstill", "DixonProfileModule", "lblStandstill")
            {
                Id = 13,
                Source = _ba_standstill
            };
            // Binary sources read a byte field and pass 1, 1 as the last two arguments, where the
            // numeric sources pass null for both.
            standstill.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress(32, 3, 0), blk => blk._Standstill, 1, 1);
            rotdir = new BinaryScalarSource("RotDir", "DixonProfileModule", "lblRotDirection")
            {
                Id = 10,
                Source = _ba_rotdir
            };
            rotdir.ValueSource =
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress(32, 3, 0), blk => blk._RotDirection, 1, 1);
            gapwarning = new BinaryScalarSource("GapWarning", "DixonProfileModule", "lblGapWarning")
            {
                Id = 14,
                Source = _ba_gapwarning
            };
            gapwarning.ValueSource =
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(new BlockAddress(32, 3, 0), blk => blk._GapWarning, 1, 1);

            // Built from the finished speed and acc sources. These wrappers, not the plain
            // sources, go into _scalarSources and carry the test-value bypass.
            speed_with_test_value = new ExtendedNumericTestScalarSource(speed, "Speed");
            acc_with_test_value = new NumericTestValueScalarSource(acc, "Acceleration");

            // Reads a signed 16-bit field and scales it by 0.001 into volts within -30..0, so a
            // raw -12500 shows as -12.5 V. It is listed from the start and is later kept only
            // while both feeders select eddy-current sensors.
            gapVoltageSource = new NumericScalarSource("GapVoltage", "DixonProfileModule", "lblGapVoltage")
            {
                Id = 17,
                Source = _ba_gapVoltage,
                RangeMin = -30,
                RangeMax = 0,
                UnitId = "unit_volt",
                Scale = 0.001,
                ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(new BlockAddress(32, 3, 0), blk => blk._SensMax, null, null),
            };

            //This source is to connect the scalarSources used by LogicScalarOutputSetting with
            //the scalarSources used by LogicScalarFunctionSetting(Input).
            scalarOff = new OffScalarSource("Off", "DixonProfileModule", "lblOff")
            {
                Source = new BlockAddress(0, 0, 0)
            };

            // Ids must stay distinct within this measurement: 10 rotdir, 11 speed, 12 acc, 13
            // standstill, 14 gap warning, 15 Off, 17 gap voltage.
            speed.Id = 11;
            acc.Id = 12;
            standstill.Id = 13;
            gapwarning.Id = 14;
            //10 is used by rotdir.
            scalarOff.Id = 15;

            // scalarOff must be added last, because SelectedSensor_PropertyChanged inserts at
            // Count - 1 to keep Off at the end.
            _scalarSources.Add(speed_with_test_value);
            _scalarSources.Add(acc_with_test_value);
            _scalarSources.Add(standstill);
            _scalarSources.Add(rotdir);
            _scalarSources.Add(gapwarning);
            _scalarSources.Add(gapVoltageSource);
            _scalarSources.Add(scalarOff);
        }

        /// <summary>
        /// Init the block addresses.
        /// </summary>
        protected virtual void InitBlockAddresses()
        {
            //Parameter
            _ba_redundancy = new BlockAddress(63, 1, 0);

            //Values
            _ba_speed = new BlockAddress(63, 1, 1);
            // All value addresses share block 63/1 with the redundancy parameter at slot 0. The
            // third number is the slot, for example 1 for speed and 4 for acceleration.
            _ba_acc = new BlockAddress(63, 1, 4);
            _ba_standstill = new BlockAddress(63, 1, 10);
            _ba_rotdir = new BlockAddress(63, 1, 11);
            _ba_gapwarning = new BlockAddress(63, 1, 12);
            // The system-state address feeds the test-value warning in the metadata, and the
            // test-manager address is used by both container methods.
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_TestManager = new BlockAddress(11, 1, 0); //Test Value Manager
            _ba_gapVoltage = new BlockAddress(63, 1, 6);
        }
        #endregion

        #region implementing IScalarMeasurement, IMeasurement
        /// <summary>
        /// Returns the live list, so callers see the gap-voltage source appear or vanish after the
        /// ScalarSources change notification.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
        }
        /// <summary>
        /// Keeps the gap-voltage source only while both feeders' selected sensor types derive from
        /// AbstractEddyCurrentSensor. With six sources and Off last, Count - 1 is 5, so the gap
        /// source lands just before Off. The Contains check prevents a second copy.
        /// </summary>
        private void SelectedSensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(feeder1.SelectedSensorType) &&
                typeof(AbstractEddyCurrentSensor).IsAssignableFrom(feeder2.SelectedSensorType))
            {
                if (!_scalarSources.Contains(gapVoltageSource))
                {
                    _scalarSources.Insert(_scalarSources.Count - 1, gapVoltageSource);
                    RaisePropertyChanged("ScalarSources");
                }
                
            }
            else
            {
                // Remove does nothing when the source is already absent, but the change is still
                // announced.
                _scalarSources.Remove(gapVoltageSource);
                RaisePropertyChanged("ScalarSources");
            }
        }
        /// <summary>
        /// Write the logic of the measurement to a container.
        /// </summary>
        /// <param name="configContainer">The container to which is written.</param>
        public void WriteToContainer(AtgContainer configContainer)
        {
            // BasisInfo block 10/1 holds the per-channel TestValueToCurrentOut flag written below.
            BasisInfo light_config_read_only =
                configContainer.GetBlock<BasisInfo>(10, 1);

            TestValueManagerInteger testValueManager =
            configContainer.GetBlock<TestValueManagerInteger>(_ba_TestManager);

            // At most one bypass is enabled, because Testvaluesourceselect holds a single choice.
            // When the test value is off, both bypasses are cleared.
            speed_with_test_value.EnableTestValueBypass = measurement1.Testvalue_Enabled && measurement1.Testvaluesourceselect == TestvalueSourceSelect.SPEED;
            acc_with_test_value.EnableTestValueBypass = measurement1.Testvalue_Enabled && measurement1.Testvaluesourceselect == TestvalueSourceSelect.ACCELERATION;

            int testvalueBinary;
            // Converts the test value to an integer in thousandths: 12.3456 becomes
            // Math.Round(12345.6) = 12346. Math.Round rounds halves to even, so 2.5 thousandths
            // gives 2. If the rounded text does not fit in an int, TryParse fails and
            // testvalueBinary is 0.
            int.TryParse(Math.Round(measurement1.Testvalue * 1000.0d, 0).ToString("0", CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out testvalueBinary);

            // Both wrappers receive the same value and timeout. The bypass flags set above decide
            // which one applies.
            speed_with_test_value.TestValue = testvalueBinary;
            speed_with_test_value.Timeout = measurement1.Timeout;
            speed_with_test_value.Write(testValueManager);

            acc_with_test_value.TestValue = testvalueBinary;
            acc_with_test_value.Timeout = measurement1.Timeout;
            acc_with_test_value.Write(testValueManager);

            // The key includes measurement1's channel number, so the flag is stored for that
            // channel.
            light_config_read_only.SetValue($"TestValueToCurrentOut{measurement1.ChannelNo}",
                measurement1.TestvalueToCurrentOut_Enabled);

            //Alloc logic blocks
            LogicBlock channel_not_ok = ProfileHelper.AllocBlocks<LogicBlock>(configContainer,
                13, 1, (x) => x.Tag = 81)[0];

            // Tag 81 marks the allocated block so that ReadFromContainer can find it again. Value
            // 1 of the block serves as the combined not-OK output and value 2 as the OK output.
            MeasurementNotOkSource = channel_not_ok.Address.GetValueAddr(1);
            MeasurementDelayedNotOkSource = channel_not_ok.Address.GetValueAddr(1);
            MeasurementOkSource = channel_not_ok.Address.GetValueAddr(2);
            MeasurementDelayedOkSource = channel_not_ok.Address.GetValueAddr(2);

            // Must be set before WriteMetadataToContainer runs at the end, because that method
            // stores it as each status field's validity source.
            MeasurementNotOkBlockDataSource = LogicBlockDataSourceHelper.CreateLogicResultBDS(channel_not_ok.Index);

            // An OR of the two channels' not-OK outputs with no inversion, so the combined
            // measurement is not OK as soon as either channel is. ReadFromContainer checks these
            // exact values.
            channel_not_ok.Type = 0; //Or
            channel_not_ok.Inversionmask = 0;
            channel_not_ok.Nofusedinputs = 2;
            channel_not_ok.Input[0] = measurement1.MeasurementNotOkSource;
            channel_not_ok.Input[1] = measurement2.MeasurementNotOkSource;

            Redundancy redundancy_config = configContainer.GetBlock<Redundancy>(_ba_redundancy);

            // The main and redundancy data sources are fixed at 3/1/0 and 3/2/0, and sensor errors
            // come from measurement1's not-OK output. ReadFromContainer rejects a container that
            // holds other values.
            redundancy_config.Datasourcemain = new BlockAddress(3, 1, 0);
            redundancy_config.Datasourceredundancy = new BlockAddress(3, 2, 0);
            redundancy_config.Datasourcesenserror = measurement1.MeasurementNotOkSource;
            redundancy_config.Enabled = true;

            // Runs last because it needs MeasurementNotOkBlockDataSource, which is set above.
            WriteMetadataToContainer(configContainer);
        }

        /// <summary>
        /// Write the meta data which is needed by UI and performance recording
        /// to the status meta data block.
        /// </summary>
        /// <param name="container"></param>
        private void WriteMetadataToContainer(AtgContainer container)
        {
            // The document is edited here and then handed back to the container with
            // SetStatusMetaData at the end.
            BsonDocument status_meta_data = ProfileHelper.GetStatusMetaData(container);

            //Write Profile data
            string meta_data_status_values_path = "";
            // The widget takes order 1 and the three fields take 2, 3 and 4, since each use
            // post-increments the counter.
            int uidWidgetOrder = 1;
            string uidWidgetOrderString = uidWidgetOrder.ToString();

            meta_data_status_values_path = this.MetaDataGuiPath + ".Widgets.StatusValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(
                                    status_meta_data,
                                    meta_data_status_values_path,
                                    uidWidgetOrder++,
                                    GuiWidgetOrder.STATUS_VALUES,
                                    "lblStatusValues");

            uidWidgetOrderString = uidWidgetOrder++.ToString(); //Speed with name Speed
            // Each field stores a label key, the speed data source with its scale and offset, the
            // combined not-OK data source and a unit key.
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(uidWidgetOrderString) + ".TT", "lblSpeed");
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".DS", speed.ValueSource);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".S", speed.Scale);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".O", speed.Offset);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(uidWidgetOrderString) + ".DS", MeasurementNotOkBlockDataSource);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(uidWidgetOrderString) + ".C", "unit_rotations_per_minute");

            uidWidgetOrderString = uidWidgetOrder++.ToString(); //Rotational Frequency with name RPM
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(uidWidgetOrderString) + ".TT", "lblRotationalFrequency");
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".DS", speed.ValueSource);
            // The same raw speed shown in hertz. Dividing the scale by 60 turns rpm into
            // revolutions per second, so 1500000 × 0.001 / 60 = 25 Hz.
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".S", speed.Scale / 60.0d);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".O", speed.Offset);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(uidWidgetOrderString) + ".DS", MeasurementNotOkBlockDataSource);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(uidWidgetOrderString) + ".C", "unit_hertz");

            uidWidgetOrderString = uidWidgetOrder++.ToString(); //Speed with name ACC
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(uidWidgetOrderString) + ".TT", "lblAcc");
            // Acceleration has its own data source and scale but shares the combined validity
            // source.
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".DS", acc.ValueSource);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".S", acc.Scale);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(uidWidgetOrderString) + ".O", acc.Offset);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE_VALID(uidWidgetOrderString) + ".DS", MeasurementNotOkBlockDataSource);
            status_meta_data.SetElement(meta_data_status_values_path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(uidWidgetOrderString) + ".C", "unit_rotations_per_minute_per_second");


            // The test-value warning is added to the GUI notifications only when measurement1 has
            // a test value enabled at write time.
            if (measurement1.Testvalue_Enabled)
            {
                SystemStateConst systemStateConst = new SystemStateConst();

                BlockDataSource testValueActiveWarningBDS =
                    BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                        blk => blk._SystemStatus,
                        4,
                        systemStateConst._TEST_VALUE_1_ACTIVE);

                // Builds GUI.Notification.Warning.TestValueActive.State.3.State. The text key and
                // order 500 are stored under the same TestValueActive entry.
                string testvalueWarningPath = string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "TestValueActive", "3");

                status_meta_data.SetElement(testvalueWarningPath + ".DS", testValueActiveWarningBDS);

                status_meta_data.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "TestValueActive") + ".TT", "lblTestValueActive");
                status_meta_data.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "TestValueActive") + ".C", 500);
            }

            ProfileHelper.SetStatusMetaData(container, status_meta_data);
        }

        /// <summary>
        /// Read the logic of the measurement from container
        /// and check the redundancy and logic block configuration.
        /// </summary>
        /// <param name="configContainer">The container from which is read.</param>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            BasisInfo light_config_read_only =
                configContainer.GetBlock<BasisInfo>(10, 1);

            TestValueManagerInteger testValueManager =
            configContainer.GetBlock<TestValueManagerInteger>(_ba_TestManager);

            // Read fills each wrapper's bypass flag, value and timeout from the test-value
            // manager. The enable flag is then rebuilt from those flags rather than kept.
            speed_with_test_value.Read(testValueManager);
            acc_with_test_value.Read(testValueManager);
            measurement1.Testvalue_Enabled = false;

            // If both bypass flags were set, the acceleration branch runs second, so its
            // selection, value and timeout win.
            if (speed_with_test_value.EnableTestValueBypass)
            {
                measurement1.Testvaluesourceselect = TestvalueSourceSelect.SPEED;
                measurement1.Testvalue_Enabled = true;
                // Reverses the write scaling, so a stored 12346 gives 12.346.
                measurement1.Testvalue = (speed_with_test_value.TestValue / 1000.0d);
                measurement1.Timeout = speed_with_test_value.Timeout;
            }

            if (acc_with_test_value.EnableTestValueBypass)
            {
                measurement1.Testvaluesourceselect = TestvalueSourceSelect.ACCELERATION;
                measurement1.Testvalue_Enabled = true;
                measurement1.Testvalue = (acc_with_test_value.TestValue / 1000.0d);
                measurement1.Timeout = acc_with_test_value.Timeout;
            }

            // A missing key falls back to false.
            measurement1.TestvalueToCurrentOut_Enabled = light_config_read_only.GetValueOrFallback($"TestValueToCurrentOut{measurement1.ChannelNo}", false);

            Redundancy redundancy_config = configContainer.GetBlock<Redundancy>(_ba_redundancy);

            // The checks run only when ProfileHelper.checkInactive() returns false. Any mismatch
            // with what WriteToContainer writes throws ProfileConstandException naming the field.
            if (!ProfileHelper.checkInactive())
            {
                if (redundancy_config.Datasourcemain != new BlockAddress(3, 1, 0))
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Redundancy.Datasourcemain");
                
                if (redundancy_config.Datasourceredundancy != new BlockAddress(3, 2, 0))
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Redundancy.Datasourceredundancy");

                if (redundancy_config.Datasourcesenserror != measurement1.MeasurementNotOkSource)
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Redundancy.Datasourcesenserror");
            }

            //Read logic blocks
            LogicBlock channel_not_ok = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer,
                13,
                (x) => x.Tag == 81)[0];

            // The logic block is found by tag 81, as allocated on write. It must still be a
            // two-input OR of measurement1's and measurement2's not-OK outputs with no inversion.
            if (!ProfileHelper.checkInactive())
            {
                
                if (channel_not_ok.Type != 0)
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("LogicBlock.Type");

                if (channel_not_ok.Inversionmask != 0)
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("LogicBlock.Inversionmask");

                if (channel_not_ok.Nofusedinputs != 2)
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("LogicBlock.Nofusedinputs");

                if (channel_not_ok.Input[0] != measurement1.MeasurementNotOkSource)
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("LogicBlock.Input[0]");

                if (channel_not_ok.Input[1] != measurement2.MeasurementNotOkSource)
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("LogicBlock.Input[1]");
            }

            // These addresses are set only after the checks pass, so a thrown exception leaves the
            // previous values in place.
            MeasurementNotOkSource = channel_not_ok.Address.GetValueAddr(1);
            MeasurementDelayedNotOkSource = channel_not_ok.Address.GetValueAddr(1);
            MeasurementOkSource = channel_not_ok.Address.GetValueAddr(2);
            MeasurementDelayedOkSource = channel_not_ok.Address.GetValueAddr(2);

            // Called last, after every property of both channels has been set from the container
            // above.
            measurement1.ResetChangeDetector();
            measurement2.ResetChangeDetector();

        }
        /// <summary>
        /// Private setters: only the two container methods assign these addresses and the data
        /// source.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
            private set { _measurementNotOkBlockDataSource = value; }
        }

        public BlockAddress MeasurementNotOkSource
        {
            get { return _measurementNotOkSource; }
            private set { _measurementNotOkSource = value; }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return _measurementDelayedNotOkSource; }
            private set { _measurementDelayedNotOkSource = value; }
        }

        public BlockAddress MeasurementOkSource
        {
            get { return _measurementOkSource; }
            private set { _measurementOkSource = value; }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get { return _measurementDelayedOkSource; }
            private set { _measurementDelayedOkSource = value; }
        }

        /// <summary>
        /// Always null for this combined measurement.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }
        #endregion

        #region implementing IMeasurement
        /// <summary>
        /// A fixed internal name, unlike DisplayName, which is looked up for the current language.
        /// </summary>
        public string Name { get { return "Redundant"; } }
        public string DisplayName
        {
            get
            {
                // Looks up displayNameId in the module's resource dictionary. The as string cast
                // yields null when the entry is not a string.
                return i18nManager.GetResourceDictionary("DixonProfileModule")[displayNameId] as string;
            }
        }
        public string MeasurementDisplayName { get { return i18nManager.GetResourceDictionary("DixonProfileModule")[MeasurementKey] as string; } }

        public string MeasurementKey { get { return "lblRedundancy"; } }
        /// <summary>
        /// Root path under which WriteMetadataToContainer writes the status-value widget.
        /// </summary>
        public string MetaDataGuiPath { get { return "GUI.Channels.Combined"; } }
        public string MetaDataDataPath { get { return "Data.ChannelCombined"; } }

        public ChannelEnum MeasureChannel { get; }
        #endregion

        #region IDataSourceScalarMeasurement
        /// <summary>
        /// Returns the address of the first source in list order whose Source value id matches
        /// valueId.
        /// </summary>
        public BlockAddress GetDatasource(int valueId)
        {
            return ScalarSources.FirstOrDefault(s => s.Source.Valueid == valueId).Source;
        }
        #endregion

        #region IChannelSyncronisation
        /// <summary>
        /// Always true. InactiveChannels stays empty because no code here adds to it.
        /// </summary>
        public bool ChannelsActive { get { return true; } }
        public IEnumerable<byte> InactiveChannels { get { return _inactiveChannels; } }

        /// <summary>
        /// Each range setter stores the value, raises its change notification and then pushes the
        /// value into the matching source's range. speed and acc must already exist, so the
        /// constructor calls these only after InitScalarSources.
        /// </summary>
        public double MinRangeSpeed
        {
            get => _minRangeSpeed;
            set
            {
                _minRangeSpeed = value;
                RaisePropertyChanged();
                speed.RangeMin = _minRangeSpeed;
            }
        }
        public double MaxRangeSpeed
        {
            get => _maxRangeSpeed;
            set
            {
                _maxRangeSpeed = value;
                RaisePropertyChanged();
                speed.RangeMax = _maxRangeSpeed;
            }
        }

        public double MinRangeAcc
        {
            get => _minRangeAcc;
            set
            {
                _minRangeAcc = value;
                RaisePropertyChanged();
                acc.RangeMin = _minRangeAcc;
            }
        }
        public double MaxRangeAcc
        {
            get => _maxRangeAcc;
            set
            {
                _maxRangeAcc = value;
                RaisePropertyChanged();
                acc.RangeMax = _maxRangeAcc;
            }
        }

        /// <summary>
        /// Test-value state comes from measurement1, the channel whose test settings go into the
        /// container.
        /// </summary>
        public bool TestValueEnabled => measurement1.TestValueEnabled;

        public bool TestValueToCurrentOutEnabled => measurement1.TestValueToCurrentOutEnabled;
        #endregion

        #region IDigitalOutNameSettings
        /// <summary>
        /// The digital-output name key, used with the single parameter "1/2" that ParamsList
        /// supplies.
        /// </summary>
        public string I18NKey => "lblDout_X_Redundant_Y";

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public IEnumerable<object> ParamsList => new List<object>() { "1/2" };
        #endregion
    }
}
