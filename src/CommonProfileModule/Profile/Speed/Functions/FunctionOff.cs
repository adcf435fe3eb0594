using DravaRia.AtgCommunication;

using BsonParser;

using WendyProfileModule;
using WendyProfileModule.Interfaces;


namespace CommonProfileModule.Profile.Speed.Functions
{
    /// <summary>
    /// Alarm function that disables monitoring: it allocates no blocks and only resets the alarm's
    /// status metadata, so any previous limits for this output pin are overwritten with zeros.
    /// </summary>
    public class FunctionOff : AbstractNumericFunction
    {
        public FunctionOff()
            : base("No function (Off)", "CommonProfileModule", "lblOff", "lblOff", 0)
        {
        }

        public override bool LimitA_Active { get { return false; } }
        public override bool LimitB_Active { get { return false; } }
        public override bool Hysteresis_Active { get { return false; } }
        public override bool Latch_Active { get { return false; } }
        public override bool Function_Not_Off { get { return false; } }

        public override void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer, byte outputPin, byte number,
            IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            // No monitor block is allocated, so the result is the empty address rather than a
            // value address.
            result = new BlockAddress(0, 0, 0);

            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // Metadata keys are per output pin, e.g. output pin 3 gives
            // "Data.Alarm3.DataSource.C".
            string path = "Data.Alarm" + outputPin + ".";

            statusMetaData.SetElement(path + "DataSource.C", scalarSource.Id);
            statusMetaData.SetElement(path + "Function.C", 0);
            statusMetaData.SetElement(path + "Limit.C", 0.0);
            statusMetaData.SetElement(path + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Limit2.C", 0.0);
            statusMetaData.SetElement(path + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Hysteresis.C", 0.0);
            statusMetaData.SetElement(path + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            // State is written as a constant, and no data source or event is set for it.
            statusMetaData.SetElement(path + "State.C", 0);

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        public override void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer, byte number,
            IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            // The container is not read; all outputs are the fixed zero values that
            // WriteToContainer stores for this function.
            limitA = 0.0;
            limitB = 0.0;
            hysteresis = 0.0;
            alarmDelay = 0;
            result = new BlockAddress(0, 0, 0);
        }
    }
}
