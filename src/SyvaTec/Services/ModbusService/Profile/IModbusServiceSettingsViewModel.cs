/*
 * Contract for the Modbus settings view model. It exposes the Muce elements, their groups and
 * selections, the target grid and the register range, along with the mapping counts. Its
 * operations build a group from a start register, remap the register layout with a complete flag
 * that defaults to false, and run a consistency check.
 */
using CommonUIInterface.Util;
using DevExpress.Xpf.Grid;
using System.Collections.ObjectModel;

namespace SyvaTec.Services.ModbusService.Profile;

public interface IModbusServiceSettingsViewModel {
    bool DropAllowed { get; }
    bool UserIsCurrentlyReorderingAlreadyAssignedItems { get; set; }
    int MappingCount { get; }
    int MappingCountMax { get; }
    string ProfileName { get; }
    IModbusRegisterRanges modbusRegisterRanges { get; }
    ObservableCollection<AbstractModbusUserCfgElement> Muces { get; }
    ObservableCollection<MuceGroup> Groups { get; }
    bool configLoaded { get; set; }
    int? SelectedGroupId { get; set; }
    ObservableCollection<AbstractModbusUserCfgElement> SelectedMuces { get; }
    GridControl targeGrid { get; set; }
    MuceGroup BuildNewGroup(int startRegister, string v);
    void DoRemappingOfRegisterLayout(bool Complete = false);
    void ConsistencyCheck();
    void DoSetCheckLevel();
}
