/*
 * Publishes a Wendy temperature-processor profile to remote callers under the same dotted
 * parameter names and layout as the Dixon wrapper. InitParameter registers the basic settings
 * first, then the inputs, the CJC selection, the current outputs, the digital-input functions and
 * the digital outputs. Repeated groups are handed to helpers that prepend a prefix. Plain values
 * map straight to view-model properties, while selectable objects are exchanged by name and
 * resolved against their available lists, using the selector methods of this partial class.
 */
using CommonDeviceInterface.ComponentsDatabase;
using LanviVia.Profile;
using System.Linq;

namespace RemotingModule.ProfileWrappers {
    public partial class WendyTempProcProfileWrapper : AbstractProfileWrapper<LanviVia.Profile.WendyTempProcProfile, CommonDeviceInterface.ComponentsDatabase.TemperatureSensor> {
        /// <summary>
        /// Only forwards the profile to AbstractProfileWrapper; this type adds no state or logic of
        /// its own.
        /// </summary>
        public WendyTempProcProfileWrapper(LanviVia.Profile.WendyTempProcProfile profile) : base(profile) {
        }

        /// <summary>
        /// Registers the parameters group by group, in the order of the profile's view models.
        /// </summary>
        protected override void InitParameter() {
            // The lambdas capture this BasicSetting reference when InitParameter runs rather than
            // reading it from their p argument.
            var bvm = wrappedProfile.BasicSetting;
            AddParam("Basic.Block", p => bvm.Block, (p, v) => bvm.Block = v);
            AddParam("Basic.CardName", p => bvm.CardName, (p, v) => bvm.CardName = v);
            // Writing LastChange also updates the inherited ConfigLastChanged through the chained
            // assignment; Basic.User updates ConfigUser the same way.
            AddParam("Basic.LastChange", p => bvm.LastChange, (p, v) => bvm.LastChange = ConfigLastChanged = v);
            AddParam("Basic.Machine", p => bvm.Machine, (p, v) => bvm.Machine = v);
            AddParam("Basic.Plant", p => bvm.Plant, (p, v) => bvm.Plant = v);
            AddParam("Basic.User", p => bvm.User, (p, v) => bvm.User = ConfigUser = v);
            AddParam("Basic.MSVersion4Cfg", p => bvm.MachineStudioVersion, (p, v) => bvm.MachineStudioVersion = v);

            // Each call adds fourteen keys under its prefix, for example "Input 1.PointId" and
            // "Input 1.SensorB".
            InitInput(wrappedProfile.SensorInputModel1, "Input 1");
            InitInput(wrappedProfile.SensorInputModel2, "Input 2");
            InitInput(wrappedProfile.SensorInputModel3, "Input 3");
            InitInput(wrappedProfile.SensorInputModel4, "Input 4");

            // Reads return "" when no CJC source is selected. Writes go through GetCJCMeasurement
            // and fail with an exception for a name that CJCMeasurementList would not offer.
            AddSelectionParam("CJC.Measurement", p => GetCJCMeasurementName(p), (p, v) => p.CJCViewModel.SelectedDataSource = GetCJCMeasurement(v), p => CJCMeasurementList());
            AddParam("CJC.FixValue", p => p.CJCViewModel.CJCFixValue, (p, v) => p.CJCViewModel.CJCFixValue = v);

            // Each output gets eleven keys; SelectedEvaluation and SelectedCurrentRange are
            // selections by name, and the rest map to properties directly.
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1");
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2");
            InitCurrentOutput(wrappedProfile.CurrentOut3, "Current output 3");
            InitCurrentOutput(wrappedProfile.CurrentOut4, "Current output 4");

            var dvm = wrappedProfile.DigitalInPins;
            InitMonitorFunction(dvm.Identify, "Digital Inputs.Identify");
            InitMonitorFunction(dvm.Bypass, "Digital Inputs.Bypass");
            InitMonitorFunction(dvm.ResetMaxTemp, "Digital Inputs.Reset max temperature");
            // Collecting the sixteen properties in an array lets one loop register them, with
            // array position deciding the key number.
            var resetLatch = new[] { dvm.ResetLatchOut1, dvm.ResetLatchOut2, dvm.ResetLatchOut3, dvm.ResetLatchOut4, dvm.ResetLatchOut5, dvm.ResetLatchOut6, dvm.ResetLatchOut7, dvm.ResetLatchOut8,
                                     dvm.ResetLatchOut9, dvm.ResetLatchOut10, dvm.ResetLatchOut11, dvm.ResetLatchOut12, dvm.ResetLatchOut13, dvm.ResetLatchOut14, dvm.ResetLatchOut15, dvm.ResetLatchOut16 };
            // The key number is i + 1 padded to two digits, so the last entry, i = 15, becomes
            // "Digital Inputs.Reset latch out 16".
            for (int i = 0; i < resetLatch.Length; i++)
                InitMonitorFunction(resetLatch[i], "Digital Inputs.Reset latch out " + (i + 1).ToString("00"));
            InitMonitorFunction(dvm.EventTrigger, "Digital Inputs.Event trigger");

            AddParam("Digital Output.LimitSuppression", p => p.DigitalOutPins.LimitSuppressionEnabled, (p, v) => p.DigitalOutPins.LimitSuppressionEnabled = v);
            int index = 1;
            // The numbering comes from enumeration order, starting at "Digital Output 01", and the
            // key count equals the number of items in Outputs when InitParameter runs.
            foreach (var output in wrappedProfile.DigitalOutPins.Outputs)
                InitDigitalOutput(output, "Digital Output " + (index++).ToString("00"));
        }

