/*
 * Configures an output channel in its "Normal" COK mode: it forwards writes and reads to an
 * optional DigitalOutCOKObject and keeps one StatusManager internal state entry in step with that
 * object's channel-not-OK mask. WriteToContainer and ReadFromContainer derive the block and entry
 * from the channel number in the same way. Both return that block's address as result only while
 * the stored mask is nonzero. No limits, hysteresis or latch apply in this mode.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Common;
using System.Windows;

namespace LanviVia.Profile.Functions
{
    public class FunctionCOKWorkNormal : AbstractFunction
    {
        /// <summary>
        /// Optional; when null, the mask written is 0 and neither method touches the object's own
        /// container data.
        /// </summary>
        private DigitalOutCOKObject COKObject = null;

        public FunctionCOKWorkNormal() : base("Normal", "LanviVia", "lblWorkNormal", "lblWorkNormal", 9) {}
        public FunctionCOKWorkNormal(DigitalOutCOKObject COKObject) : this() { this.COKObject = COKObject; }

        public override bool Latch_Active { get { return false; } }
        public override bool Function_Not_Off { get { return true; } }
        public override bool LimitA_Active { get { return false; } }
        public override bool LimitB_Active { get { return false; } }
        public override bool Hysteresis_Active { get { return false; } }

        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource,
                                              bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {            
            if (COKObject != null) COKObject.WriteToContainer(configContainer);
            // For number 1 the block is (COMPONENT_STATUSMANAGER, 1, 11), while the entry used
            // below is Internalstate[10]. The block's last value is 10 + number, and the entry
            // index is 10 + number - 1.
            BlockAddress checkStatus = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(10 + number));
            StatusManager TempProcCardStatusManager = configContainer.GetBlock<StatusManager>(checkStatus);
            TempProcCardStatusManager.Internalstate[(10 + (number - 1))].Expectationvalue = 0;
            TempProcCardStatusManager.Internalstate[(10 + (number - 1))].Internalstatusmask = (int)(COKObject != null ? COKObject.GetChannelNOkMask() : 0);
            // A zero mask, including the case of no COKObject, makes result the empty address (0,
            // 0, 0) instead of the status block.
            result = TempProcCardStatusManager.Internalstate[(10 + (number - 1))].Internalstatusmask == 0 ? new BlockAddress(0, 0, 0) : checkStatus;
        }

        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource,
                                               bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            limitA = 0; limitB = 0; hysteresis = 0; alarmDelay = 0;
            if (COKObject != null) COKObject.ReadFromContainer(configContainer);
            BlockAddress checkStatus = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(10 + number));
            StatusManager TempProcCardStatusManager = configContainer.GetBlock<StatusManager>(checkStatus);
            // Rejects any stored expectation value other than 0, the only value WriteToContainer
            // sets, unless ProfileHelper.checkInactive() returns true.
            if (!ProfileHelper.checkInactive() && TempProcCardStatusManager.Internalstate[(10 + (number - 1))].Expectationvalue != 0)
                throw new ProfileConstandException("StatusManager.Internalstate[" + (10 + (number - 1)) + "].Expectationvalue", @"d:\AzureAgent\1\s\src\LanviVia\Profile\Functions\FunctionCOKWorkNormal.cs", "ReadFromContainer", 79);
            result = TempProcCardStatusManager.Internalstate[(10 + (number - 1))].Internalstatusmask == 0 ? new BlockAddress(0, 0, 0) : checkStatus;
        }

        /// <summary>
        /// Writes no status metadata in this mode.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {
        }
    }
}
