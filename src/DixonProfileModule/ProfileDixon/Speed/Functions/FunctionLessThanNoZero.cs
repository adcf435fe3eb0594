
/*
 * Builds and reads back a "below limit" speed monitoring function inside a device configuration
 * container. WriteToContainer creates a monitoring block and a logic block, both tagged by the
 * function number. It gives the monitor only a lower limit and hysteresis, combines its output
 * with a switch datasource in an AND block, routes the AND output to the data-capture event slot
 * for the output pin, and records status metadata. ReadFromContainer finds the same blocks by tag
 * and checks their fixed settings when ProfileHelper.checkInactive() returns false. It then
 * converts the stored raw limit and hysteresis back to engineering values. SetUpperThreshold
 * publishes the monitor's lower-limit fields as alarm threshold datasources.
 */
namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    /// <summary>
    /// Numeric monitoring function that uses limit B plus hysteresis and gates the monitor result
    /// with the measurement's switch datasource.
    /// </summary>
    public class FunctionLessThanNoZero : WendyProfileModule.Interfaces.AbstractNumericFunction
    {
        /// <summary>
        /// Passes fixed display text, module name, label keys and a numeric value to the base; the
        /// meaning of the trailing value is defined by AbstractNumericFunction.
        /// </summary>
        public FunctionLessThanNoZero()
            : base("< Limit, no zero speed", "DixonProfileModule", "lblLessThanLimitNoZero", "lblLessThanLimitNoZero", 9)
        {
        }

        /// <summary>
        /// Only limit B and hysteresis are active, which matches the code: limit A is never written
        /// and reads back as 0, and latching is written as disabled and checked as disabled on
        /// read.
        /// </summary>
        public override bool LimitA_Active => false;
        public override bool LimitB_Active => true;
        public override bool Hysteresis_Active => true;
        public override bool Latch_Active => false;
        public override bool Function_Not_Off => true;

        /// <summary>
        /// limitA and alarmDelay are accepted but not used. The out result is the AND block's
        /// output value address, the same address ReadFromContainer returns.
        /// </summary>
        public override void WriteToContainer(
            DravaRia.AtgCommunication.AtgContainer configContainer, 
            byte outputPin, byte number, 
            WendyProfileModule.Interfaces.IScalarMeasurement scalarMeasurement, 
            WendyProfileModule.Interfaces.AbstractScalarSource scalarSource, 
            bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, 
            out DravaRia.AtgCommunication.BlockAddress result)
        {
            #region Monitor erzeugen
            // Function numbers 1 to 4 map to tags 49 to 52, and any other number leaves the tag at
            // 0. ReadFromContainer repeats this mapping to find the blocks again, so both switches
            // must stay identical.
            ushort tag = 0;
            switch (number)
            {
                case 1:
                    tag = 49;
                    break;
                case 2:
                    tag = 50;
                    break;
                case 3:
                    tag = 51;
                    break;
                case 4:
                    tag = 52;
                    break;
            }
            // Allocates one block of kind 6 and one of kind 13 in the container and stamps each
            // with the tag in the init delegate; [0] takes the single allocated block.
            PelraVia.GeneratedCode.MonitoringInteger monitor = WendyProfileModule.ProfileHelper.AllocBlocks<PelraVia.GeneratedCode.MonitoringInteger>(
                configContainer, 6, 1,
                delegate(PelraVia.GeneratedCode.MonitoringInteger x)
                {
                    x.Tag = tag;
                })[0];
            PelraVia.GeneratedCode.LogicBlock andBlock = WendyProfileModule.ProfileHelper.AllocBlocks<PelraVia.GeneratedCode.LogicBlock>(
                configContainer, 13, 1,
                delegate(PelraVia.GeneratedCode.LogicBlock x)
                {
                    x.Tag = tag;
                })[0];

            // The test source is used only when the measurement supports test values, test values
            // are enabled and a test source exists; otherwise the live source is used.
            if (scalarMeasurement is WendyProfileModule.Interfaces.IScalarMeasurementTestValue)
            {
                //Monitor
                monitor.Datasource = (((WendyProfileModule.Interfaces.IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled && scalarSource.TestSource != null) ?
                    scalarSource.TestSource : scalarSource.Source;
            }
            else
            {
                monitor.Datasource = scalarSource.Source;
            }
            // The monitor's status input is the measurement's not-OK source, and ReadFromContainer
            // requires this exact value.
            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = limitSuppression;
            // Converted with factor 1/Scale and the source Offset. ReadFromContainer reverses this
            // as (raw - Offset) * Scale, so with Scale 0.1 and Offset 0 a stored 250 reads back as
            // 25.
            monitor.Threshold.Lowerlimitvalue =
                WendyProfileModule.Interfaces.AbstractFunction.ConvertToInt(limitB, 1.0 / ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Scale, ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Offset);
            // Hysteresis goes through the same scale and offset as the limit and is read back with
            // the same formula.
            monitor.Threshold.Lowerhysteresisvalue =
                WendyProfileModule.Interfaces.AbstractFunction.ConvertToInt(hysteresis, 1.0 / ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Scale, ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Offset);
            // The upper side is pinned to int.MaxValue with zero hysteresis, so only the lower
            // limit and hysteresis carry configured values. ReadFromContainer throws if either
            // differs.
            monitor.Threshold.Upperlimitvalue = int.MaxValue;
            monitor.Threshold.Upperhysteresisvalue = 0;
            // Read back through Processvaluemax and required to equal int.MaxValue.
            monitor.Threshold._ProcessValueMax = int.MaxValue;
            // Latching is off and the reset-latch address is all zeros; ReadFromContainer checks
            // both.
            monitor.Enablelatching = false;
            monitor.Resetlatchfct = new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);
            #endregion

            #region AND erzeugen
            //Datasource vom Schalter
            DravaRia.AtgCommunication.BlockAddress ba_Schalter =
                ((IDataSourceScalarMeasurement)scalarMeasurement).GetDatasource(10);
            // Two-input AND of the monitor's value output and the switch datasource
            // (GetDatasource(10)). Inversion mask 2 has only bit 1 set, the bit for Input[1].
            andBlock.Type = 0;
            andBlock.Nofusedinputs = 2;
            andBlock.Input[0] = monitor.Address.GetValueAddr(1);
            andBlock.Input[1] = ba_Schalter;
            andBlock.Inversionmask = 2;
            // Callers link further logic to this AND output, not to the monitor directly.
            result = andBlock.Address.GetValueAddr(1);
            #endregion

            #region Event erzeugen
            // Datacapture-Block
            PelraVia.GeneratedCode.DataCaptureEvt dataCaptureEvtBlock = configContainer.GetBlock<PelraVia.GeneratedCode.DataCaptureEvt>(97, 1);
            // Output pins 1 to 6 map to event IDs 2305 to 2310, and the capture slot for that
            // event receives the AND output. Any other pin leaves the capture block unchanged.
            // Note this switch covers 1 to 6 while the tag switch covers only 1 to 4.
            switch (outputPin)
            {
                case 1:
                    dataCaptureEvtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2305)]
                        = andBlock.Address.GetValueAddr(1);
                    break;
                case 2:
                    dataCaptureEvtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2306)]
                        = andBlock.Address.GetValueAddr(1);
                    break;
                case 3:
                    dataCaptureEvtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2307)]
                        = andBlock.Address.GetValueAddr(1);
                    break;
                case 4:
                    dataCaptureEvtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2308)]
                        = andBlock.Address.GetValueAddr(1);
                    break;
                case 5:
                    dataCaptureEvtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2309)]
                        = andBlock.Address.GetValueAddr(1);
                    break;
                case 6:
                    dataCaptureEvtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2310)]
                        = andBlock.Address.GetValueAddr(1);
                    break;
            }
            #endregion

            #region Fehlermeldung

            // Only with suppression enabled does the status metadata get a "lblActive" entry
            // pointing at the monitor's suppression-active datasource. ChannelComb is passed as
            // channel 1; any other channel passes its enum value.
            if (limitSuppression)
            {
                BsonParser.BsonDocument statusDoc = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);

                BsonParser.BlockDataSource suppressionActiveBDS = global::DixonProfileModule.Common.MonitoringBlockDataSourceHelper.CreateMonitoringSupprActiveBDS(
                    monitor.Index);

                global::DixonProfileModule.Common.LimitHelper.SetMetaDataLimitSuppression(statusDoc, scalarMeasurement.MetaDataGuiPath,
                    scalarMeasurement.MeasureChannel,
                    scalarMeasurement.MeasureChannel == CommonDeviceInterface.Profile.ChannelEnum.ChannelComb ? 1 : (int)scalarMeasurement.MeasureChannel,
                    suppressionActiveBDS, "lblActive");

                // Written back before the metadata is fetched again below, so the suppression
                // entry is saved in the same document.
                WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, statusDoc);
            }

            #endregion

            #region StatusMetaData
            BsonParser.BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);

            // Keys are built per pin, e.g. pin 3 gives "Data.Alarm3.Limit.C".
            string outputPath = "Data.Alarm" + outputPin + ".";
            statusMetaData.SetElement(outputPath + "DataSource.C", scalarSource.Id);
            // Function code 7 is written as a constant. Limit2 is fixed at 0.0 because limit A is
            // not used. All three values take the source's unit.
            statusMetaData.SetElement(outputPath + "Function.C", (ushort)7);
            statusMetaData.SetElement(outputPath + "Limit.C", limitB);
            statusMetaData.SetElement(outputPath + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(outputPath + "Limit2.C", 0.0);
            statusMetaData.SetElement(outputPath + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(outputPath + "Hysteresis.C", hysteresis);
            statusMetaData.SetElement(outputPath + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
            
            BsonParser.BlockDataSource statusBDS =
                global::DixonProfileModule.Common.MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitor.Index);

            // State.DS points at the monitor's not-OK datasource, not at the AND output, so the
            // reported state does not include the switch gate.
            statusMetaData.SetElement(outputPath + "State.DS", statusBDS);
            // Uses the same pin-to-event mapping (2305 to 2310) as the capture block. IV is true
            // for every mapped pin, and pins outside 1 to 6 get neither EVT nor IV.
            switch (outputPin)
            {
                case 1:
                    statusMetaData.SetElement(outputPath + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2305));
                    statusMetaData.SetElement(outputPath + "State.IV", true);
                    break;
                case 2:
                    statusMetaData.SetElement(outputPath + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2306));
                    statusMetaData.SetElement(outputPath + "State.IV", true);
                    break;
                case 3:
                    statusMetaData.SetElement(outputPath + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2307));
                    statusMetaData.SetElement(outputPath + "State.IV", true);
                    break;
                case 4:
                    statusMetaData.SetElement(outputPath + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2308));
                    statusMetaData.SetElement(outputPath + "State.IV", true);
                    break;
                case 5:
                    statusMetaData.SetElement(outputPath + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2309));
                    statusMetaData.SetElement(outputPath + "State.IV", true);
                    break;
                case 6:
                    statusMetaData.SetElement(outputPath + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2310));
                    statusMetaData.SetElement(outputPath + "State.IV", true);
                    break;
            }

            WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);

            #endregion
            // Runs after this method's own metadata has been saved and passes the monitor address
            // to the base class.
            WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, monitor.Address);
        }

        /// <summary>
        /// Finds the monitor and AND blocks written by WriteToContainer, optionally validates them,
        /// and returns limit B and hysteresis in engineering units. limitA and alarmDelay are
        /// always 0.
        /// </summary>
        public override void ReadFromContainer(
            DravaRia.AtgCommunication.AtgContainer configContainer, 
            byte number, 
            WendyProfileModule.Interfaces.IScalarMeasurement scalarMeasurement,
            WendyProfileModule.Interfaces.AbstractScalarSource scalarSource, 
            bool limitSuppression, 
            out double limitA, out double limitB, 
            out double hysteresis, out float alarmDelay, 
            out DravaRia.AtgCommunication.BlockAddress result)
        {
            #region Monitor lesen
            // Must match the tag mapping in WriteToContainer, or the lookups below find the wrong
            // block or none.
            ushort tag = 0;
            switch (number)
            {
                case 1:
                    tag = 49;
                    break;
                case 2:
                    tag = 50;
                    break;
                case 3:
                    tag = 51;
                    break;
                case 4:
                    tag = 52;
                    break;
            }
            // Takes the first block of each kind whose Tag matches, so a block with this tag must
            // already exist in the container.
            PelraVia.GeneratedCode.MonitoringInteger monitor = WendyProfileModule.ProfileHelper.GetAllocBlocks<PelraVia.GeneratedCode.MonitoringInteger>(
                configContainer, 6,
                x => x.Tag == tag)[0];
            PelraVia.GeneratedCode.LogicBlock andBlock = WendyProfileModule.ProfileHelper.GetAllocBlocks<PelraVia.GeneratedCode.LogicBlock>(
                configContainer, 13,
                x => x.Tag == tag)[0];

            // Each fixed monitor setting from WriteToContainer is compared, and the first mismatch
            // throws ProfileConstandException naming the field. Limit and hysteresis values are
            // not checked because they are configurable.
            if (!WendyProfileModule.ProfileHelper.checkInactive())
            {
                if (scalarMeasurement is WendyProfileModule.Interfaces.IScalarMeasurementTestValue)
                {
                    DravaRia.AtgCommunication.BlockAddress bds = (((WendyProfileModule.Interfaces.IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled
                            && scalarSource.TestSource != null) ?
                        scalarSource.TestSource : scalarSource.Source;
                }
                else
                {
                    DravaRia.AtgCommunication.BlockAddress bds = scalarSource.Source;
                }
                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monitor.Statussource");
                }
                if (monitor.Enablelimitsuppr != limitSuppression)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monitor.Enablelimitsuppr");
                }
                // These three checks enforce the pinned upper-threshold values written by
                // WriteToContainer.
                if (monitor.Threshold.Upperlimitvalue != int.MaxValue)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monitor.Threshold.Upperlimitvalue");
                }
                if (monitor.Threshold.Upperhysteresisvalue != 0)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monitor.Threshold.Upperhysteresisvalue");
                }
                if (monitor.Threshold.Processvaluemax != int.MaxValue)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monitor.Threshold.Processvaluemax");
                }
                if (monitor.Enablelatching)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monitor.Enablelatching");
                }
                if (monitor.Resetlatchfct != new DravaRia.AtgCommunication.BlockAddress(0, 0, 0))
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monitor.Resetlatchfct");
                }
            }
            // The raw values are converted back by removing the offset applied during writing
            // and then applying the scale.
            limitB = (monitor.Threshold.Lowerlimitvalue - ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Offset) * ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Scale;
            // Limit A and alarm delay are never stored by this function, so fixed zeros are
            // returned.
            limitA = 0.0;
            hysteresis = (monitor.Threshold.Lowerhysteresisvalue - ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Offset) * ((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Scale;
            alarmDelay = 0.0F;
            #endregion

            #region AND lesen

            //Datasource vom Schalter
            DravaRia.AtgCommunication.BlockAddress ba_Schalter =
                ((IDataSourceScalarMeasurement)scalarMeasurement).GetDatasource(10);
            // Same guard as the monitor checks: type 0, two inputs, Input[0] as the monitor's
            // value address, Input[1] as the switch datasource, and mask 2, exactly as written.
            if (!WendyProfileModule.ProfileHelper.checkInactive())
            {
                if (andBlock.Type != 0)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("and.Type");
                }
                if (andBlock.Nofusedinputs != 2)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("and.Nofusedinputs");
                }

                if (andBlock.Input[0] != monitor.Address.GetValueAddr(1))
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("and.Input[0]");
                }
                if (andBlock.Input[1] != ba_Schalter)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("and.Input[1]");
                }
                if (andBlock.Inversionmask != 2)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException("and.Inversionmask");
                }
            }
            // Returned whether or not the checks ran.
            result = andBlock.Address.GetValueAddr(1);
            #endregion
        }

        /// <summary>
        /// Runs its body only when LimitB_Active is true, which is always the case here; otherwise
        /// both outputs stay null. It publishes the monitor's not-OK and latch-active datasources
        /// plus the lower-limit and lower-hysteresis fields as the "upper" threshold outputs.
        /// </summary>
        protected override void SetUpperThreshold(
            DravaRia.AtgCommunication.BlockAddress ba_Monitoring,
            BsonParser.BsonDocument bson, string pathPrefix,
            WendyProfileModule.Interfaces.AbstractScalarSource scalarSource,
            out BsonParser.BlockDataSource alertAlarmBDSUpper, out BsonParser.BlockDataSource alertHysteresisBDSUpper)
        {
            alertAlarmBDSUpper = null;
            alertHysteresisBDSUpper = null;
            string alarmPath = ".DangerAlarm";

            if (LimitB_Active)
            {
                BsonParser.BlockDataSource statusBDS =
                    global::DixonProfileModule.Common.MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(ba_Monitoring.Index);

                BsonParser.BlockDataSource latchActiveBDS = global::DixonProfileModule.Common.MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(
                    ba_Monitoring.Index);


                // The selectors read the lower-limit and lower-hysteresis fields of the monitoring
                // block at ba_Monitoring, which hold the raw limit B and hysteresis from
                // WriteToContainer.
                alertAlarmBDSUpper = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<
                        PelraVia.GeneratedCode.MonitoringInteger, int>(ba_Monitoring,
                    blk => blk._Threshold._LowerLimitValue);
                alertHysteresisBDSUpper = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<
                        PelraVia.GeneratedCode.MonitoringInteger, int>(ba_Monitoring,
                    blk => blk._Threshold._LowerHysteresisValue);

                // The threshold goes under ".DangerAlarm" and the hysteresis under
                // ".NegDangerAlarm"; each raw datasource is stored next to the source Scale as a
                // float.
                bson.SetElement(pathPrefix + alarmPath + ".State.DS", statusBDS);
                bson.SetElement(pathPrefix + alarmPath + ".Latched.DS", latchActiveBDS);
                bson.SetElement(pathPrefix + alarmPath + ".Threshold.DS", alertAlarmBDSUpper);
                bson.SetElement(pathPrefix + alarmPath + ".Threshold.S", (float)((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Scale);
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.DS", alertHysteresisBDSUpper);
                bson.SetElement(pathPrefix + ".NegDangerAlarm.Hysteresis.S", (float)((WendyProfileModule.Interfaces.NumericScalarSource)scalarSource).Scale);
            }
        }
    }
}
