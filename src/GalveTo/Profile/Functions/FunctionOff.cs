using DravaRia.AtgCommunication;
using BsonParser;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile.Functions
{
    /// <summary>
    /// Output function id 0 that disables the alarm; it uses no limits, hysteresis or latch and
    /// produces no monitoring block.
    /// </summary>
    public class FunctionOff : AbstractNumericFunction
    {
        #region FunctionId

        public FunctionOff()
            : base("Off", "GalveTo", "lblOff", "lblOff", 0)
        {
        }

        #endregion FunctionId

        #region ProfileFunctionInterface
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
            get
            {
                return false;
            }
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
            get
            {
                return false;
            }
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
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Abstract function method to request the status of the latch mode of the calculation function.
        /// </summary>
        public override bool Latch_Active
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Abstract function method to request the usage status of the calculation function.
        /// </summary>
        public override bool Function_Not_Off
        {
            get { return false; }
        }

        /// <summary>
        /// Resets the alarm metadata of this output instead of describing a monitored value, so the
        /// display shows the output as off.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            // No monitoring block belongs to an off output, so the empty address is returned.
            result = new BlockAddress(0, 0, 0);
            var startIndex = ProfileHelper.GetStatusMetaData(configContainer);
            // Alarm metadata is keyed by output pin, e.g. pin 3 writes under "Data.Alarm3.".
            string path = "Data.Alarm" + outputPin + ".";
            startIndex.SetElement(path + "DataSource.C", 0);
            startIndex.SetElement(path + "Function.C", 0);
            startIndex.SetElement(path + "Limit1.C", 0d);
            // Units are still written so the zeroed limits and hysteresis display with the unit of
            // the source; scalarSource must not be null here.
            startIndex.SetElement(path + "Limit1.U", i18nManager.GetUnitId(scalarSource.UnitId));
            startIndex.SetElement(path + "Limit2.C", 0d);
            startIndex.SetElement(path + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            startIndex.SetElement(path + "Hysteresis.C", 0d);
            startIndex.SetElement(path + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
            startIndex.SetElement(path + "State.C", 0);
            // The changed document has to be stored back, otherwise the edits made here are lost.
            ProfileHelper.SetStatusMetaData(configContainer, startIndex);
        }

        /// <summary>
        /// Nothing is read for an off output; every out value is zero.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;
            result = new BlockAddress(0, 0, 0); // no monitoring block exist
        }

        #endregion ProfileFunctionInterface
    }
}
