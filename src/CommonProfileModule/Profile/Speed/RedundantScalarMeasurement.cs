/*
 * Combines two speed measurements into one redundant measurement, with the first one acting as
 * master. The constructor ties both channels together and keeps the second channel's settings in
 * step with the first. InitBlockAddresses and InitScalarSources build the speed, acceleration and
 * three binary sources over one redundancy block. WriteToContainer sets up the test value manager,
 * a tagged two-input logic block over both channels' not-ok sources, the redundancy block and the
 * GUI status metadata. ReadFromContainer recovers the test value settings from the manager, checks
 * the blocks against what writing sets, and rebuilds the ok and not-ok addresses from the logic
 * block.
 */
using DravaRia.AtgCommunication;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using GenericUIModule.WidgetDescription;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.Speed.Functions;
using CommonUIInterfaces;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using System.Linq;
using System.Collections.Generic;
using CommonServiceLocator;
using System.ComponentModel;
using static GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths;

namespace CommonProfileModule.Profile.Speed
{
    /**
* Profil für eine redundante Messung.
        */

    public class RedundantScalarMeasurement : BindableBase, IScalarMeasurement, IDataSourceScalarMeasurement, ISpeedCombinedScalarMeasurement, IScalarMeasurementTestValue, IDigitalOutNameSettings
    {
        #region Fields

        // Blocks
        private BlockAddress _ba_redundancy;

        // Messungen (vom Input)
        private string displayNameId = "lblRedundancy";

        /// <summary>
        /// The first measurement is the master: its settings are copied to the second and drive the
        /// test values. The second takes part through those copied settings and through its not-ok
        /// source in the logic block.
        /// </summary>
        private AbstractSpeedMeasurementViewModel measurement1;
        private AbstractSpeedMeasurementViewModel measurement2;

        // Skalare Quellen
        private ExtendedNumericScalarSource speed;
        /// <summary>
        /// Wraps speed so the test value manager can take over its data; ScalarSources exposes this
        /// wrapper instead of speed itself.
        /// </summary>
        private ExtendedNumericTestScalarSource speed_with_test_value;
        private NumericScalarSource acc;
        private NumericTestValueScalarSource acc_with_test_value;
        /// <summary>
        /// The three binary sources read byte fields of the same status block that speed and
        /// acceleration read.
        /// </summary>
        private BinaryScalarSource standstill;
        private BinaryScalarSource rotdir;
        private BinaryScalarSource gapwarning;

        /// <summary>
        /// Value slots of the redundancy block at offsets 1, 4, 10, 11 and 12, set in
        /// InitBlockAddresses, which must run before InitScalarSources copies them into the
        /// sources.
        /// </summary>
        private BlockAddress _ba_speed;
        private BlockAddress _ba_acc;
        private BlockAddress _ba_standstill;
        private BlockAddress _ba_rotdir;
        private BlockAddress _ba_gapwarning;
        /// <summary>
        /// System status block, read for logic status and system status bits.
        /// </summary>
        private BlockAddress _ba_SystemState;
        /// <summary>
        /// A single test value manager block is shared by both test value wrappers.
        /// </summary>
        private BlockAddress _ba_TestManager;

        /// <summary>
        /// Resolved once through the service locator when the object is created, and used only for
        /// display name lookups.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        #endregion Fields

