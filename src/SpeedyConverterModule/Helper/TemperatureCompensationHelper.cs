/*
 * Reads and writes the twelve sensor temperature compensation coefficients, groups AG, AO and AS
 * with indices 0 to 3, at fixed paths under "Settings.Debug.TempCompSens.". Reading gives NaN for
 * any missing entry. Writing replaces NaN with 1 for AG.0 and 0 for the rest, so a read-then-write
 * round trip of a configuration without these entries stores the identity set.
 */
using System;

using BsonParser;


using SpeedyBaseInterface.Configuration;

namespace SpeedyConverterModule.Helper
{
    public static class TemperatureCompensationHelper
    {
        public const string TempComSensorPath = "Settings.Debug.TempCompSens.";
        public static TemperatureCompensationSensor GetTempCompSensValues(BsonDocument bson)
        {
            // The NaN fallback lets callers tell a missing entry from a stored 0.
            // SensorTempCompBugHelper therefore treats a missing entry as non-identity.
            return new TemperatureCompensationSensor
            {
                A0g = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AG.0", float.NaN),
                A1g = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AG.1", float.NaN),
                A2g = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AG.2", float.NaN),
                A3g = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AG.3", float.NaN),
                
                A0o = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AO.0", float.NaN),
                A1o = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AO.1", float.NaN),
                A2o = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AO.2", float.NaN),
                A3o = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AO.3", float.NaN),
                
                A0s = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AS.0", float.NaN),
                A1s = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AS.1", float.NaN),
                A2s = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AS.2", float.NaN),
                A3s = bson.GetElementValueOrFallback<float>("Settings.Debug.TempCompSens.AS.3", float.NaN)
            };
        }
        public static void SetTempCompensationSensor(BsonDocument bSon, TemperatureCompensationSensor tempCompSens)
        {
            // The conditional's type is float, because the other branch is float. The integer
            // defaults 1 and 0 are therefore written as float values that read back as floats. For
            // example, a NaN A0g is stored as 1.0f.
            bSon.SetElement("Settings.Debug.TempCompSens.AG.0", Single.IsNaN(tempCompSens.A0g) ? 1 : tempCompSens.A0g);
            bSon.SetElement("Settings.Debug.TempCompSens.AG.1", Single.IsNaN(tempCompSens.A1g) ? 0 : tempCompSens.A1g);
            bSon.SetElement("Settings.Debug.TempCompSens.AG.2", Single.IsNaN(tempCompSens.A2g) ? 0 : tempCompSens.A2g);
            bSon.SetElement("Settings.Debug.TempCompSens.AG.3", Single.IsNaN(tempCompSens.A3g) ? 0 : tempCompSens.A3g);
            
            bSon.SetElement("Settings.Debug.TempCompSens.AO.0", Single.IsNaN(tempCompSens.A0o) ? 0 : tempCompSens.A0o);
            bSon.SetElement("Settings.Debug.TempCompSens.AO.1", Single.IsNaN(tempCompSens.A1o) ? 0 : tempCompSens.A1o);
            bSon.SetElement("Settings.Debug.TempCompSens.AO.2", Single.IsNaN(tempCompSens.A2o) ? 0 : tempCompSens.A2o);
            bSon.SetElement("Settings.Debug.TempCompSens.AO.3", Single.IsNaN(tempCompSens.A3o) ? 0 : tempCompSens.A3o);
            
            bSon.SetElement("Settings.Debug.TempCompSens.AS.0", Single.IsNaN(tempCompSens.A0s) ? 0 : tempCompSens.A0s);
            bSon.SetElement("Settings.Debug.TempCompSens.AS.1", Single.IsNaN(tempCompSens.A1s) ? 0 : tempCompSens.A1s);
            bSon.SetElement("Settings.Debug.TempCompSens.AS.2", Single.IsNaN(tempCompSens.A2s) ? 0 : tempCompSens.A2s);
            bSon.SetElement("Settings.Debug.TempCompSens.AS.3", Single.IsNaN(tempCompSens.A3s) ? 0 : tempCompSens.A3s);

        }
    }
}
