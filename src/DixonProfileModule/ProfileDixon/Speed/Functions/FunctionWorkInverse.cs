/*
 * Configures a speed function whose output is the source's signal inverted, using a logic block
 * with one inverted input. WriteToContainer picks a tag from number and allocates the tagged block
 * with the source as its only input. It then wires the block's value address into the output pin's
 * event slot and records metadata with zero limits. ReadFromContainer finds the block by the same
 * tag, verifies its input and inversion mask unless checks are inactive, and returns zero limits
 * with the block's value address.
 */
using System;
using PelraVia.GeneratedCode;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using DixonProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using WendyProfileModule.Common;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionWorkInverse : AbstractBinaryFunction
    {
        public FunctionWorkInverse()
            : base("Inverse", "DixonProfileModule", "lblWorkInverse", "lblWorkInverse", (ushort)11)
        {
        }

        public override Boolean Latch_Active
        {
            get
            {
                return false;
            }
        }

        public override Boolean Function_Not_Off => true;

        /// <summary>
        /// The result depends only on scalarSource, number and outputPin. The limit, hysteresis,
        /// suppression and delay arguments do not affect the block, and the metadata records 0.0
        /// for the limits.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, Double limitA, Double limitB, Double hysteresis, Single alarmDelay, out BlockAddress result)
        {
            // number 1 to 4 maps to tags 49 to 52 (for example, number 3 gives 51), and any other
            // number leaves the tag at 0. ReadFromContainer repeats this mapping, so both must
            // stay identical or the read looks for a different block.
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

            // Get Block
            LogicBlock logicBlock = ProfileHelper.AllocBlocks<LogicBlock>(configContainer, (byte)BlockAddress.COMPONENT_LOGIC, 1,
              block =>
              {
                  // ReadFromContainer's predicate matches on the tag set here.
                  block.Tag = tag;
              }
              )[0];

            // Passing true sets bit 0 of the inversion mask, so the block's single input is
            // negated.
            SetInverterLogic(logicBlock, scalarSource.Source, true);

            // The logic block's value address is returned and is also the event data source below.
            result = logicBlock.Address.GetValueAddr();

            DataCaptureEvt configEvt = configContainer.GetBlock<DataCaptureEvt>((byte)BlockAddress.COMPONENT_EVENT_MGR, 1);
            // Pins 1 to 6 select the SPEED_DO_FCT event slot, and other pins get no event wiring.
            switch (outputPin)
            {
                case 1:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT1)] = logicBlock.Address.GetValueAddr();
                    break;
                case 2:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT2)] = logicBlock.Address.GetValueAddr();
                    break;
                case 3:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT3)] = logicBlock.Address.GetValueAddr();
                    break;
                case 4:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT4)] = logicBlock.Address.GetValueAddr();
                    break;
                case 5:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT5)] = logicBlock.Address.GetValueAddr();
                    break;
                case 6:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT6)] = logicBlock.Address.GetValueAddr();
                    break;
            }

            // The metadata is edited under Data.Alarm{outputPin}. and saved by SetStatusMetaData
            // at the end. Limits and hysteresis are written as 0.0 because the inverter takes no
            // limits, but their units still follow the source.
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);
            String prefix = $"Data.Alarm{outputPin}.";
            metaData.SetElement(prefix + "DataSource.C", scalarSource.Id);
            metaData.SetElement(prefix + "Function.C", (Int32)eFunctions.Dixon_Inverse);
            metaData.SetElement(prefix + "Limit.C", 0.0);
            metaData.SetElement(prefix + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            metaData.SetElement(prefix + "Limit2.C", 0.0);
            metaData.SetElement(prefix + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            metaData.SetElement(prefix + "Hysteresis.C", 0.0);
            metaData.SetElement(prefix + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            // State.DS refers to the logic block's result by block index. State.EVT and State.IV
            // are set only for pins 1 to 6.
            var state = LogicBlockDataSourceHelper.CreateLogicResultBDS(logicBlock.Index);
            metaData.SetElement(prefix + "State.DS", state);
            switch (outputPin)
            {
                case 1:
                    metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT1));
                    metaData.SetElement(prefix + "State.IV", true);
                    break;
                case 2:
                    metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT2));
                    metaData.SetElement(prefix + "State.IV", true);
                    break;
                case 3:
                    metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT3));
                    metaData.SetElement(prefix + "State.IV", true);
                    break;
                case 4:
                    metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT4));
                    metaData.SetElement(prefix + "State.IV", true);
                    break;
                case 5:
                    metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT5));
                    metaData.SetElement(prefix + "State.IV", true);
                    break;
                case 6:
                    metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT6));
                    metaData.SetElement(prefix + "State.IV", true);
                    break;
            }
            
            // Saving the metadata is the last step, and WriteStatusMetaData is not called on this
            // path.
            ProfileHelper.SetStatusMetaData(configContainer, metaData);

        }

        /// <summary>
        /// WriteToContainer must already have allocated a block with the tag for this number. Only
        /// scalarSource.Source is compared against the block, and all numeric outputs come back as
        /// 0.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, out Double limitA, out Double limitB, out Double hysteresis, out Single alarmDelay, out BlockAddress result)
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

            // Get Block
            LogicBlock logicBlock = ProfileHelper.GetAllocBlocks<LogicBlock>(configContainer, (byte)BlockAddress.COMPONENT_LOGIC,
                block =>
                {
                    // [0] takes the first block with a matching tag; a number outside 1 to 4
                    // searches for tag 0.
                    return block.Tag == tag;
                })[0];

            // Expects the single inverted input that WriteToContainer configured.
            CheckInverterLogic(logicBlock, scalarSource.Source, true);

            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;

            result = logicBlock.Address.GetValueAddr();
        }

        /// <summary>
        /// Configures exactly one used input. The mask is 1 when invert is true and 0 otherwise, so
        /// only bit 0, which covers input 0, can be set.
        /// </summary>
        protected void SetInverterLogic(LogicBlock logicBlock,BlockAddress dataSource, Boolean invert = false)
        {
            logicBlock._NofUsedInputs = 1;
            logicBlock._Input[0] = dataSource;
            logicBlock._InversionMask = (UInt32)(invert ? 0x00000001 : 0x00000000);
        }

        /// <summary>
        /// Read-side counterpart of SetInverterLogic. It returns at once when checkInactive reports
        /// true. Otherwise it throws ProfileConstandException naming the first field that differs
        /// from what SetInverterLogic would store for the same arguments.
        /// </summary>
        public void CheckInverterLogic(LogicBlock logicBlock, BlockAddress dataSource, Boolean invert)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }


            // Values same are set in SET-Function  that the check faild, we will check it the writen value
            if (logicBlock.Nofusedinputs != 1)
                throw new ProfileConstandException("LogicBlock.Nofusedinputs");
            if (logicBlock.Input[0] != dataSource)
                throw new ProfileConstandException("LogicBlock.Datasource");
            if (logicBlock.Inversionmask != (UInt32)(invert ? 0x00000001 : 0x00000000))
                throw new ProfileConstandException("LogicBlock.Inversionmask");
        }

        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {
            //in dieser Funktion soll nichts stehen, da sonst eine Zeile außerhalb der gültigen Einschaltzeiten hinzugefügt wird, die Funktion hat keine weiteren Eigenschaften
        }
        
    }
}