        public RedundantScalarMeasurement(AbstractSpeedMeasurementViewModel _measurement1, AbstractSpeedMeasurementViewModel _measurement2)
        {
            this.measurement1 = _measurement1;
            // Both channels are flagged as part of a redundant pair and switched on before any
            // settings are copied.
            this.measurement1.IsNotRedundant = false;
            this.measurement1.ChannelOff = false;
            this.measurement2 = _measurement2;
            this.measurement2.IsNotRedundant = false;
            this.measurement2.ChannelOff = false;

            this._measureChannel = ChannelEnum.ChannelComb;
            this.displayNameId = "lblRedundancy";

            // Only measurement1 is watched, so settings changed directly on measurement2 are not
            // copied back. The weak subscription means measurement1 does not keep this object
            // alive.
            PropertyChangedEventManager.AddHandler(measurement1, measurement_PropertyChanged, "");

            // Addresses come first because InitScalarSources reads the _ba_ fields. The range
            // setters below write to speed and acc, so assigning ranges before these two calls
            // throws NullReferenceException.
            this.InitBlockAddresses();
            this.InitScalarSources();

            // Besides storing the value, each of these setters pushes it into speed or acc.
            MinRangeSpeed = measurement1.MinRangeSpeed;
            MaxRangeSpeed = measurement1.MaxRangeSpeed;
            MinRangeAcc = measurement1.MinRangeAcc;
            MaxRangeAcc = measurement1.MaxRangeAcc;

            // Copies the first channel's ranges to the second once here; later changes arrive
            // through measurement_PropertyChanged.
            measurement2.MinRangeSpeed = measurement1.MinRangeSpeed;
            measurement2.MaxRangeSpeed = measurement1.MaxRangeSpeed;
            measurement2.MinRangeAcc = measurement1.MinRangeAcc;
            measurement2.MaxRangeAcc = measurement1.MaxRangeAcc;
        }

        /// <summary>
        /// Mirrors a setting changed on measurement1 onto measurement2, matched by the property
        /// name string. A renamed property, or one not listed, falls to default and is silently no
        /// longer copied.
        /// </summary>
        private void measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Inputmode":
                    measurement2.Inputmode = measurement1.Inputmode;
                    break;

                case "Measuremode":
                    measurement2.Measuremode = measurement1.Measuremode;
                    break;

                case "Inputedge":
                    measurement2.Inputedge = measurement1.Inputedge;
                    break;

                case "Numberofteeth":
                    measurement2.Numberofteeth = measurement1.Numberofteeth;
                    break;

                case "Averaging":
                    measurement2.Averaging = measurement1.Averaging;
                    break;

                case "Maximumspeed":
                    measurement2.Maximumspeed = measurement1.Maximumspeed;
                    break;

                case "Symmetry":
                    measurement2.Symmetry = measurement1.Symmetry;
                    break;

                case "Offstracking":
                    measurement2.Offstracking = measurement1.Offstracking;
                    break;

                case "Gap_Thr_Limit":
                    measurement2.Gap_Thr_Limit = measurement1.Gap_Thr_Limit;
                    break;

                case "Accdampingtime":
                    measurement2.Accdampingtime = measurement1.Accdampingtime;
                    break;

                case "Standstilltime":
                    measurement2.Standstilltime = measurement1.Standstilltime;
                    break;

                case "Transmissionratio":
                    measurement2.Transmissionratio = measurement1.Transmissionratio;
                    break;

                case "Prefrotdirection":
                    measurement2.Prefrotdirection = measurement1.Prefrotdirection;
                    break;

                case "Resrotdirection":
                    measurement2.Resrotdirection = measurement1.Resrotdirection;
                    break;

                case "Pulseoutactiv":
                    measurement2.Pulseoutactiv = measurement1.Pulseoutactiv;
                    break;

                case "Pulseoutfunction":
                    measurement2.Pulseoutfunction = measurement1.Pulseoutfunction;
                    break;

                case "ActivateAdvancedSynchronization":
                    measurement2.ActivateAdvancedSynchronization = measurement1.ActivateAdvancedSynchronization;
                    break;

                case "Pulseoutinvers":
                    measurement2.Pulseoutinvers = measurement1.Pulseoutinvers;
                    break;

                case "Glitchsuppression":
                    measurement2.Glitchsuppression = measurement1.Glitchsuppression;
                    break;

                case "Testvalue_Enabled":
                    measurement2.Testvalue_Enabled = measurement1.Testvalue_Enabled;
                    break;