        private void InitInput(TempProcInputViewModel svm, string prefix) {
            AddParam(prefix + ".Inputtype", p => svm.Inputtype, (p, v) => svm.Inputtype = v);
            AddParam(prefix + ".PointId", p => svm.PointId, (p, v) => svm.PointId = v);
            // A null selection reads as null. SensorFilterA is passed to both lookup and listing,
            // so GetSensor searches exactly the set that SensorList offered; with a null filter,
            // both use TemperatureSensorOff components.
            AddSelectionParam(prefix + ".SensorA", p => svm.SelectedSensorA?.NameNew, (p, v) => svm.SelectedSensorA = GetSensor(v, svm.SensorFilterA), p => SensorList(svm.SensorFilterA));
            AddParam(prefix + ".MinrangeA", p => svm.MinrangeA, (p, v) => svm.MinrangeA = v);
            AddParam(prefix + ".MaxrangeA", p => svm.MaxrangeA, (p, v) => svm.MaxrangeA = v);
            AddParam(prefix + ".TempoffsetA", p => svm.TempoffsetA, (p, v) => svm.TempoffsetA = v);
            AddSelectionParam(prefix + ".SensorB", p => svm.SelectedSensorB?.NameNew, (p, v) => svm.SelectedSensorB = GetSensor(v, svm.SensorFilterB), p => SensorList(svm.SensorFilterB));
            AddParam(prefix + ".MinrangeB", p => svm.MinrangeB, (p, v) => svm.MinrangeB = v);
            AddParam(prefix + ".MaxrangeB", p => svm.MaxrangeB, (p, v) => svm.MaxrangeB = v);
            AddParam(prefix + ".TempoffsetB", p => svm.TempoffsetB, (p, v) => svm.TempoffsetB = v);
            AddParam(prefix + ".StartProcessValue", p => svm.StartProcessValue, (p, v) => svm.StartProcessValue = v);
            AddParam(prefix + ".EndProcessValue", p => svm.EndProcessValue, (p, v) => svm.EndProcessValue = v);
            AddParam(prefix + ".ZeroPoint", p => svm.ZeroPoint, (p, v) => svm.ZeroPoint = v);
            AddParam(prefix + ".GainFactor", p => svm.GainFactor, (p, v) => svm.GainFactor = v);
        }

