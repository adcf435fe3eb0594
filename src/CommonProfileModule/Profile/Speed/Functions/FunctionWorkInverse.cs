/*
 * Sets up a speed output function that inverts its source signal. WriteToContainer allocates one
 * tagged logic block that reads the scalar source with its inversion bit set, and returns the
 * block's value address. It also routes that address into the data-capture event slot for the
 * output pin, and records alarm metadata with zero limits. It then adds a state data source that
 * reads the block's logic status from the system status block. ReadFromContainer finds the block
 * by the same tag and uses CheckInverterLogic to confirm it still holds the settings
 * SetInverterLogic wrote. Any mismatch raises ProfileConstandException.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using System;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed.Functions
{
    public class FunctionWorkInverse : AbstractBinaryFunction
    {
        public FunctionWorkInverse() : base(
            "Inverse",
            CommonProfileModule.ModuleKey,
            "lblWorkInverse",
            "lblWorkInverse",
            (ushort)SpeedFunctionIds.WORK_INVERSE)
        {

        }

        /// <summary>
        /// This function never latches and always reports itself as not off.
        /// </summary>
        public override bool Latch_Active => false;

        public override bool Function_Not_Off
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds an inverting logic stage; the limit, hysteresis, delay and suppression arguments
        /// are not used, and zeros are stored instead.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            // The function number picks the block tag: 1 gives 49 and 4 gives 52, while any other
            // number leaves tag 0. ReadFromContainer repeats this mapping, so both must stay in
            // step for reads to find the block written here.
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

            // Allocates a single block of type 13 stamped with the tag and uses the first element,
            // which is the only one requested.
            LogicBlock logic_block_inverter = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, 13, 1, x => x.Tag = tag)[0];

            // Wires the scalar source as the block's one input, with inversion on.
            SetInverterLogic(logic_block_inverter, scalarSource.Source, true);

            // Hands back the inverted output rather than the raw source, so whatever consumes
            // result sees the flipped signal.
            result = logic_block_inverter.Address.GetValueAddr(1);

            DataCaptureEvt dc = configContainer.GetBlock<DataCaptureEvt>(97, 1);
            // Output pins 1 to 6 each have their own capture slot; any other pin leaves the
            // capture block untouched.
            switch (outputPin)
            {
                case 1:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT1)] = logic_block_inverter.Address.GetValueAddr(1);
                    break;
                case 2:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT2)] = logic_block_inverter.Address.GetValueAddr(1);
                    break;
                case 3:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT3)] = logic_block_inverter.Address.GetValueAddr(1);
                    break;
                case 4:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT4)] = logic_block_inverter.Address.GetValueAddr(1);
                    break;
                case 5:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT5)] = logic_block_inverter.Address.GetValueAddr(1);
                    break;
                case 6:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT6)] = logic_block_inverter.Address.GetValueAddr(1);
                    break;
            }

            BlockAddress systemStatusAddr = new BlockAddress(25, 1, 0);

            BsonDocument status = ProfileHelper.GetStatusMetaData(configContainer);
            // The pin is concatenated as a decimal number, so pin 2 gives the prefix
            // "Data.Alarm2." and keys such as "Data.Alarm2.Limit.C".
            string alarm_metadata = "Data.Alarm" + outputPin + ".";

            status.SetElement(alarm_metadata + "DataSource.C", scalarSource.Id);
            // Function code 9 marks the inverse variant in metadata; FunctionWorkNormal writes 8.
            status.SetElement(alarm_metadata + "Function.C", 9);
            // No thresholds apply, so each limit and the hysteresis are stored as 0, and each is
            // tagged with the source's unit.
            status.SetElement(alarm_metadata + "Limit.C", 0d);
            status.SetElement(alarm_metadata + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            status.SetElement(alarm_metadata + "Limit2.C", 0d);
            status.SetElement(alarm_metadata + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            status.SetElement(alarm_metadata + "Hysteresis.C", 0d);
            status.SetElement(alarm_metadata + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            // The state is read from the system status block's _LogicStatus array at the allocated
            // block's Index minus one, so a block with Index 3 reads entry 2; the values 2 and
            // 0x8000 are passed through unchanged.
            BlockDataSource statefun_data_source = BlockDataSourceHelper
                .CreateBlockDataSource<SystemStatus, ushort>(systemStatusAddr,
                x => x._LogicStatus[logic_block_inverter.Index - 1],
                2,
                 0x8000);

            status.SetElement(alarm_metadata + "State.DS", statefun_data_source);


            // Pins 1 to 6 get their own event id and State.IV set to true; for other pins the
            // State.EVT and State.IV keys are not written.
            switch (outputPin)
            {
                case 1:
                    status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT1));
                    status.SetElement(alarm_metadata + "State.IV", true);
                    break;
                case 2:
                    status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT2));
                    status.SetElement(alarm_metadata + "State.IV", true);
                    break;
                case 3:
                    status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT3));
                    status.SetElement(alarm_metadata + "State.IV", true);
                    break;
                case 4:
                    status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT4));
                    status.SetElement(alarm_metadata + "State.IV", true);
                    break;
                case 5:
                    status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT5));
                    status.SetElement(alarm_metadata + "State.IV", true);
                    break;
                case 6:
                    status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT6));
                    status.SetElement(alarm_metadata + "State.IV", true);
                    break;
            }
            ProfileHelper.SetStatusMetaData(configContainer, status);
        }

        /// <summary>
        /// Restores the settings for an inverse function by locating the tagged block and
        /// validating it; the limit outputs have no stored values.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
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
            //  LogicBlock
            LogicBlock[] logics = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, 13, x => x.Tag == tag);

            // Only the first matching block is used.
            LogicBlock logic_block_inverter = logics[0];

            // Throws if the block no longer has exactly one input, fed by this source, with
            // inversion on.
            CheckInverterLogic(logic_block_inverter, scalarSource.Source, true);

            // This function stores no limits, hysteresis or delay, so all are reported as zero,
            // matching the zeros written to metadata.
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;
            result = logic_block_inverter.Address.GetValueAddr(1);
        }

        /// <summary>
        /// Uses only input slot 0 and sets the mask to 1 to invert it, or 0 to leave it as is.
        /// </summary>
        protected void SetInverterLogic(LogicBlock logicBlock, BlockAddress dataSource, bool invert = false)
        {
            logicBlock._NofUsedInputs = 1;
            logicBlock._Input[0] = dataSource;
            logicBlock._InversionMask = invert ? 1u : 0u;
        }

        /// <summary>
        /// Compares the same three settings that SetInverterLogic writes, and names the first
        /// mismatching one in the exception.
        /// </summary>
        public void CheckInverterLogic(LogicBlock logicBlock, BlockAddress dataSource, bool invert)
        {
            if (logicBlock.Nofusedinputs != 1)
                throw new ProfileConstandException("LogicBlock.Nofusedinputs");

            if (logicBlock.Input[0] != dataSource)
                throw new ProfileConstandException("LogicBlock.Datasource");

            if (logicBlock.Inversionmask != (invert ? 1u : 0u))
                throw new ProfileConstandException("LogicBlock.Inversionmask");
        }

        /// <summary>
        /// Left empty; this function's metadata is written inside WriteToContainer instead.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {

        }
    }
}
