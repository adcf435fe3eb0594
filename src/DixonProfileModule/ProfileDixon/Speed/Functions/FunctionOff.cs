
/*
 * Represents the off choice for an alarm output. Writing replaces the output's status metadata
 * with zeros through a get, modify and set round trip on the container. Reading returns zeros
 * without touching the container, and every activity flag is false. Unlike the window functions,
 * it allocates no monitoring block and routes no event, so no tag or function address is used.
 */
namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    /// <summary>
    /// Clears the alarm output. It allocates no blocks, and the returned address is always (0, 0,
    /// 0).
    /// </summary>
    public class FunctionOff : WendyProfileModule.Interfaces.AbstractNumericFunction
    {
        /// <summary>
        /// The trailing 0 is the same value WriteToContainer stores as Function.C.
        /// </summary>
        public FunctionOff()
            : base("No function (Off)", "DixonProfileModule", "lblOff", "lblOff", 0)
        {
        }

        /// <summary>
        /// Writes only the status metadata, with function code 0 and all limits and the state set
        /// to zero, so the previous alarm settings for this pin are overwritten.
        /// </summary>
        public override void WriteToContainer(
            DravaRia.AtgCommunication.AtgContainer configContainer,
                  byte outputPin, byte number,
                  WendyProfileModule.Interfaces.IScalarMeasurement scalarMeasurement,
                  WendyProfileModule.Interfaces.AbstractScalarSource scalarSource,
                  bool limitSuppression,
                  double limitA, double limitB, double hysteresis, float alarmDelay,
                  out DravaRia.AtgCommunication.BlockAddress result)
        {
            // No block is allocated, so there is no value address to return.
            result = new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);

            #region StatusMetaData
            BsonParser.BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);

            // With outputPin 3 the keys become "Data.Alarm3.Function.C" and so on; no pin range is
            // checked, so any pin gets a prefix.
            string outputPath = "Data.Alarm" + outputPin + ".";

            // The source id is still recorded while off; a null scalarSource throws here.
            statusMetaData.SetElement(outputPath + "DataSource.C", scalarSource.Id);
            statusMetaData.SetElement(outputPath + "Function.C", 0);
            statusMetaData.SetElement(outputPath + "Limit.C", 0.0);
            // Units are written even with zero limits, so the same keys exist as for active
            // functions.
            statusMetaData.SetElement(outputPath + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(outputPath + "Limit2.C", 0.0);
            statusMetaData.SetElement(outputPath + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(outputPath + "Hysteresis.C", 0.0);
            statusMetaData.SetElement(outputPath + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
            // Only State.C is written; the State.DS, State.EVT and State.IV keys are not set here.
            statusMetaData.SetElement(outputPath + "State.C", 0);

            // The edited document is stored back with SetStatusMetaData, as the window functions
            // also do.
            WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);

            #endregion
        }

        /// <summary>
        /// Nothing is stored for this function, so every output reads back as zero.
        /// </summary>
        public override void ReadFromContainer(
            DravaRia.AtgCommunication.AtgContainer configContainer,
            byte number,
            WendyProfileModule.Interfaces.IScalarMeasurement scalarMeasurement,
            WendyProfileModule.Interfaces.AbstractScalarSource scalarSource,
            bool limitSuppression,
            out double limitA, out double limitB, out double hysteresis, out float alarmDelay,
            out DravaRia.AtgCommunication.BlockAddress result)
        {
            // All inputs, including configContainer, are ignored, so this succeeds whatever the
            // container holds.
            limitA = 0.0;
            limitB = 0.0;
            hysteresis = 0.0;
            alarmDelay = 0.0F;
            result = new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);
        }

        /// <summary>
        /// With every flag false, no limit, hysteresis or latch setting applies to this function.
        /// </summary>
        public override bool LimitA_Active => false;
        public override bool LimitB_Active => false;
        public override bool Hysteresis_Active => false;
        public override bool Latch_Active => false;
        public override bool Function_Not_Off => false;
    }
}