        private void InitCurrentOutput(GalveTo.Profile.TempProcAnalogOutputViewModel avm, string prefix) {
            // The setter finds the first source whose DisplayName equals the value. A duplicate
            // name always resolves to the earliest entry, and an unknown name throws from First.
            AddSelectionParam(prefix + ".SelectedEvaluation", p => avm.SelectedSource.DisplayName, (p, v) => avm.SelectedSource = avm.AvailableSources.First(x => x.DisplayName == v), p => avm.AvailableSources.Select(x => x.DisplayName).ToArray());
            AddSelectionParam(prefix + ".SelectedCurrentRange", p => avm.SelectedCurrentRange.Name, (p, v) => avm.SelectedCurrentRange = avm.AvailableCurrentRanges.First(x => x.Name == v), p => avm.AvailableCurrentRanges.Select(x => x.Name).ToArray());
            AddParam(prefix + ".BreakPointEnabled", p => avm.BreakPointEnabled, (p, v) => avm.BreakPointEnabled = v);
            AddParam(prefix + ".BreakPointScale1", p => avm.BreakPointScale1, (p, v) => avm.BreakPointScale1 = v);
            AddParam(prefix + ".BreakPointScale2", p => avm.BreakPointScale2, (p, v) => avm.BreakPointScale2 = v);
            AddParam(prefix + ".BreakPointValue1", p => avm.BreakPointValue1, (p, v) => avm.BreakPointValue1 = v);
            AddParam(prefix + ".BreakPointValue2", p => avm.BreakPointValue2, (p, v) => avm.BreakPointValue2 = v);
            AddParam(prefix + ".CurrentDelay", p => avm.CurrentDelay, (p, v) => avm.CurrentDelay = v);
            AddParam(prefix + ".InputRangeMax", p => avm.InputRangeMax, (p, v) => avm.InputRangeMax = v);
            AddParam(prefix + ".InputRangeMin", p => avm.InputRangeMin, (p, v) => avm.InputRangeMin = v);
            AddParam(prefix + ".SuppressionEnabled", p => avm.SuppressionEnabled, (p, v) => avm.SuppressionEnabled = v);
        }

        private void InitMonitorFunction(WendyProfileModule.WendyMonitorFunctionProperty fp, string name) {
            // The getter reports the flag state as text, the setter clears all flags before
            // setting the one named, and MonitorFunctionList supplies the three allowed strings.
            AddSelectionParam(name, p => GetMonitorFunctionState(fp), (p, v) => SetMonitorFunctionState(fp, v), p => MonitorFunctionList());
        }

        private void InitDigitalOutput(DigitalOutDataObject output, string prefix) {
            // Data sources are keyed by "Item1.Name - Item2.Name", the format the CJC selection
            // also uses, so the getter, setter and list stay consistent.
            AddSelectionParam(prefix + ".SelectedDataSource",
                p => output.SelectedDataSource.Item1.Name + " - " + output.SelectedDataSource.Item2.Name,
                (p, v) => output.SelectedDataSource = output.AvailableDataSources.First(x => x.Item1.Name + " - " + x.Item2.Name == v),
                p => output.AvailableDataSources.Select(x => x.Item1.Name + " - " + x.Item2.Name).ToArray());
            // Function and circuit mode resolve by Name in their available lists, and the three
            // numeric keys map to the Inner-prefixed properties.
            AddSelectionParam(prefix + ".SelectedFunction", p => output.SelectedFunction.Name, (p, v) => output.SelectedFunction = output.AvailableFunctions.First(x => x.Name == v), p => output.AvailableFunctions.Select(x => x.Name).ToArray());
            AddSelectionParam(prefix + ".SelectedCircuitMode", p => output.SelectedCircuitMode.Name, (p, v) => output.SelectedCircuitMode = output.AvailableCircuitMode.First(x => x.Name == v), p => output.AvailableCircuitMode.Select(x => x.Name).ToArray());
            AddParam(prefix + ".LimitA", p => output.InnerLimitA, (p, v) => output.InnerLimitA = v);
            AddParam(prefix + ".LimitB", p => output.InnerLimitB, (p, v) => output.InnerLimitB = v);
            AddParam(prefix + ".Hysteresis", p => output.InnerHysteresis, (p, v) => output.InnerHysteresis = v);
        }
    }
}
