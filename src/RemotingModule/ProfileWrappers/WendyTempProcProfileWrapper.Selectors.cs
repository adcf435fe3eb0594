/*
 * Supplies the selector helpers for the temperature processing wrapper: string pickers for the CJC
 * data source and for the monitor function inputs, plus the sensor lookups and defaults the base
 * class requires. CJC sources and sensors are identified by display strings, and each lookup
 * builds those strings the same way its list does, so a name taken from a list maps back to its
 * entry.
 */
using CommonDeviceInterface.ComponentsDatabase;
using System;
using System.Linq;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using LanviVia.Profile;

namespace RemotingModule.ProfileWrappers
{
    public partial class WendyTempProcProfileWrapper :
        AbstractProfileWrapper<WendyTempProcProfile, TemperatureSensor>
    {
        #region MeasurementSelector

        /// <summary>
        /// Joins the two item names of the selected source as "measurement - source", or returns an
        /// empty string when nothing is selected.
        /// </summary>
        private string GetCJCMeasurementName(WendyTempProcProfile profile)
        {
            if (profile.CJCViewModel.SelectedDataSource != null)
                return profile.CJCViewModel.SelectedDataSource.Item1.Name + " - " + profile.CJCViewModel.SelectedDataSource.Item2.Name;
            return "";
        }

        /// <summary>
        /// Matches on the same joined form. First throws if no available source has that name and
        /// returns the earliest match when two share it.
        /// </summary>
        private Tuple<ICJCMeasurement, NumericScalarSource, string> GetCJCMeasurement(string name) =>
            wrappedProfile.CJCViewModel.AvailableDataSources.First(x => x.Item1.Name + " - " + x.Item2.Name == name);

        private string[] CJCMeasurementList() => wrappedProfile.CJCViewModel.AvailableDataSources.Select(x => x.Item1.Name + " - " + x.Item2.Name).ToArray();

        #endregion MeasurementSelector

        #region FunctionSelector

        private string GetMonitorFunctionState(WendyMonitorFunctionProperty fp)
        {
            if (fp.UseDin1)
                return "DIn 1";
            if (fp.UseDin2)
                return "DIn 2";
            return "Unused";
        }

        /// <summary>
        /// All three flags are cleared before one is set, so at most one is true afterwards, and an
        /// unrecognised value leaves all three false. The getter ignores UseOff and checks DIn 1
        /// first, so "Unused" round-trips because both DIn flags end up false.
        /// </summary>
        private void SetMonitorFunctionState(WendyMonitorFunctionProperty fp, string value)
        {
            fp.UseDin1 = false;
            fp.UseDin2 = false;
            fp.UseOff = false;

            switch (value)
            {
                case "DIn 1":
                    fp.UseDin1 = true;
                    break;

                case "DIn 2":
                    fp.UseDin2 = true;
                    break;

                case "Unused":
                    fp.UseOff = true;
                    break;
            }
        }

        private string[] MonitorFunctionList() => new[]
        {
            "Unused", "DIn 1", "DIn 2"
        };

        #endregion FunctionSelector

        #region abstract implementation

        /// <summary>
        /// Without a filter, only TemperatureSensorOff components are listed. GetSensor applies the
        /// same default, so a name taken from this list is found there.
        /// </summary>
        protected override string[] SensorList(Func<TemperatureSensor, bool> filter = null)
        {
            if (filter != null)
            {
                return _componentDatabase
                    .GetComponent(filter)
                    .Select(x => x.NameNew)
                    .ToArray();
            }

            return _componentDatabase
               .GetComponent<TemperatureSensor>(x => x is TemperatureSensorOff)
               .Select(x => x.NameNew)
               .ToArray();
        }

        protected override TemperatureSensor GetSensor(string name, Func<TemperatureSensor, bool> filter = null)
        {
            if (filter != null)
            {
                return _componentDatabase.GetComponent(filter).First(x => x.NameNew == name);
            }

            return _componentDatabase
                .GetComponent<TemperatureSensor>(x => x is TemperatureSensorOff)
                .First(x => x.NameNew == name);
        }

        /// <summary>
        /// All four current outputs get the same anchored pattern, which matches only the exact
        /// text Output.
        /// </summary>
        protected override void SetDefaults(WendyTempProcProfile profile)
        {
            profile.CurrentOut1.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut2.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut3.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut4.SetCustomSettings(@"^Output$", true);
        }

        #endregion abstract implementation
    }
}
