/*
 * Converts the profile's CJC data sources, monitor-function input choices and temperature sensors
 * to and from display strings, so each can be listed, read and chosen by name. A CJC source is
 * named "Item1 - Item2". GetCJCMeasurement finds a source by rebuilding that same string, so it,
 * CJCMeasurementList and GetCJCMeasurementName must keep one format. SensorList and GetSensor
 * share one filter fallback, so lookups search the same set that is listed.
 */
using CommonDeviceInterface.ComponentsDatabase;
using GalveTo.Profile;
using RemotingInterface;
using System.Collections.Generic;
using System.Linq;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace RemotingModule.ProfileWrappers
{
    public partial class DixonTempProcProfileWrapper : AbstractProfileWrapper<DixonTempProcProfile, TemperatureSensor>
    {
        #region Dixon Custom API
        //We need to map the CJC dataSources as we can't expose the whole object remotely
        private string GetCJCMeasurementName(DixonTempProcProfile profile)
        {
            if (profile.CJCViewModel.SelectedDataSource != null)
            {
                return profile.CJCViewModel.SelectedDataSource.Item1.Name + " - " + profile.CJCViewModel.SelectedDataSource.Item2.Name;
            }
            return "";
        }

        private System.Tuple<ICJCMeasurement, NumericScalarSource, string> GetCJCMeasurement(string name)
        {
            // First throws InvalidOperationException when no available source has this name. If
            // two sources compose to the same string, the earlier one is returned.
            return wrappedProfile.CJCViewModel.AvailableDataSources.First(x => x.Item1.Name + " - " + x.Item2.Name == name);
        }

        private string[] CJCMeasurementList()
        {
            return wrappedProfile.CJCViewModel.AvailableDataSources.Select(x => x.Item1.Name + " - " + x.Item2.Name).ToArray();
        }

        private string GetMonitorFunctionState(WendyMonitorFunctionProperty fp)
        {
            // DIn 1 is checked before DIn 2, so "DIn 1" is returned when both flags are set.
            // UseOff is never read, so any other combination reads as "Unused".
            if (fp.UseDin1)
                return "DIn 1";
            else if (fp.UseDin2)
                return "DIn 2";
            else
                return "Unused";
        }

        private void SetMonitorFunctionState(WendyMonitorFunctionProperty fp, string value)
        {
            // All three flags are cleared first so that at most one ends up true. A value outside
            // the three known strings leaves all of them false, which GetMonitorFunctionState
            // reports as "Unused".
            fp.UseDin1 = fp.UseDin2 = fp.UseOff = false;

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

        private string[] MonitorFunctionList()
        {
            // These strings must match the cases in SetMonitorFunctionState exactly, or choosing
            // an entry clears every flag.
            return new List<string>() { "Unused", "DIn 1", "DIn 2" }.ToArray();
        }
        #endregion

        protected override string[] SensorList(System.Func<TemperatureSensor, bool> filter)
        {
            // Without a filter, only components that are TemperatureSensorOff are returned.
            if (filter != null)
                return _componentDatabase.GetComponent(filter).Select(x => x.NameNew).ToArray();
            else
                return _componentDatabase.GetComponent<TemperatureSensor>(x => x is TemperatureSensorOff).Select(x => x.NameNew).ToArray();
        }

        protected override TemperatureSensor GetSensor(string name, System.Func<TemperatureSensor, bool> filter)
        {
            // First throws when no sensor in the filtered set has this name.
            if (filter != null)
                return _componentDatabase.GetComponent(filter).First(x => x.NameNew == name);
            else
                return _componentDatabase.GetComponent<TemperatureSensor>(x => x is TemperatureSensorOff).First(x => x.NameNew == name);
        }

        protected override void SetDefaults(DixonTempProcProfile profile)
        {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.CurrentOut3.SetCustomSettings("^Output$", true);
            profile.CurrentOut4.SetCustomSettings("^Output$", true);
        }
    }
}
