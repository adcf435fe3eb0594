/*
 * Registers the remote parameters of a condition monitoring profile by binding dotted keys to
 * getters and setters on view model objects passed into each Init method. These lambdas ignore
 * their profile argument and act on the captured view model, so a subclass must call the methods
 * with the exact instances it wants exposed. Selection parameters also supply the list of allowed
 * names, and their setters look the chosen name up again. Digital input functions are stored as
 * six flags each and are translated to and from one text label, using the labels
 * MonitorFunctionList offers.
 */
using System.Linq;

using CommonDeviceInterfaces.ComponentsDatabase;

using CommonProfileModule;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.RunUpDown;



using WendyBaseInterface.WendyProfil;

using WendyProfileModule;
using WendyProfileModule.Output;

namespace RemotingModule.ProfileWrappers.Abstracts;

/// <summary>
/// Fixes the component type of the base wrapper to SensorComponent and requires an
/// AbstractWendyConfigProfile; the profile goes straight to the base through the primary
/// constructor.
/// </summary>
public abstract class AbstractUMProfileWrapper<P>(P profile)
    : AbstractWendyProfileWrapper<P, SensorComponent>(profile)
    where P : AbstractWendyConfigProfile {
    /// <summary>
    ///     Init a sensor input from a wendy or dixon profile.
    /// </summary>
    /// <param name="svm">The pointer to the SensorInputViewModel</param>
    /// <param name="prefix">The prefix for the remote communication module.</param>
    protected virtual void InitSensorInput(SensorInputViewModel svm, string prefix) {
        // Wendy & Dixon
        AddParam(prefix + ".ConnectionType", p => svm.ConnectionType, (p, v) => {
            svm.ConnectionType = v;
        });
        // The offered names and the setter's lookup both use svm.SensorFilter, so a name chosen
        // from the list is resolved against the same filtered set it came from.
        AddSelectionParam(
            prefix + ".Sensor",
            p => svm.SelectedSensor.Name,
            (p, v) => {
                svm.SelectedSensor = GetSensor(v, svm.SensorFilter);
            },
            p => SensorList(svm.SensorFilter));
        // The null-conditional read makes this getter return null when no converter is selected.
        AddSelectionParam(
            prefix + ".Converter",
            p => svm.SelectedConverter?.Name,
            (p, v) => {
                svm.SelectedConverter = GetConverter(v);
            },
            p => ConverterList());
        AddSelectionParam(
            prefix + ".ExProtection",
            p => svm.SelectedExProtection.Name,
            (p, v) => {
                svm.SelectedExProtection = GetExProtection(v);
            },
            p => ExProtectionList());
        AddParam(
            prefix + ".MountingAngle",
            p => svm.MountingAngle,
            (p, v) => {
                svm.MountingAngle = v;
            });
        AddParam(
            prefix + ".PointId",
            p => svm.PointId,
            (p, v) => {
                svm.PointId = v;
            });
        // The getter reads svm.LoadResistor, while the setter assigns svm.SelectedLoadResistor
        // from the looked-up name.
        AddSelectionParam(
            prefix + ".LoadResistor",
            p => svm.LoadResistor,
            (p, v) => {
                svm.SelectedLoadResistor = GetLoadResistor(v);
            },
            p => LoadResistorList());

        // Wendy Standard
        AddParam(prefix + ".SensorSupplyBoost", p => svm.SensorSupplyBoost, (p, v) => {
            svm.SensorSupplyBoost = v;
        });
    }

    /// <summary>
    ///     Init a current output from a wendy or dixon profile.
    /// </summary>
    /// <param name="avm">The pointer to the AnalogOutputViewModel</param>
    /// <param name="prefix">The prefix for the remote communication module.</param>
    protected virtual void InitCurrentOutput(AnalogOutputViewModel avm, string prefix) {
        // Current ranges are selected by name: the allowed list is rebuilt from
        // AvailableCurrentRanges on each query, and the setter takes the first range whose Name
        // equals the given text.
        AddSelectionParam(
            prefix + ".SelectedCurrentRange",
            p => avm.SelectedCurrentRange.Name,
            (p, v) => {
                // First throws InvalidOperationException when no range carries that name, so a
                // value outside the offered list fails the write; with duplicate names the
                // earliest range wins.
                avm.SelectedCurrentRange =
                    avm.AvailableCurrentRanges.First(x => x.Name == v);
            },
            p => avm.AvailableCurrentRanges.Select(x => x.Name).ToArray());
        AddParam(
            prefix + ".BreakPointEnabled",
            p => avm.BreakPointEnabled,
            (p, v) => {
                avm.BreakPointEnabled = v;
            });
        // The two scale and value pairs of the break point are separate keys with no ordering or
        // range check here.
        AddParam(
            prefix + ".BreakPointScale1",
            p => avm.BreakPointScale1,
            (p, v) => {
                avm.BreakPointScale1 = v;
            });
        AddParam(
            prefix + ".BreakPointScale2",
            p => avm.BreakPointScale2,
            (p, v) => {
                avm.BreakPointScale2 = v;
            });
        AddParam(
            prefix + ".BreakPointValue1",
            p => avm.BreakPointValue1,
            (p, v) => {
                avm.BreakPointValue1 = v;
            });
        AddParam(
            prefix + ".BreakPointValue2",
            p => avm.BreakPointValue2,
            (p, v) => {
                avm.BreakPointValue2 = v;
            });
        AddParam(
            prefix + ".CurrentDelay",
            p => avm.CurrentDelay,
            (p, v) => {
                avm.CurrentDelay = v;
            });
        AddParam(
            prefix + ".InputRangeMax",
            p => avm.InputRangeMax,
            (p, v) => {
                avm.InputRangeMax = v;
            });
        AddParam(
            prefix + ".InputRangeMin",
            p => avm.InputRangeMin,
            (p, v) => {
                avm.InputRangeMin = v;
            });
        AddParam(
            prefix + ".SuppressionEnabled",
            p => avm.SuppressionEnabled,
            (p, v) => {
                avm.SuppressionEnabled = v;
            });
    }

    /// <summary>
    ///     Init the parameter for the condition monitoring module.
    /// </summary>
    protected override void InitBasic(WendyMonitorBasicViewModel bvm) {
        // Uses the same Basic keys as the communication card wrapper plus Basic.MSVersion4Cfg, so
        // both wrapper kinds share key names for identification fields.
        AddParam(
            "Basic.Block",
            p => bvm.Block,
            (p, v) => {
                bvm.Block = v;
            });
        AddParam(
            "Basic.CardName",
            p => bvm.CardName,
            (p, v) => {
                bvm.CardName = v;
            });
        AddParam(
            "Basic.LastChange",
            p => bvm.LastChange,
            (p, v) => {
                // As in the card wrapper, writing LastChange or User also updates
                // ConfigLastChanged or ConfigUser through the chained assignment, while reads come
                // from the view model.
                bvm.LastChange = ConfigLastChanged = v;
            });
        AddParam(
            "Basic.Machine",
            p => bvm.Machine,
            (p, v) => {
                bvm.Machine = v;
            });
        AddParam(
            "Basic.Plant",
            p => bvm.Plant,
            (p, v) => {
                bvm.Plant = v;
            });
        AddParam(
            "Basic.User",
            p => bvm.User,
            (p, v) => {
                bvm.User = ConfigUser = v;
            });
        AddParam(
            "Basic.MSVersion4Cfg",
            p => bvm.MachineStudioVersion,
            (p, v) => {
                bvm.MachineStudioVersion = v;
            });
    }

    /// <summary>
    ///     Init the digital inputs for the condition monitoring module.
    /// </summary>
    protected virtual void InitDigitalInput(AbstractDigitalInViewModel dvm) {
        // Each digital input function is one selection parameter whose text is derived from the
        // flags of its WendyMonitorFunctionProperty; all seven offer the same list from
        // MonitorFunctionList.
        AddSelectionParam(
            "Digital Inputs.Bypass",
            p => GetMonitorFunctionState(dvm.ExternBlocking),
            (p, v) => { SetMonitorFunctionState(dvm.ExternBlocking, v); },
            p => MonitorFunctionList());
        AddSelectionParam(
            "Digital Inputs.Identify",
            p => GetMonitorFunctionState(dvm.Identify),
            (p, v) => { SetMonitorFunctionState(dvm.Identify, v); },
            p => MonitorFunctionList());
        AddSelectionParam(
            "Digital Inputs.Reset latch out 01",
            p => GetMonitorFunctionState(dvm.ResetLatchCh1),
            (p, v) => { SetMonitorFunctionState(dvm.ResetLatchCh1, v); },
            p => MonitorFunctionList());
        AddSelectionParam(
            "Digital Inputs.Reset latch out 02",
            p => GetMonitorFunctionState(dvm.ResetLatchCh2),
            (p, v) => { SetMonitorFunctionState(dvm.ResetLatchCh2, v); },
            p => MonitorFunctionList());
        AddSelectionParam(
            "Digital Inputs.Limit level multiplier",
            p => GetMonitorFunctionState(dvm.Gwm),
            (p, v) => { SetMonitorFunctionState(dvm.Gwm, v); },
            p => MonitorFunctionList());
        AddSelectionParam(
            "Digital Inputs.Key1",
            p => GetMonitorFunctionState(dvm.Key1Fct),
            (p, v) => { SetMonitorFunctionState(dvm.Key1Fct, v); },
            p => MonitorFunctionList());
        AddSelectionParam(
            "Digital Inputs.Key2",
            p => GetMonitorFunctionState(dvm.Key2Fct),
            (p, v) => { SetMonitorFunctionState(dvm.Key2Fct, v); },
            p => MonitorFunctionList());
    }

    /// <summary>
    /// Registers the enable flag and both speed limits of one run-up/run-down view model under the
    /// given prefix; unlike the other Init methods it is not virtual.
    /// </summary>
    protected void InitRunUpRunDownVM(RunUpDownViewModel rvm, string prefix) {
        AddParam(
            prefix + ".Enable",
            p => rvm.Enable,
            (p, v) => {
                rvm.Enable = v;
            });
        AddParam(
            prefix + ".SpeedLimitMax",
            p => rvm.SpeedLimitMax,
            (p, v) => {
                rvm.SpeedLimitMax = v;
            });
        AddParam(
            prefix + ".SpeedLimitMin",
            p => rvm.SpeedLimitMin,
            (p, v) => {
                rvm.SpeedLimitMin = v;
            });
    }

    /// <summary>
    /// Scans the flags in the fixed order DIn 1 to DIn 5 and returns the first one set, so with
    /// UseDin2 and UseDin4 both true the result is "DIn 2".
    /// </summary>
    protected string GetMonitorFunctionState(WendyMonitorFunctionProperty mfp) {
        if (mfp.UseDin1) {
            return "DIn 1";
        }

        if (mfp.UseDin2) {
            return "DIn 2";
        }

        if (mfp.UseDin3) {
            return "DIn 3";
        }

        if (mfp.UseDin4) {
            return "DIn 4";
        }

        if (mfp.UseDin5) {
            return "DIn 5";
        }

        // When no input flag is set the result is "Unused" whether UseOff is set or not, which is
        // also what SetMonitorFunctionState leaves for an unknown label.
        if (mfp.UseOff) {
            return "Unused";
        }

        return "Unused";
    }

    protected void SetMonitorFunctionState(
        WendyMonitorFunctionProperty mfp,
        string value) {
        // All six flags are cleared before the switch so that at most one is true afterwards,
        // which keeps the first-match scan in GetMonitorFunctionState unambiguous.
        mfp.UseDin1 = false;
        mfp.UseDin2 = false;
        mfp.UseDin3 = false;
        mfp.UseDin4 = false;
        mfp.UseDin5 = false;
        mfp.UseOff = false;
        // A label matching no case, null included, leaves every flag false; reading back then
        // yields "Unused", so writing "DIn 6" ends up as "Unused".
        switch (value) {
            case "DIn 1":
                mfp.UseDin1 = true;
                break;
            case "DIn 2":
                mfp.UseDin2 = true;
                break;
            case "DIn 3":
                mfp.UseDin3 = true;
                break;
            case "DIn 4":
                mfp.UseDin4 = true;
                break;
            case "DIn 5":
                mfp.UseDin5 = true;
                break;
            case "Unused":
                mfp.UseOff = true;
                break;
        }
    }

    /// <summary>
    /// Returns a new array on each call; these labels must stay identical to the case labels in
    /// SetMonitorFunctionState and the strings GetMonitorFunctionState returns, since values
    /// round-trip through them.
    /// </summary>
    protected string[] MonitorFunctionList() {
        return new[] {
            "Unused",
            "DIn 1",
            "DIn 2",
            "DIn 3",
            "DIn 4",
            "DIn 5"
        };
    }
}
