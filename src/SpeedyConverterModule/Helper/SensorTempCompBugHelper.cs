/*
 * Reports whether a configuration uses a sensor cable whose parent component is lblPR6424 or
 * lblPR6426 while the sensor temperature compensation differs from the identity set. The sensor is
 * found by the GUID at "Settings.ConfigRestore.SensGUID" in the component database. A null
 * document, an unknown GUID or any other parent gives false.
 */
using BsonParser;

using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;

using CommonDeviceInterfaces.ComponentsDatabase;

using CommonServiceLocator;

using System;
using System.Linq;

namespace SpeedyConverterModule.Helper
{
    internal static class SensorTempCompBugHelper
    {
        /// <summary>
        /// Resolved from the service locator on first use and shared by all later calls.
        /// </summary>
        private static readonly Lazy<IDatabase> ComponentDatabase = new Lazy<IDatabase>(() => ServiceLocator.Current.GetInstance<IDatabase>());
        

        public static bool IsConfigWithAffectedSensorAndEnabledTempComp(BsonDocument bson)
        {
            if (bson == null)
                return false;



            Guid sensGuid = SpeedyDevice.GetGuid(bson, "Settings.ConfigRestore.SensGUID");
            var sens = ComponentDatabase.Value.GetComponent<EddyCurrentSensor_Cable>(c => c.ID == sensGuid).FirstOrDefault();

            if (sens == null ||
                (sens.ParentComponent.NameId != "lblPR6424" && sens.ParentComponent.NameId != "lblPR6426"))
                return false;


            var tempCompSens = TemperatureCompensationHelper.GetTempCompSensValues(bson);

            // Identity means A0g almost equal to 1 (tolerance argument 0.00001) and the other
            // eleven coefficients exactly 0. A missing coefficient is read as NaN, and NaN == 0 is
            // false, so a configuration lacking any of them counts as enabled and returns true.
            return !((tempCompSens.A0g.CompareAlmostEqual(1, 0.00001f) && tempCompSens.A1g == 0 && tempCompSens.A2g == 0 && tempCompSens.A3g == 0) &&
                     (tempCompSens.A0o == 0 && tempCompSens.A1o == 0 && tempCompSens.A2o == 0 && tempCompSens.A3o == 0) &&
                     (tempCompSens.A0s == 0 && tempCompSens.A1s == 0 && tempCompSens.A2s == 0 && tempCompSens.A3s == 0));
        }

    }
}