                case "Testvaluesourceselect":
                    measurement2.Testvaluesourceselect = measurement1.Testvaluesourceselect;
                    break;

                case "Testvalue":
                    measurement2.Testvalue = measurement1.Testvalue;
                    break;

                case "Timeout":
                    measurement2.Timeout = measurement1.Timeout;
                    break;

                case "TestvalueToCurrentOut_Enabled":
                    measurement2.TestvalueToCurrentOut_Enabled = measurement1.TestvalueToCurrentOut_Enabled;
                    break;

                // Only a maximum speed change touches the speed range. This object's minimum is
                // set to 0, while measurement2 takes measurement1's minimum; there is no case for
                // a minimum speed change alone.
                case "MaxRangeSpeed":
                    MinRangeSpeed = 0;
                    MaxRangeSpeed = measurement1.MaxRangeSpeed;
                    measurement2.MinRangeSpeed = measurement1.MinRangeSpeed;
                    measurement2.MaxRangeSpeed = measurement1.MaxRangeSpeed;
                    break;

                // Acceleration limits are copied both into this object's acc source and to
                // measurement2.
                case "MinRangeAcc":
                    MinRangeAcc = measurement1.MinRangeAcc;
                    measurement2.MinRangeAcc = measurement1.MinRangeAcc;
                    break;

                case "MaxRangeAcc":
                    MaxRangeAcc = measurement1.MaxRangeAcc;
                    measurement2.MaxRangeAcc = measurement1.MaxRangeAcc;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the five sources over the redundancy block addresses. Each ValueSource points at
        /// a field of the status block at (32, 3, 0); WriteMetadataToContainer hands those data
        /// sources to the GUI.
        /// </summary>
        private void InitScalarSources()
        {
            //KPI/Status-Daten
            speed = new ExtendedNumericScalarSource("Speed", "CommonProfileModule", "lblSpeed")
            {
                Id = 11,
                Source = _ba_speed,
                RangeMin = 0,
                RangeMax = float.MaxValue,
                UnitId = "unit_rotations_per_minute",
                Scale = 0.001
            };

            // Only speed gets this extra function; acc stays a plain NumericScalarSource.
            speed.ExtraFunctions.Add(new FunctionLessThanNoZero
            {
            });
            speed.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>
                    (
                    new BlockAddress(32, 3, 0),
                    blk => blk._Speed
                    );

            acc = new NumericScalarSource("Acceleration", "CommonProfileModule", "lblAcceleration")
            {
                Id = 12,
                Source = _ba_acc,
                RangeMin = 0,
                RangeMax = float.MaxValue,
                UnitId = "unit_rotations_per_minute_per_second",
                Scale = 0.001
            };
            acc.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>
                    (
                    new BlockAddress(32, 3, 0),
                    blk => blk._Acceleration
                    );

            standstill = new BinaryScalarSource("Standstill", "CommonProfileModule", "lblStandstill")
            {
                Id = 13,
                Source = _ba_standstill,
            };
            // Standstill, rotation direction and gap warning all read byte fields of the same
            // status block, passing the same two extra arguments.
            standstill.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>
                    (
                    new BlockAddress(32, 3, 0),
                    blk => blk._Standstill,
                    new ushort?(1),
                    1
                    );

            // rotdir keeps Id 10 from here; it is the only source whose Id is not assigned again
            // below.
            rotdir = new BinaryScalarSource("RotDir", "CommonProfileModule", "lblRotDirection")
            {
                Id = 10,
                Source = _ba_rotdir,
            };
            rotdir.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>
                    (
                    new BlockAddress(32, 3, 0),
                    blk => blk._RotDirection,
                    new ushort?(1),
                    1
                    );

            gapwarning = new BinaryScalarSource("GapWarning", "CommonProfileModule", "lblGapWarning")
            {
                Id = 14,
                Source = _ba_gapwarning,
            };
            gapwarning.ValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>
                    (
                    new BlockAddress(32, 3, 0),
                    blk => blk._GapWarning,
                    new ushort?(1),
                    1
                    );

            // Test Values mit IDs
            this.speed_with_test_value = new ExtendedNumericTestScalarSource(speed, "Speed");
            // The acc wrapper's constructor copies Source and ValueSource from acc at this moment.
            // Setting those on acc after this line would therefore not reach acc_with_test_value
            // until its Write or Read runs.
            this.acc_with_test_value = new NumericTestValueScalarSource(acc, "Acceleration");

            // Ids are assigned again after wrapping. The acc wrapper reads and writes its Id
            // through acc, so both report 12.
            speed.Id = 11;
            acc.Id = 12;
            standstill.Id = 13;
            gapwarning.Id = 14;

            // GetDatasource searches this list in order, so the order decides which source wins
            // when Valueid values repeat.
            this._scalarSources.Add(speed_with_test_value);
            this._scalarSources.Add(acc_with_test_value);
            this._scalarSources.Add(standstill);
            this._scalarSources.Add(rotdir);
            this._scalarSources.Add(gapwarning);
        }

