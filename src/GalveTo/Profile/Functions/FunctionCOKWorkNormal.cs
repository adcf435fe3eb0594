using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile.Functions
{
    /// <summary>
    /// Output function that only ties the output to the channel-not-OK state of its COK object; it
    /// uses no limits, hysteresis or latching, so all those flags report false.
    /// </summary>
    public class FunctionCOKWorkNormal : AbstractFunction
    {
        /// <summary>
        /// Null when the parameterless constructor is used; then nothing COK-related is written or
        /// read and the status mask written is 0.
        /// </summary>
        private readonly DigitalOutCOKObject COKObject;

        /// <summary>
        /// Function id 9 identifies this function among the other output functions.
        /// </summary>
        public FunctionCOKWorkNormal()
            : base("Normal", "GalveTo", "lblWorkNormal", "lblWorkNormal", 9)
        {
        }

        public FunctionCOKWorkNormal(DigitalOutCOKObject cokObject)
            : this()
        {
            this.COKObject = cokObject;
        }

        /// <summary>
        /// Abstract function method to request the status of the latch mode of the calculation function.
        /// </summary>
        public override bool Latch_Active
        {
            get { return false; }
        }

        /// <summary>
        /// Abstract function method to request the usage status of the calculation function.
        /// </summary>
        public override bool Function_Not_Off
        {
            get { return true; }
        }

        /// <summary>
        /// Abstract function method to request the usage status of the Limit A calculation function for not written values in the container.
        /// </summary>
        /// <returns>
        /// Returns true, if the value will be written in the container. 
        /// Returns false, if the value shoulde be set to the hardwaredefault.
        /// </returns>
        /// <remarks>
        /// This information is an arguement for the widget to specify how many items should 
        /// be displayed in the widget.
        /// </remarks>
        public override bool LimitA_Active
        {
            get { return false; }
        }

        /// <summary>
        /// Abstract function method to request the usage status of the Limit B calculation function for not written values in the container.
        /// </summary>
        /// <returns>
        /// Returns true, if the value will be written in the container. 
        /// Returns false, if the value shoulde be set to the hardwaredefault.
        /// </returns>
        /// <remarks>
        /// This information is an arguement for the widget to specify how many items should 
        /// be displayed in the widget.
        /// </remarks>
        public override bool LimitB_Active
        {
            get { return false; }
        }

        /// <summary>
        /// Abstract function method to request the usage status of the Hysteresis calculation function for not written values in the container.
        /// </summary>
        /// <returns>
        /// Returns true, if the value will be written in the container. 
        /// Returns false, if the value shoulde be set to the hardwaredefault.
        /// </returns>
        /// <remarks>
        /// This information is an arguement for the widget to specify how many items should 
        /// be displayed in the widget.
        /// </remarks>
        public override bool Hysteresis_Active
        {
            get { return false; }
        }

        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            this.COKObject?.WriteToContainer(configContainer);

            // Status manager blocks are addressed per output: number 1 gives index 11, number 2
            // gives index 12.
            BlockAddress _ba_StatusManager = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(10 + number));
            StatusManager sm = configContainer.GetBlock<StatusManager>(_ba_StatusManager);
            // Internal state slots are zero-based and start at 9 for output 1 (10 + 1 - 1), so
            // number must be at least 1 or the index falls below the output range.
            sm.Internalstate[10 + number - 1].Expectationvalue = 0;
            // Without a COK object the mask is 0, which makes the result below the empty address.
            sm.Internalstate[10 + number - 1].Internalstatusmask =
                (int)(this.COKObject != null ? this.COKObject.GetChannelNOkMask() : 0);

            // An empty mask means nothing is monitored, so the empty address 0,0,0 is returned
            // instead of the status manager address.
            result = (sm.Internalstate[10 + number - 1].Internalstatusmask == 0) ? new BlockAddress(0, 0, 0) : _ba_StatusManager;

            return;
        }

        /// <summary>
        /// Limits, hysteresis and delay are not stored for this function and always come back as 0.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;
            this.COKObject?.ReadFromContainer(configContainer);

            BlockAddress _ba_StatusManager = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(10 + number));
            StatusManager sm = configContainer.GetBlock<StatusManager>(_ba_StatusManager);

            // Write always stores an expectation value of 0, so any other value means the
            // container was not written by this function; the check is skipped when the helper
            // reports the inactive mode.
            if (!ProfileHelper.checkInactive() && (sm.Internalstate[10 + number - 1].Expectationvalue != 0))
            {
                throw new ProfileConstandException("StatusManager.Internalstate[" + (10 + number - 1) + "].Expectationvalue");
            }

            // Same rule as on write: a zero mask yields the empty address.
            result = (sm.Internalstate[10 + number - 1].Internalstatusmask == 0) ? new BlockAddress(0, 0, 0) : _ba_StatusManager;

            return;
        }

        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {
            // no action here
        }
    }
}
