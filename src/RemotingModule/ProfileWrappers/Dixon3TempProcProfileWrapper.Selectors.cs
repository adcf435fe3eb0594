/*
 * Maps profile state to and from the display strings a selector shows, and back again. Monitor
 * function flags become "DIn 1", "DIn 2", "Modbus" or "Unused". CJC data sources are named by a
 * "first - second" label, built the same way for the list, the current value and the lookup.
 * Temperature sensors are listed and found by NameNew from the component database, so a name taken
 * from the list resolves back to its sensor when both use the same filter.
 */
using System;
using System.Linq;
using CommonDeviceInterface.ComponentsDatabase;
using QuariLix.Profile;
using DixonProfileModule.ProfileDixon;
using GalveTo.Profile;
using RemotingModule;
using WendyProfileModule;

namespace RemotingModule.ProfileWrappers
{
    public partial class Dixon3TempProcProfileWrapper : AbstractProfileWrapper<Dixon3TempProcProfile, TemperatureSensor>
    {
        /// <summary>
        /// ElementAt throws if index is past the end of the outputs, and the cast throws if that
        /// output is not a Dixon3DigitalOutDataObject.
        /// </summary>
        private Dixon3DigitalOutDataObject GetDataObject(DixonTempProcProfile profile, int index)
        {
            return (Dixon3DigitalOutDataObject)profile.DigitalOutPins.Outputs.ElementAt(index);
        }

        /// <summary>
        /// Flags are tested in priority order, so if several are set the first wins: UseDin1 and
        /// UseModbus both true reads as "DIn 1". No flag set also reads as "Unused".
        /// </summary>
        private string GetMonitorFunctionState(DixonMonitorFunctionProperty fp)
        {
            if (fp.UseDin1)
                return "DIn 1";
            if (fp.UseDin2)
                return "DIn 2";
            if (fp.UseModbus)
                return "Modbus";
            if (fp.UseOff)
                return "Unused";

            return "Unused";
        }

        private void SetMonitorFunctionState(DixonMonitorFunctionProperty fp, string value)
        {
            // Clearing every flag first leaves at most one set. An unknown string leaves all four
            // false, which the getter still reports as "Unused" even though UseOff is false.
            fp.UseDin1 = fp.UseDin2 = fp.UseModbus = fp.UseOff = false;

            switch (value)
            {
                case "DIn 1":
                    fp.UseDin1 = true;
                    return;
                case "DIn 2":
                    fp.UseDin2 = true;
                    return;
                case "Modbus":
                    fp.UseModbus = true;
                    return;
                case "Unused":
                    fp.UseOff = true;
                    return;
            }
        }

        /// <summary>
        /// With Item1 named "A" and Item2 named "B", this returns "A - B". With no selection it
        /// returns an empty string, which matches no entry in CJCMeasurementList.
        /// </summary>
        private string GetCJCMeasurementName(Dixon3TempProcProfile profile)
        {
            if (profile.CJCViewModel.SelectedDataSource != null)
            {
                return profile.CJCViewModel.SelectedDataSource.Item1.Name + " - " +
                       profile.CJCViewModel.SelectedDataSource.Item2.Name;
            }
            return "";
        }

        private Tuple<WendyProfileModule.Interfaces.ICJCMeasurement, WendyProfileModule.Interfaces.NumericScalarSource, string>
            GetCJCMeasurement(string name)
        {
            // First throws if no label matches, for example the empty name from
            // GetCJCMeasurementName. If two sources share a label, the earlier one is returned.
            return wrappedProfile.CJCViewModel.AvailableDataSources.First(x => x.Item1.Name + " - " + x.Item2.Name == name);
        }

        private string[] CJCMeasurementList()
        {
            return wrappedProfile.CJCViewModel.AvailableDataSources
                .Select(x => x.Item1.Name + " - " + x.Item2.Name)
                .ToArray();
        }

        /// <summary>
        /// Same mapping for the Wendy property, which has no Modbus flag.
        /// </summary>
        private string GetMonitorFunctionState(WendyProfileModule.WendyMonitorFunctionProperty fp)
        {
            if (fp.UseDin1)
                return "DIn 1";
            if (fp.UseDin2)
                return "DIn 2";
            if (fp.UseOff)
                return "Unused";

            return "Unused";
        }

        private void SetMonitorFunctionState(WendyProfileModule.WendyMonitorFunctionProperty fp, string value)
        {
            fp.UseDin1 = fp.UseDin2 = fp.UseOff = false;

            switch (value)
            {
                case "DIn 1":
                    fp.UseDin1 = true;
                    return;
                case "DIn 2":
                    fp.UseDin2 = true;
                    return;
                case "Unused":
                    fp.UseOff = true;
                    return;

            }
        }

        /// <summary>
        /// These strings must equal the setters' case labels exactly, or a chosen value clears
        /// every flag.
        /// </summary>
        private string[] MonitorFunctionList()
        {
            return new[]
            {
                "Unused",
                "DIn 1",
                "DIn 2"
            };
        }

        /// <summary>
        /// Includes "Modbus", so it pairs with the Dixon property, whose setter handles that value.
        /// </summary>
        private string[] MonitorFunctionListInclusivModbus()
        {
            return new[]
            {
                "Unused",
                "DIn 1",
                "DIn 2",
                "Modbus"
            };
        }

        protected override string[] SensorList(Func<TemperatureSensor, bool> filter)
        {
            // Without a filter, only TemperatureSensorOff components are listed.
            if (filter != null)
                return _componentDatabase.GetComponent(filter).Select(x => x.NameNew).ToArray();

            return _componentDatabase.GetComponent<TemperatureSensor>(x => x is TemperatureSensorOff)
                .Select(x => x.NameNew)
                .ToArray();
        }

        protected override TemperatureSensor GetSensor(string name,
            Func<TemperatureSensor, bool> filter)
        {
            // First throws when name is not in the filtered set. Pass the same filter as
            // SensorList so every listed name is found.
            if (filter != null)
                return _componentDatabase.GetComponent(filter).First(x => x.NameNew == name);

            return _componentDatabase.GetComponent<TemperatureSensor>(x => x is TemperatureSensorOff)
                .First(x => x.NameNew == name);
        }

        protected override void SetDefaults(Dixon3TempProcProfile profile)
        {
            // All four current outputs get identical custom settings.
            profile.CurrentOut1.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut2.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut3.SetCustomSettings(@"^Output$", true);
            profile.CurrentOut4.SetCustomSettings(@"^Output$", true);
        }
    }
}