        /// <summary>
        /// All five source addresses are value slots of the one redundancy block that
        /// WriteToContainer configures and ReadFromContainer checks at _ba_redundancy.
        /// </summary>
        private void InitBlockAddresses()
        {
            this._ba_redundancy = new BlockAddress(63, 1, 0);

            this._ba_speed = new BlockAddress(63, 1, 1);
            this._ba_acc = new BlockAddress(63, 1, 4);
            this._ba_standstill = new BlockAddress(63, 1, 10);
            this._ba_rotdir = new BlockAddress(63, 1, 11);
            this._ba_gapwarning = new BlockAddress(63, 1, 12);

            this._ba_SystemState = new BlockAddress(25, 1, 0);
            this._ba_TestManager = new BlockAddress(11, 1, 0);
        }

        /// <summary>
        /// Steps run in order: test values, then the tagged logic block, then the redundancy block,
        /// and last the metadata. The metadata needs MeasurementNotOkBlockDataSource, which the
        /// logic block step sets.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            var basicsInfo = configContainer.GetBlock<BasisInfo>(10, 1);

            var bl_test_value_manager = configContainer.GetBlock<TestValueManagerInteger>(this._ba_TestManager);

            // Testvaluesourceselect holds one value, so at most one wrapper has its bypass on.
            // Both are off when test values are disabled.
            this.speed_with_test_value.EnableTestValueBypass = this.measurement1.Testvalue_Enabled && this.measurement1.Testvaluesourceselect == TestvalueSourceSelect.SPEED;
            this.acc_with_test_value.EnableTestValueBypass = this.measurement1.Testvalue_Enabled && this.measurement1.Testvaluesourceselect == TestvalueSourceSelect.ACCELERATION;
            var testvalue_i = 0;
            // The test value is scaled by 1000 and rounded, so 12.3456 gives 12346. A result
            // outside the int range makes TryParse fail and leaves 0.
            int.TryParse((Math.Round(measurement1.Testvalue * 1000, 0)).ToString("0"), out testvalue_i);
            this.speed_with_test_value.TestValue = testvalue_i;
            this.speed_with_test_value.Timeout = this.measurement1.Timeout;
            // Both wrappers write to the same manager block, speed first. With its bypass off,
            // acc's Write changes only acc's own addresses, so it does not undo what speed wrote.
            this.speed_with_test_value.Write(bl_test_value_manager);

            this.acc_with_test_value.TestValue = testvalue_i;
            this.acc_with_test_value.Timeout = this.measurement1.Timeout;
            this.acc_with_test_value.Write(bl_test_value_manager);

