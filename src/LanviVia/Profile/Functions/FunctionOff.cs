/*
 * Implements the "Off" output function, which has no limits, hysteresis, latch or alarm delay.
 * Writing clears the alarm entry for the output pin in the container's status metadata and returns
 * the empty block address. Reading takes nothing from the container and yields zeros.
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
    public class FunctionOff : AbstractNumericFunction
    {
        public FunctionOff() : base("Off", "LanviVia", "lblOff", "lblOff", 0) { }

        public override bool LimitA_Active { get { return false; } }
        public override bool LimitB_Active { get { return false; } }
        public override bool Hysteresis_Active { get { return false; } }
        public override bool Latch_Active { get { return false; } }
        public override bool Function_Not_Off { get { return false; } }

        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource,
                                              bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            // Off uses no status block, so the result is the empty address.
            result = new BlockAddress(0, 0, 0);
            // The metadata document is fetched here, edited by the SetElement calls and stored
            // back by SetStatusMetaData at the end.
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // For outputPin 2 the keys become "Data.Alarm2.DataSource.C", "Data.Alarm2.Limit1.U"
            // and so on. The metadata entry is chosen by outputPin, while number is not used here.
            string path = "Data.Alarm" + outputPin + ".";
            statusMetaData.SetElement(path + "DataSource.C", (int)0);
            statusMetaData.SetElement(path + "Function.C", (int)0);
            statusMetaData.SetElement(path + "Limit1.C", 0d);
            // Units still come from scalarSource, so it must not be null even though the function
            // is off. The same unit id is written for both limits and the hysteresis.
            statusMetaData.SetElement(path + "Limit1.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Limit1.IV", true);
            statusMetaData.SetElement(path + "Limit2.C", 0d);
            statusMetaData.SetElement(path + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Limit2.IV", true);
            statusMetaData.SetElement(path + "Hysteresis.C", 0d);
            statusMetaData.SetElement(path + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Hysteresis.IV", true);
            statusMetaData.SetElement(path + "State.C", 0);
            statusMetaData.SetElement(path + "State.IV", true);
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource,
                                               bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            // No container data is read; limits, hysteresis, delay and result are fixed at zero
            // whatever arguments are passed.
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;
            result = new BlockAddress(0, 0, 0);
        }
    }
}