            // The key carries measurement1's channel number, so channel 1 gives
            // TestValueToCurrentOut1; ReadFromContainer reads the same key.
            basicsInfo.SetValue("TestValueToCurrentOut" + this.measurement1.ChannelNo, this.measurement1.TestvalueToCurrentOut_Enabled);

            // Tag 81 is how ReadFromContainer finds this block again, so both places must use the
            // same tag.
            var l = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, 13, 1, x =>
            {
                x.Tag = 81;
            })[0];

            // Output 1 of the logic block serves as both not-ok sources and output 2 as both ok
            // sources, so delayed and immediate sources are the same address here.
            this._measurementNotOkSource = l.Address.GetValueAddr(1);
            this._measurementDelayedNotOkSource = l.Address.GetValueAddr(1);
            this._measurementOkSource = l.Address.GetValueAddr(2);
            this._measurementDelayedOkSource = l.Address.GetValueAddr(2);
            var statusBaSystemState = this._ba_SystemState;
            // Reads the logic status entry at the block's Index minus 1, the same pattern
            // FunctionWorkInverse uses. Only this method assigns it, and the metadata written
            // below depends on it.
            this.MeasurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                     statusBaSystemState,
                     s => s._LogicStatus[l.Index - 1],
                     new ushort?(2),
                     32768u
                );

            // The inputs are the two channels' not-ok sources. ReadFromContainer checks Type,
            // mask, input count and both inputs for exactly these values.
            l.Type = 0;
            l.Inversionmask = 0;
            l.Nofusedinputs = 2;
            l.Input[0] = this.measurement1.MeasurementNotOkSource;
            l.Input[1] = this.measurement2.MeasurementNotOkSource;

            // Main and redundant data come from indexes 1 and 2 of block 3, and
            // Datasourcesenserror is fed from measurement1's not-ok source only. ReadFromContainer
            // checks these three fields.
            var r = configContainer.GetBlock<Redundancy>(this._ba_redundancy);
            r.Datasourcemain = new BlockAddress(3, 1, 0);
            r.Datasourceredundancy = new BlockAddress(3, 2, 0);
            r.Datasourcesenserror = this.measurement1.MeasurementNotOkSource;
            r.Enabled = true;

            this.WriteMetadataToContainer(configContainer);
        }

        /// <summary>
        /// Metadaten für Wendy ins Argument schreiben
        /// </summary>
        /// <param name="container"></param>
        private void WriteMetadataToContainer(AtgContainer container)
        {
            // Reads the status metadata, adds entries and writes it back; keys not set here keep
            // their earlier values.
            var metaData = ProfileHelper.GetStatusMetaData(container);
            metaData.SetElement("GUI.Channels.Combined.Name.TT", this.MeasurementKey);
            var metaDataPath = "";
            // i starts at 1 and is pre-incremented inside each name call, so the three fields get
            // indexes 2, 3 and 4. The value, validity and unit lines then reuse that index.
            int i = 1;
            string elemIndex = i.ToString();

            // Werte-Gruppe anlegen
            metaDataPath = MetaDataGuiPath + $".Widgets.StatusValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, metaDataPath, 1, GuiWidgetOrder.STATUS_VALUES, "lblStatusValues");

            //Element 1: Drehzahl Speed
            metaData.SetElement(metaDataPath + FIELD_NAME(elemIndex = (++i).ToString()) + ".TT",
                    "lblSpeed");
            // Scale and offset are copied from the speed source as they stand at write time.
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".DS", speed.ValueSource);
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".S", speed.Scale);
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".O", speed.Offset);
            // Validity follows the logic status of the block fed by both channels' not-ok sources.
            metaData.SetElement(metaDataPath + FIELD_VALUE_VALID(elemIndex) + ".DS", this.MeasurementNotOkBlockDataSource);
            metaData.SetElement(metaDataPath + FIELD_UNIT(elemIndex) + ".C", "unit_rotations_per_minute");

            //Element 2: Frequenz
            metaData.SetElement(metaDataPath + FIELD_NAME(elemIndex = (++i).ToString()) + ".TT",
                   "lblRotationalFrequency");
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".DS", speed.ValueSource);
            // Same speed data with Scale divided by 60, which turns rotations per minute into
            // hertz: 1500 rpm shows as 25 Hz.
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".S", speed.Scale / 60d);
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".O", speed.Offset);
            metaData.SetElement(metaDataPath + FIELD_VALUE_VALID(elemIndex) + ".DS", this.MeasurementNotOkBlockDataSource);
            metaData.SetElement(metaDataPath + FIELD_UNIT(elemIndex) + ".C", "unit_hertz");

            //Element 3: Beschleunigung
            metaData.SetElement(metaDataPath + FIELD_NAME(elemIndex = (++i).ToString()) + ".TT",
                   "lblAcc");
            // Uses acc's status field directly, not the acc wrapper's ValueSource, which points at
            // the test value status while the bypass is on.
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".DS", acc.ValueSource);
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".S", acc.Scale);
            metaData.SetElement(metaDataPath + FIELD_VALUE(elemIndex) + ".O", acc.Offset);
            metaData.SetElement(metaDataPath + FIELD_VALUE_VALID(elemIndex) + ".DS", this.MeasurementNotOkBlockDataSource);
            metaData.SetElement(metaDataPath + FIELD_UNIT(elemIndex) + ".C", "unit_rotations_per_minute_per_second");

            //TestValues
            if (measurement1.Testvalue_Enabled)
            {
                var systemstateConst = new SystemStateConst();
                var blockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
                        this._ba_SystemState,
                        blk => blk._SystemStatus,
                       new ushort?(4),
                       systemstateConst._TEST_VALUE_1_ACTIVE
                   );

                metaData.SetElement("GUI.Notification.Warning.TestValueActive.State.3.State" + ".DS", blockDataSource);
                metaData.SetElement("GUI.Notification.Warning.TestValueActive.Text" + ".TT", "lblTestValueActive");
            }

            ProfileHelper.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// Test value settings are read first, then the redundancy and logic blocks are checked,
        /// then the derived sources are rebuilt. The change detectors are reset last.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            var basicsInfo = configContainer.GetBlock<BasisInfo>(10, 1);

            var bl_test_value_manager = configContainer.GetBlock<TestValueManagerInteger>(this._ba_TestManager);
            // A wrapper detects its bypass from the manager's single data source. The acc wrapper
            // matches when that source equals acc's own.
            this.speed_with_test_value.Read(bl_test_value_manager);
            this.acc_with_test_value.Read(bl_test_value_manager);
            // Cleared first, so it ends true only when a bypass was found. If both matched,
            // acceleration is applied last and wins.
            measurement1.Testvalue_Enabled = false;
            if (this.speed_with_test_value.EnableTestValueBypass)
            {
                measurement1.Testvaluesourceselect = TestvalueSourceSelect.SPEED;
                measurement1.Testvalue_Enabled = true;
                // Reverses the write scaling, so 12346 becomes 12.346.
                measurement1.Testvalue = this.speed_with_test_value.TestValue / 1000d;
                measurement1.Timeout = this.speed_with_test_value.Timeout;
            }
            if (this.acc_with_test_value.EnableTestValueBypass)
            {
                measurement1.Testvaluesourceselect = TestvalueSourceSelect.ACCELERATION;
                measurement1.Testvalue_Enabled = true;
                measurement1.Testvalue = this.acc_with_test_value.TestValue / 1000d;
                measurement1.Timeout = this.acc_with_test_value.Timeout;
            }
            // A missing key falls back to false.
            measurement1.TestvalueToCurrentOut_Enabled = basicsInfo.GetValueOrFallback<bool>("TestValueToCurrentOut" + this.measurement1.ChannelNo, false);

            var b = configContainer.GetBlock<Redundancy>(_ba_redundancy);
            // The checks run only when checkInactive returns false; otherwise the stored values
            // are accepted unchecked. Any mismatch throws ProfileConstandException naming the
            // field.
            if(!ProfileHelper.checkInactive())
            {
                if (b.Datasourcemain != new BlockAddress(3, 1, 0)) throw new ProfileConstandException("Redundancy.Datasourcemain");
                if (b.Datasourceredundancy != new BlockAddress(3, 2, 0)) throw new ProfileConstandException("Redundancy.Datasourceredundancy");
                if (b.Datasourcesenserror != measurement1.MeasurementNotOkSource) throw new ProfileConstandException("Redundancy.Datasourcesenserror");
            }
            // Indexing [0] throws if no logic block with tag 81 was allocated. That happens before
            // the checks, so it fails even when checkInactive returns true.
            LogicBlock l = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, 13, x => x.Tag == 81)[0];
            if (!ProfileHelper.checkInactive())
            {
                if (l.Type != 0) throw new ProfileConstandException("LogicBlock.Type");
                if (l.Inversionmask != 0) throw new ProfileConstandException("LogicBlock.Inversionmask");
                if (l.Nofusedinputs != 2) throw new ProfileConstandException("LogicBlock.Nofusedinputs");
                if (l.Input[0] != measurement1.MeasurementNotOkSource) throw new ProfileConstandException("LogicBlock.Input[0]");
                if (l.Input[1] != measurement2.MeasurementNotOkSource) throw new ProfileConstandException("LogicBlock.Input[1]");
            }
            // Same output mapping as WriteToContainer. MeasurementNotOkBlockDataSource is not
            // rebuilt here.
            this._measurementNotOkSource = l.Address.GetValueAddr(1);
            this._measurementDelayedNotOkSource = l.Address.GetValueAddr(1);

            this._measurementOkSource = l.Address.GetValueAddr(2);
            this._measurementDelayedOkSource = l.Address.GetValueAddr(2);

            // Starte explizite ChangeDetection
            this.measurement1.ResetChangeDetector();
            // Both resets come after measurement1's test value settings are assigned above. Any of
            // those assignments that measurement_PropertyChanged copied to measurement2 also land
            // before its reset.
            this.measurement2.ResetChangeDetector();
        }

        #region IScalarMeasurement Members

        /// <summary>
        /// Returns the live list in the order InitScalarSources built it.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
        }

        private BlockDataSource _measurementNotOkBlockDataSource;

        /// <summary>
        /// Assigned only in WriteToContainer, so it is null until the first write.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get => _measurementNotOkBlockDataSource;
            private set => _measurementNotOkBlockDataSource = value;
        }

        private BlockAddress _measurementNotOkSource;

        /// <summary>
        /// Output 1 of the tagged logic block after a write or read, and null before either.
        /// </summary>
        public BlockAddress MeasurementNotOkSource
        {
            get => _measurementNotOkSource;
            private set => _measurementNotOkSource = value;
        }

        private BlockAddress _measurementDelayedNotOkSource;

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get => _measurementDelayedNotOkSource;
            private set => _measurementDelayedNotOkSource = value;
        }

        private BlockAddress _measurementOkSource;

        public BlockAddress MeasurementOkSource
        {
            get => _measurementOkSource;
            private set => _measurementOkSource = value;
        }

        private BlockAddress _measurementDelayedOkSource;

        public BlockAddress MeasurementDelayedOkSource
        {
            get => _measurementDelayedOkSource;
            private set => _measurementDelayedOkSource = value;
        }

        /// <summary>
        /// Returns null in every case.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get => null;
        }

        public string Name => "Redundant";

        /// <summary>
        /// Looks the label up in the module's resources on each get; an entry that is not a string
        /// gives null.
        /// </summary>
        public string DisplayName => i18nManager.GetResourceDictionary("CommonProfileModule")[displayNameId] as string;

        public string MeasurementDisplayName => i18nManager.GetResourceDictionary("CommonProfileModule")[MeasurementKey] as string;

        /// <summary>
        /// Also written in the metadata as the combined channel's name.
        /// </summary>
        public string MeasurementKey => "lblRedundancy";

        public string MetaDataGuiPath => "GUI.Channels.Combined";

        public string MetaDataDataPath => "Data.ChannelCombined";

        #endregion IScalarMeasurement Members

        #region IDataSourceProfile Members

        private ChannelEnum _measureChannel = ChannelEnum.ChannelComb;

        public ChannelEnum MeasureChannel => _measureChannel;

        /// <summary>
        /// Returns the Source of the first listed source whose Valueid matches. FirstOrDefault
        /// gives null when none matches, so an unknown id throws NullReferenceException.
        /// </summary>
        public BlockAddress GetDatasource(int valueId)
        {
            return _scalarSources.Where(s => s.Source.Valueid == valueId).FirstOrDefault().Source;
        }

        #endregion IDataSourceProfile Members

        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when
        /// InitScalarSources fills it, although it is declared here.
        /// </summary>
        private List<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        /// <summary>
        /// Channels active or inactive
        /// </summary>
        public bool ChannelsActive => true;

        /// <summary>
        /// List of Channel no. inactive
        /// </summary>
        private List<byte> _inactiveChannels = new List<byte>();

        /// <summary>
        /// List of InactiveChannels
        /// </summary>
        public IEnumerable<byte> InactiveChannels => _inactiveChannels;

        private double _minRangeSpeed;

        /// <summary>
        /// Each range setter stores the value, raises PropertyChanged and then pushes the value
        /// into the matching source. Setting a range before InitScalarSources therefore throws.
        /// </summary>
        public double MinRangeSpeed
        {
            get { return _minRangeSpeed; }
            set
            {
                _minRangeSpeed = value;
                RaisePropertyChanged(nameof(MinRangeSpeed));
                speed.RangeMin = _minRangeSpeed;
            }
        }

        private double _maxRangeSpeed;

        public double MaxRangeSpeed
        {
            get { return _maxRangeSpeed; }
            set
            {
                _maxRangeSpeed = value;
                RaisePropertyChanged(nameof(MaxRangeSpeed));
                speed.RangeMax = _maxRangeSpeed;
            }
        }

        private double _minRangeAcc;

        /// <summary>
        /// Acceleration limits go into acc, and the acc wrapper reports them too because its range
        /// properties delegate to acc.
        /// </summary>
        public double MinRangeAcc
        {
            get { return _minRangeAcc; }
            set
            {
                _minRangeAcc = value;
                RaisePropertyChanged(nameof(MinRangeAcc));
                acc.RangeMin = _minRangeAcc;
            }
        }

        private double _maxRangeAcc;

        public double MaxRangeAcc
        {
            get { return _maxRangeAcc; }
            set
            {
                _maxRangeAcc = value;
                RaisePropertyChanged(nameof(MaxRangeAcc));
                acc.RangeMax = _maxRangeAcc;
            }
        }

        #region IScalarMeasurementTestValue

        /// <summary>
        /// Test value state comes from measurement1 only, the master of the pair.
        /// </summary>
        public bool TestValueEnabled
        {
            get
            {
                return this.measurement1.TestValueEnabled;
            }
        }

        public bool TestValueToCurrentOutEnabled
        {
            get
            {
                return this.measurement1.TestValueToCurrentOutEnabled;
            }
        }

        #endregion IScalarMeasurementTestValue

        #region IDigitalOutNameSettings

        public string I18NKey => "lblDout_X_Redundant_Y";

        /// <summary>
        /// A single fixed parameter that goes with I18NKey.
        /// </summary>
        public IEnumerable<object> ParamsList => new List<object> { "1/2" };

        #endregion IDigitalOutNameSettings
    }
}
